/// <summary>
/// Global event keys, one enum per subject so GlobalEvent keys never collide.
/// </summary>
public class EnumEvents
{
    public enum AD
    {
        None,
        ADComplete,
        I_ChooseLevel,
        I_LeveLReady,
        I_LevelFaild,
        I_Shop,
        I_StarGame,
        I_Task,
        V_FaildAD,
        V_ShopAD,
        V_UpGreatAD,
    }

    public enum AD_TYPE
    {
        SIGN = 1,
    }

    public enum ATTR
    {
        health_timer,
    }

    public enum GAME
    {
        stage_clear_up,
    }

    public enum Login
    {
        Logining,
    }

    public enum Shop
    {
        RefShop,
    }
}
