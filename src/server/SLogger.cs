/*
 * Static logging helpers that prefix each message with a tag and send it to Unity's console as a
 * log, warning or error. Every logging method checks the shared isDebug flag first. The three
 * SmartFox event handlers read the event's message parameter as a string.
 */
using System;
using Enums;
using Sfs2X.Core;
using UnityEngine;

namespace server
{
    public class SLogger{
        /// <summary>
        /// isDebug is public and static, so setting it false anywhere silences every gated method
        /// at once.
        /// </summary>
        public static bool isDebug = true;

        //------------------------//
        public static void D(System.Object msg) { if (isDebug) { UnityEngine.Debug.Log("[SLOGGER > DEBUG] " + msg.ToString()); } }
        /// <summary>
        /// This is not gated by isDebug and only forwards to string.Format; unlike
        /// Util.GetFormattedString, it leaves escaped \n sequences as they are.
        /// </summary>
        public static string GetFormattedString(string labelId, params object[] values) { return string.Format(labelId, values); }
        public static void W(System.Object msg) { if (isDebug) { UnityEngine.Debug.LogWarning("[SLOGGER > WARNING] " + msg.ToString()); } }
        public static void E(System.Object msg) { if (isDebug) { UnityEngine.Debug.LogError("[SLOGGER > ERROR] " + msg.ToString()); } }
        public static void Inspector(System.Object msg) { if (isDebug) { UnityEngine.Debug.Log("[SLOGGER > Inspector] " + msg.ToString()); } }
        /// <summary>
        /// Outgoing and incoming network messages both log at warning level and differ only in
        /// their tag.
        /// </summary>
        public static void N_Out(System.Object msg) { if (isDebug) { UnityEngine.Debug.LogWarning("[SLOGGER > NETWORK(OUT)] " + msg.ToString()); } }
        public static void N_In(System.Object msg) { if (isDebug) { UnityEngine.Debug.LogWarning("[SLOGGER > NETWORK(IN)] " + msg.ToString()); } }

        //------------------------//

        public static void OnInfoMessage (BaseEvent evt) {
			// The cast throws InvalidCastException if the message parameter holds a non-string
			// value.
			string message = (string) evt.Params["message"];
		}

		//------------------

		public static void OnWarnMessage (BaseEvent evt) {
			string message = (string)evt.Params["message"];
		}
		
		//------------------
		
		public static void OnErrorMessage (BaseEvent evt) {
			string message = (string)evt.Params["message"];
		}
    }
}
