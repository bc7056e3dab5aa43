/// <summary>
/// 章节，每章28关
/// </summary>
public enum LevelType
{
    /// <summary>
    /// Cast to int, this indexes levelBtnsPanels in GetLevelTypeStarNum.
    /// </summary>
    YELLOW,
    GREEN,
    BLUE,
    PURPLE,
    PINK,
    RED,
    ORANGE,
    MAGENTA,
    MINT,
    BLUEBERRY,
    EMERALD
}
