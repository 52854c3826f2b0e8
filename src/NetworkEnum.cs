/// <summary>
/// Groups enums for connection outcomes, disconnect reasons and login outcomes, numbered in order
/// from zero. SUCCESS is 0 in both result enums.
/// </summary>
public class NetworkEnum {
    public enum CONNECTION_RESULT {
        SUCCESS,
        FAILED,
        RESUME,
        RETRY
    }

    public enum DISCONNECTED_REASON {
        RTO,
        IDLE,
        KICKED,
        DUAL_LOGIN,
        MANUAL,
        BANNED,
        SHUTDOWN,
        UNKNOWN
    }

    public enum LOGIN_RESULT {
        SUCCESS,
        FAILED
    }
}
