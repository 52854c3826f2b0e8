/*
 * Defines request codes and their short string forms. REQUEST.InitDict fills CODES with each
 * CODE's string and SEDOC with the reverse map, so lookups in either direction work only after
 * InitDict has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class N_Constants {

	public N_Constants () {}

	public static class REQUEST 
    {
	    public enum CODE
	    {
		    NONE = 0,
		    SYNC_TIME = 1,
		    POST_LOGIN = 2,
		    CHAT = 3,
		    SYNC_WORKSHOP = 4,
		    USER_ACTIVITY = 5,
		    EQUIPPED = 6,
		    REFRESH_SHOP = 7,
		    REFRESH_NEWS = 8,
		    DO_EXCHANGE = 9,
		    BATTLE_STAGE = 10,
		    BATTLE_SHADOW = 11,
		    IAP = 12,
		    SOCIAL = 13,
		    DAILY = 14,
		    TEST_MOVEMENT = 15,
		    KICK = 16,
		    ACTIVITY = 17,
		    MAIL = 18,
		    PUSH = 19,
		    PVP = 20
	    }

	    public static Dictionary<CODE, string> CODES = new Dictionary<CODE, string>();
	    public static Dictionary<string, CODE> SEDOC = new Dictionary<string, CODE>();

	    /// <summary>
	    /// Clearing first lets InitDict run again without duplicate-key errors. NONE gets no entry,
	    /// and each string must be unique or SEDOC.Add throws. For example, CODES[CHAT] is "ch" and
	    /// SEDOC["ch"] is CHAT.
	    /// </summary>
	    public static void InitDict() 
        {
		    CODES.Clear();
		    SEDOC.Clear();
		    CODES.Add (CODE.SYNC_TIME, "st");
		    CODES.Add (CODE.POST_LOGIN, "r");
		    CODES.Add (CODE.CHAT, "ch");
		    CODES.Add (CODE.SYNC_WORKSHOP, "sw");
		    CODES.Add (CODE.USER_ACTIVITY, "su");
		    CODES.Add (CODE.EQUIPPED, "eqp");
		    CODES.Add (CODE.REFRESH_SHOP, "shp");
		    CODES.Add (CODE.REFRESH_NEWS, "nws");
		    CODES.Add (CODE.DO_EXCHANGE, "doe");
		    CODES.Add (CODE.BATTLE_STAGE, "bs");
		    CODES.Add (CODE.BATTLE_SHADOW, "b1");
		    CODES.Add (CODE.IAP, "iap");
		    CODES.Add (CODE.SOCIAL, "ss");
		    CODES.Add (CODE.DAILY, "dai");
		    CODES.Add (CODE.KICK, "kick");
		    CODES.Add (CODE.ACTIVITY, "act");
		    CODES.Add (CODE.MAIL, "ml");
		    CODES.Add (CODE.PUSH, "ph");
		    CODES.Add (CODE.PVP, "pv");
			CODES.Add (CODE.TEST_MOVEMENT, "tm");
		    foreach ( KeyValuePair<CODE, string> pair in CODES )
			    SEDOC.Add (pair.Value, pair.Key);
	    }
    }

    public enum PENDING_ACTION {
	    NONE = 0,
	    NEED_REGISTER = 1
    }
}
