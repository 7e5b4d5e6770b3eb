namespace PlayerData
{
    /// <summary>
    /// SignData columns that describe an ad.
    /// </summary>
    public enum Enum_Info
    {
        ad_type,
        CD,
        ad_play,
    }

    public enum Enum_DataItem
    {
        times,
    }
}
