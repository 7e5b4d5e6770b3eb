/// <summary>
/// Names of the data tables and saved records; each value's name is the file name.
/// </summary>
public enum FilePath
{
    ChapterData,
    CustonInfo,
    DropData,
    GrowUpData,
    GuideData,
    ItemData,
    KillScoreData,
    MonsterData,
    PiecesData,
    PlayerInfo,
    RoadChoose,
    RoleData,
    SceneObjectData,
    SetData,
    Shop,
    SignData,
    SkillData,
    StyleData,
    TipsData,
    TrapData,
}
