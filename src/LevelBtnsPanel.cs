using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一个章节的关卡按钮
/// </summary>
public class LevelBtnsPanel : MonoBehaviour
{
    //28个关卡按钮，每个带手指动画
    public Button[] levelBtns;
    //本章节已获得的星星
    public int hasStars;
}
