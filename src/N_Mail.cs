/*
 * Mail record whose data sits in short serialized fields, with longer-named properties reading and
 * writing them one to one. Serialized data must therefore use the short field names, not the
 * property names.
 */
using System;
using Enums;
using UnityEngine;

[Serializable()]
public class N_Mail : P_Inspector {

    //------------------------------//

    [SerializeField]int id;
    [SerializeField]string f;
    [SerializeField]string t;
    [SerializeField]string su;
    [SerializeField]string bo;
    [SerializeField]string at;
    [SerializeField]long ca;
    [SerializeField]int r;

    //------------------------------//

    public int ID { get { return id; } set { id = value; } }
    public string From { get { return f; } set { f = value; } }
    public string To { get { return t; } set { t = value; } }
    public string Subject { get { return su; } set { su = value; } }
    public string Body { get { return bo; } set { bo = value; } }
    /// <summary>
    /// Attachment stays a raw string, and nothing in this class parses it.
    /// </summary>
    public string Attachment { get { return at; } set { at = value; } }
    public long CreatedAt { get { return ca; } set { ca = value; } }
    /// <summary>
    /// Read is an int rather than a bool, so callers compare its value instead of testing it as
    /// true or false.
    /// </summary>
    public int Read { get { return r; } set { r = value; } }
}
