/*
 * Holds the integer codes the client shares with the game server and its skill data: effect and
 * stat kinds, collision and ending rules, battle modes, and command and status codes for each
 * server feature. Every member has an explicit number, so the value, not the name or its place in
 * the list, is what both sides must agree on. Renumbering a member changes what is sent or how a
 * received code is read.
 */
using UnityEngine;

/// <summary>
/// Serves only as a container, so each enum is reached through it, as in
/// Enums.BATTLE_COMMAND.BEGIN.
/// </summary>
namespace Enums
{
    public enum DIRECTION
    {
        NONE = 0,
        ACTOR_HORIZONTAL = 1,
        ACTOR_VERTICAL = 2,
        TARGET_HORIZONTAL = 3,
        TARGET_VERTICAL = 4,
    }

    public enum STAT_MODIFIER
    {
        NONE = 0,
        ATK = 1,
        B_ATK = 2,
        MSPD = 3,
        B_MSPD = 4,
        HP = 5,
        B_HP = 6,
        ARMOR = 7,
        B_ARMOR = 8,
        CHARGE_RATE = 9,
        B_CHARGE_RATE = 10,
        CHARGE_POWER = 11,
        B_CHARGE_POWER = 12,
        POSITION = 13,
        SCALE = 14,
        ROTATION = 15,
        DAMAGE = 16,
        SKILL = 17,
        PURIFY = 18,
        IND = 19,
    }

    /// <summary>
    /// Values are set explicitly, so CONTROL is 6 and TRANSFORM is 5 even though CONTROL is listed
    /// first; casting an int selects by value, not by position.
    /// </summary>
    public enum EFFECT_MODIFIER
    {
        NONE = 0,
        BUFF_OR_DEBUFF = 1,
        DEAL_DAMAGE = 2,
        INVINCIBLE = 3,
        SWAP = 4,
        CONTROL = 6,
        TRANSFORM = 5,
        SUMMON = 7,
        GHOST = 8,
        DISABLE = 9,
        ACTION_OVER_TIME = 10,
    }

    public enum IGNORE_COLLISION
    {
        NONE = 0,
        ALL_COLLISION = 1,
        GYRO_COLLISION = 2,
        OBSTACLE_COLLISION = 3,
    }

    public enum ENDED_BY
    {
        NONE = 0,
        DURATION = 1,
        COLLISION = 2,
        /// <summary>
        /// Equals DURATION plus COLLISION as a number (1 + 2 = 3), but without a Flags attribute it
        /// is its own member, so a test such as == DURATION does not match it.
        /// </summary>
        DURATION_AND_COLLISION = 3,
    }

    public enum TRIGGERED_BY
    {
        NONE = 0,
        COLLISION = 1,
    }

    public enum SUMMON_TYPE
    {
        NONE = 0,
        SKILL = 1,
        GYRO = 2,
        ACTOR_GYRO = 3,
        TARGET_GYRO = 4,
    }

    public enum SWAP_TYPE
    {
        NONE = 0,
        ACTOR_TO_TARGET = 1,
        TARGET_TO_ACTOR = 2,
        BOTH = 3,
    }

    public enum IMMUNE_TYPE
    {
        NONE = 0,
        BASIC = 1,
        SKILL = 2,
        /// <summary>
        /// Likewise, 3 is BASIC (1) plus SKILL (2) kept as a separate member.
        /// </summary>
        BASIC_AND_SKILL = 3,
    }

    public enum OPERATOR
    {
        NONE = 0,
        ADD = 1,
        SUBSTRACT = 2,
        EQUAL = 3,
    }

    public enum LOGIN_ERROR
    {
        NONE = 0,
        INVALID_TOKEN = 1,
        INVALID_UNIQUEID = 2,
        UPDATE_CLIENT = 3,
    }

    public enum BATTLE_TYPE
    {
        NONE = 0,
        NORMAL_MODE = 1,
        GAUNTLET_MODE = 2,
        SHADOW_BATTLE = 3,
    }

    /// <summary>
    /// PUBLIC is the 0 member here, so an unset CHAT_COMMAND field defaults to PUBLIC.
    /// </summary>
    public enum CHAT_COMMAND
    {
        PUBLIC = 0,
        PRIVATE = 1,
        BROADCAST = 2,
    }

    public enum BATTLE_COMMAND
    {
        NONE = 0,        
        BEGIN = 1,
        END = 2,
        ATTACKING = 3,
        ATTACKED = 4,
        CASTING_SKILL = 5,
        ENTER_BATTLE = 6,
        COLLIDING_OBSTACLE = 7,
        COLLIDING_GYRO = 8,
        GET_ENEMY = 9,
        SKILL_COOLDOWN = 10,
        USE_ITEM = 11,
        LOCATION = 12,
        GET_STAT = 13,
        ITEM_COOLDOWN = 14,
        /// <summary>
        /// CANCEL_SKILL and LOG sit far above the other codes, so code that treats these commands
        /// as the dense range 0 to 14 has to handle them separately.
        /// </summary>
        CANCEL_SKILL = 998,
        LOG = 999,
    }

    public enum DAILY_COMMAND
    {
        NONE = 0,
        GET_DAILY_LOGIN_LIST = 1,
    }

    public enum PUSH_COMMAND
    {
        NOE = 0,
        ITEM = 1,
    }

    public enum SHADOW_BATTLE_COMMAND
    {
        NONE = 0,
        /// <summary>
        /// Codes start at 101, so none equals one of the 1 to 14 values of BATTLE_COMMAND.
        /// </summary>
        GET_REWARDS = 101,
        GET_INFO_PLAYER = 102,
        GET_TOP_10 = 103,
        GET_ENEMY = 104,
        REFRESH_ENEMY = 105,
    }

    public enum SOCIAL_COMMAND
    {
        NONE = 0,
        SYNC = 1,
        ADD = 2,
        ACCEPT = 3,
        REJECT = 4,
        SEARCH = 5,
        BLACKLIST = 6,
        APPLICATION_LIST = 7,     
        GET = 8,
        REMOVE = 9,
        ONLINE = 10,
        OFFLINE = 11,
        INSPECT = 12
    }

    public enum USER_ACTIVITY_COMMAND
    {
        NONE = 0,
        SYNC = 1,
        CHOOSE_GYRO = 2,
        CHOOSE_AVATAR = 3,
        TUTORIAL_STEP = 4,
        USE_ITEM = 5,
        SELL_ITEM = 6,
        SYNC_DAILY_REWARDS = 7,
    }

    public enum ACTIVITY_COMMAND
    {
        NONE = 0,
        REWARDED_ADS_GET = 1,
        REWARDED_ADS_START = 2,
        REWARDED_ADS_END = 3,
        ACHIEVEMENT_GET = 4,
        COUNTER_UPDATE = 5,
        COUNTER_COMPLETE = 6,
        COUNTER_GET = 7,
        ACHIEVEMENT_CLAIM = 8,
        MISSION_CLAIM = 9,
        COUNTER_CLAIM_GET = 10,
        MISSION_GET = 11,
        STAGE_GET = 12,
        IS_ON_BATTLE = 13,
        /// <summary>
        /// Members are not in numeric order: 443 comes before 442, and these last three lie far
        /// outside 1 to 13.
        /// </summary>
        M = 443,
        BIND_ACCOUNT = 442,
        FEEDBACK = 911,
    }

    public enum MAIL_COMMAND
    {
        NONE = 0,
        SYNC = 1,
        SEND = 2,
        READ = 3,
        GET_ATTACHMENT = 4,
        DELETE = 5,
        RECEIVE = 6,
    }

    public enum COUNTER_TYPE
    {
        NONE = 0,
        ACHIEVEMENT = 1,
        MISSION = 2,
    }

    public enum EQUIPPED_COMMAND
    {
        NONE = 0,
        SYNC = 1,
        CHANGE_GYRO = 2,
        CHANGE_ITEMS = 3,
        CHANGE_AUG_CHIPS = 4,
        OPEN_SLOT = 5,
    }

    public enum IAP_COMMAND
    {
        NONE = 0,
        SYNC = 1,
        VERIFY = 2,
    }

    public enum SKILL_COMMAND
    {
        NONE = 0,
        CAST = 1,
        CALCULATE = 2,
        /// <summary>
        /// CAST_AND_CALCULATE is 3, the sum of CAST and CALCULATE, but it stands as its own value.
        /// </summary>
        CAST_AND_CALCULATE = 3,
    }

    /// <summary>
    /// Rejected and blacklisted states are negative and open ones positive, so a check such as
    /// status &lt; 0 matches both REJECT and BLACKLIST, while NONE stays 0.
    /// </summary>
    public enum SOCIAL_STATUS
    {
        NONE = 0,
        PENDING = 1,
        APPROVE = 2,
        REJECT = -1,
        BLACKLIST = -2
    }

    /// <summary>
    /// Label keys of the UI table: each value is its own name, looked up in B_UIs.
    /// </summary>
    public static class UI_STRING
    {
        public const string lbl_banned = "lbl_banned";
        public const string lbl_battle_result_error = "lbl_battle_result_error";
        public const string lbl_bind_fail_guest = "lbl_bind_fail_guest";
        public const string lbl_bind_fail_msg = "lbl_bind_fail_msg";
        public const string lbl_bind_fail_title = "lbl_bind_fail_title";
        public const string lbl_bind_success_msg = "lbl_bind_success_msg";
        public const string lbl_bind_success_title = "lbl_bind_success_title";
        public const string lbl_buy_shop_failed = "lbl_buy_shop_failed";
        public const string lbl_choose_avatar_failed = "lbl_choose_avatar_failed";
        public const string lbl_choose_gyro_failed = "lbl_choose_gyro_failed";
        public const string lbl_claim_mail_failed = "lbl_claim_mail_failed";
        public const string lbl_delete_mail_failed = "lbl_delete_mail_failed";
        public const string lbl_disc = "lbl_disc";
        public const string lbl_dual_login = "lbl_dual_login";
        public const string lbl_equip_process_failed = "lbl_equip_process_failed";
        public const string lbl_get_data_failed = "lbl_get_data_failed";
        public const string lbl_idle = "lbl_idle";
        public const string lbl_kicked = "lbl_kicked";
        public const string lbl_manual = "lbl_manual";
        public const string lbl_okay = "lbl_okay";
        public const string lbl_open_augslot_failed = "lbl_open_augslot_failed";
        public const string lbl_quit = "lbl_quit";
        public const string lbl_rto = "lbl_rto";
        public const string lbl_send_chat_failed = "lbl_send_chat_failed";
        public const string lbl_send_mail_failed = "lbl_send_mail_failed";
        public const string lbl_shutdown = "lbl_shutdown";
        public const string lbl_social_accept_failed = "lbl_social_accept_failed";
        public const string lbl_social_add_failed = "lbl_social_add_failed";
        public const string lbl_social_application_failed = "lbl_social_application_failed";
        public const string lbl_social_inspect_failed = "lbl_social_inspect_failed";
        public const string lbl_social_reject_failed = "lbl_social_reject_failed";
        public const string lbl_social_remove_failed = "lbl_social_remove_failed";
        public const string lbl_social_search_failed = "lbl_social_search_failed";
        public const string lbl_unknown = "lbl_unknown";
        public const string lbl_use_item_battle_failed = "lbl_use_item_battle_failed";
        public const string lbl_use_skill_battle_failed = "lbl_use_skill_battle_failed";
        public const string lbl_videoads_end_failed = "lbl_videoads_end_failed";
        public const string lbl_videoads_start_failed = "lbl_videoads_start_failed";
        public const string lbl_warning = "lbl_warning";
    }
}
