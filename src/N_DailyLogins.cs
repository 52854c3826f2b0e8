/*
 * Wraps a serialized N_DailyLogin array, exposed through the getter-only Collections property.
 */
using System;
using Enums;

[Serializable()]
public class N_DailyLogins
{
    [UnityEngine.SerializeField()] N_DailyLogin[] c;
    public N_DailyLogin[] Collections
    {
        get
        {
            return c;
        }
    }
}
