/*
 * Static helpers for the server layer: request-code names, parameter dumps, epoch conversion,
 * string formatting and deep copies. They share no state. Their logging goes through SLogger, so
 * output depends on SLogger.isDebug.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Enums;
using Sfs2X.Entities.Data;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

namespace server
{
    public static class Util
    {
        //--------------------------//
        public static string AsString(this N_Constants.REQUEST.CODE code) {
            // An unknown code logs an error and returns an empty string instead of throwing, so
            // callers must handle the empty result.
            if (N_Constants.REQUEST.CODES.ContainsKey(code)) {
                return N_Constants.REQUEST.CODES[code];
            } else {
                SLogger.E("REQUEST Code Not Found: " + code.ToString());
                return string.Empty;
            }
        }

        //------------------------------//
        public static void PrintParams(IDictionary dictionary)
        {
            if (dictionary == null)
            {
                SLogger.D("evt.params is null");
                return;
            }

            // SFSObject values are logged as their JSON alone, without the key. Other values log
            // the key, the key's own type and the value, with "null" for null values.
            ICollection keyCollection = dictionary.Keys;
            string toLog = string.Empty;
            foreach (object key in keyCollection)
            {
                if (dictionary[key] is SFSObject)
                {
                    SFSObject sfsObj = (SFSObject)dictionary[key];
                    toLog += sfsObj.ToJson() + "\n";
                }
                else
                {
                    string value = (dictionary[key] == null) ? "null" : dictionary[key].ToString();
                    toLog += key.ToString() + " - " + key.GetType().ToString() + " || Value : " + value + "\n";
                }
            }

            // All entries are gathered into one string and sent as a single network-in log entry.
            SLogger.N_In(toLog);
        }

        //------------------------------//
        public static DateTime EpochToTime(this double epoch) { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(epoch / 1000.0); }

        //------------------------------//
        public static string GetFormattedString(string strFormat, params object[] values)
        {
            // The two-character sequence backslash-n becomes a real newline before formatting, so
            // stored format strings render line breaks; a null strFormat throws here.
            strFormat = strFormat.Replace("\\n", Environment.NewLine);
            // string.Format throws FormatException if a placeholder points past the values given.
            return string.Format(strFormat, values);
        }

        //------------------------------//
        public static T DeepClone<T>(this T obj)
        {
            // obj is serialized into bytes and deserialized back. Every type in its object graph
            // must be [Serializable], or the first step throws.
            MemoryStream memoryStream = null;
            Byte[] byteStream = null;

            //Serialize.
            try
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                memoryStream = new MemoryStream();

                binaryFormatter.Serialize(memoryStream, obj);
                byteStream = memoryStream.ToArray();
                memoryStream.Flush();
            }
            catch (Exception e)
            {
                // The error is logged and then rethrown with a bare throw, which keeps the
                // original stack trace.
                SLogger.E(e.ToString());
                throw;
            }
            finally
            {
                // The stream closes on every path, and the second block reuses the variable for a
                // new stream.
                if (memoryStream != null)
                    memoryStream.Close();
            }

            //De-Serialize.
            try
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                memoryStream = new MemoryStream();

                // The position is rewound to 0 after writing, so Deserialize reads from the first
                // byte.
                memoryStream.Write(byteStream, 0, byteStream.Length);
                memoryStream.Position = 0;
                // Deserialization errors are not caught here, so they propagate without a log
                // entry.
                obj = (T)binaryFormatter.Deserialize(memoryStream);
                memoryStream.Flush();
            }
            finally
            {
                if (memoryStream != null)
                    memoryStream.Close();
            }

            // The copy is returned, and the caller's own reference still points to the original
            // object.
            return obj;
        }
    }
}
