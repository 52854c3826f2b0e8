/// <summary>
/// Social request states; explicit values put rejections below zero and NONE at zero.
/// </summary>
public enum SocialStatus
{
    NONE = 0,
    PENDING = 1,
    APPROVE = 2,
    REJECT = -1,
    BLACKLIST = -2
}
