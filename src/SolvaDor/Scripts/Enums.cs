/// <summary>
/// Each of the four enums starts with INVALID = -1, so the next member gets 0 and the rest count up
/// by one: CAT_STATE.IDLE is 1 and CAT_ZONE.HEAD is 2.
/// </summary>
public enum CAT_STATE
{
    INVALID = -1,
    NONE,
    IDLE,
    MENU,
    WALKING,
    TAKING,
    DEAD,
    HIDE,
    FUCK,
    SEDUCE,
    EAT,
    SLEEP,
    SHIT,
    PUKE,
    SIT,
    FORCE,
    SHOT,
    BUZZ,
    READ,
    BEAUTY,
    GAME,
    ANGE,
    POSE,
    MUTATION,
}

public enum CAT_SHAPE
{
    INVALID = -1,
    NONE,
    SPOTS,
    STRIPES,
    HEART,
}

public enum CAT_ZONE
{
    INVALID = -1,
    FULL,
    BACK,
    HEAD,
}

public enum SPRITE_BULLE
{
    INVALID = -1,
    LOVE,
    HUNGRY,
    SLEEPY,
}
