/*
 * Login request payload kept in short serialized fields behind readable properties. Unity
 * serialization uses the field names (u, t, did and so on). Renaming a field therefore changes the
 * serialized form, while renaming a property does not. The push IDs, version and footer follow the
 * same pattern.
 */
using System;
using Enums;
using UnityEngine;

namespace server
{
    [Serializable()]
    public class N_Login : P_Inspector
    {
        [SerializeField] string u;
        [SerializeField] string t;
        [SerializeField] string did;
        [SerializeField] string dna;
        [SerializeField] string dos;
        [SerializeField] string gcmid;
        [SerializeField] string apnsid;
        /// <summary>
        /// v backs VERSION as an int, so a version must be a single whole number.
        /// </summary>
        [SerializeField]int v;
        [SerializeField]string f;

        //----------------//
        public string uniqueId { get { return u; } set { u = value; } }
        public string token { get { return t; } set { t = value; } }
        public string deviceId { get { return did; } set { did = value; } }
        public string deviceName { get { return dna; } set { dna = value; } }
        public string deviceOS { get { return dos; } set { dos = value; } }

    public string GCM_ID { get { return gcmid; } set { gcmid = value; } }
    public string APNS_ID { get { return apnsid; } set { apnsid = value; } }
    public int VERSION { get { return v; } set { v = value; } }
        public string FOOTER { get { return f; } set { f = value; } }
    }
}
