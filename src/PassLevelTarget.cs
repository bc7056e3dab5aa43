/// <summary>
/// 过关目标：收集星星或者切出碎片
/// </summary>
public enum PassLevelTarget
{
    Star,
    Slice
}
