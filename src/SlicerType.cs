/// <summary>
/// 最优：切割次数可以超过最优次数；最大：不能超过最大次数
/// </summary>
public enum SlicerType
{
    bestMax,
    max
}
