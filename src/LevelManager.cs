/*
 * Runs one level at a time from the Resources text asset Levels, one line per level, and scores
 * cuts. LoadLevel parses a line, resets the counters, replaces the level object and hands the
 * numbers to PlayPanel.Init. Each Slice call counts a cut, adds its gain toward the target and
 * ends in a pass or, on max levels, a warning. Passing saves the best stars per level and the next
 * level to play in PlayerPrefs and unlocks its button through GameFacade.
 */
using System;
using UnityEngine;

/// <summary>
/// 关卡管理：加载关卡、切割计数、通关
/// </summary>
public class LevelManager : MonoBehaviour
{
    //下一个要玩的关卡
    public static int BEST_LEVEL;
    //BEST_LEVEL所在章节在关卡列表中的位置
    public static int bestLevelPos
    {
        // The chapter of BEST_LEVEL, capped at the last opened one: with BEST_LEVEL 30 and
        // updateGrade 2, chapter 1 gives 210 + 1630 * 2 = 3470, and BEST_LEVEL 70 is capped to the
        // same chapter.
        get { return 210 + 1630 * (Math.Min((BEST_LEVEL - 1) / 28, GameFacade._instance.updateGrade - 1) + 1); }
    }
    public int currentLevel;
    public bool isWarning;
    //弹窗打开时不能切割，弹窗关闭时恢复
    public bool isCanSlice = true;
    public bool isPass;
    //当前关卡的提示动画
    public Animation hintAnim;
    public ParticleSystem rocketPS;

    private SlicerType slicerType;
    private int bestMax;
    private int targets;
    private int sliceTimes;
    private int targetTimes;
    private GameObject levelObj;
    //Levels.txt的每一行是一关
    private string[] levels;

    private void Awake()
    {
        BEST_LEVEL = PlayerPrefs.GetInt("BEST_LEVEL", 1);
        // Empty lines are dropped, so a trailing newline adds no level; level n is line n of what
        // remains.
        levels = Resources.Load<TextAsset>("Levels").text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// 读取Levels.txt的第level行：切割类型 过关目标 最优/最大次数 目标数
    /// </summary>
    public void LoadLevel(int level)
    {
        // Asking for a level past the last line, as NextLevel does after the final one, unloads
        // the level and pops the play panel instead.
        if (level > levels.Length)
        {
            //没有更多关卡，回到主菜单
            GameFacade._instance.LeaveLevel();
            UIManager.Instance.PopPanel();
            return;
        }
        // Trim strips spaces and a carriage return; the fields are slicer type, pass target, best
        // or max cut count and target count, e.g. "max Star 3 2".
        string[] data = levels[level - 1].Trim().Split(' ');
        slicerType = Enum.Parse<SlicerType>(data[0]);
        bestMax = int.Parse(data[2]);
        targets = int.Parse(data[3]);
        currentLevel = level;
        sliceTimes = 0;
        targetTimes = 0;
        isWarning = false;
        isPass = false;
        // Destroys the previous level object before the field takes the new one.
        UnloadLevel();
        //关卡美术的占位
        levelObj = new GameObject("Level " + level);
        hintAnim = levelObj.AddComponent<Animation>();
        GameFacade._instance.playPanel.Init(slicerType, Enum.Parse<PassLevelTarget>(data[1]), bestMax, targets, level);
    }

    public void UnloadLevel()
    {
        if (levelObj != null)
        {
            Destroy(levelObj);
        }
    }

    /// <summary>
    /// 一刀切割，gain：这一刀新达成的目标数（由引擎的几何和物理决定）
    /// </summary>
    public void Slice(int gain)
    {
        // Cuts count only while playing, with no popup open, no warning shown and the level not
        // yet passed.
        if (GameFacade._instance.gameState != GameState.gaming || !isCanSlice || isWarning || isPass)
        {
            return;
        }
        // A max level refuses any cut beyond bestMax; a bestMax level allows them and highlights
        // the count once it goes over.
        if (slicerType == SlicerType.max && sliceTimes >= bestMax)
        {
            return;
        }
        PlayPanel playPanel = GameFacade._instance.playPanel;
        sliceTimes++;
        playPanel.UpdateBestMaxText(sliceTimes, bestMax);
        if (slicerType == SlicerType.bestMax && sliceTimes > bestMax)
        {
            playPanel.HighlightMaxText();
        }
        // Gain is clamped so the count never exceeds the target: 2 of 3 plus a gain of 5 shows 3
        // of 3.
        targetTimes = Math.Min(targetTimes + gain, targets);
        playPanel.UpdateTargetText(targetTimes, targets);
        if (targetTimes >= targets)
        {
            PassLevel();
        }
        else if (slicerType == SlicerType.max && sliceTimes >= bestMax)
        {
            // Out of cuts on a max level: isWarning blocks further cuts until it is cleared, as
            // LoadLevel does.
            isWarning = true;
            playPanel.DisplayWarningPanel(bestMax);
        }
    }

    private void PassLevel()
    {
        isPass = true;
        // With bestMax 3: 3 or fewer cuts give 3 stars, 4 give 2, 5 or more give 1.
        int stars = sliceTimes <= bestMax ? 3 : (sliceTimes == bestMax + 1 ? 2 : 1);
        int savedStars = PlayerPrefs.GetInt("STARS_" + currentLevel);
        if (stars > savedStars)
        {
            PlayerPrefs.SetInt("STARS_" + currentLevel, stars);
            // Only the improvement is added to the chapter total, so replaying for the same stars
            // changes nothing.
            GameFacade._instance.mainMenuPanel.levelBtnsPanels[(currentLevel - 1) / 28].hasStars += stars - savedStars;
        }
        // BEST_LEVEL only grows; the animation stops on the old best level's button before it
        // moves on.
        if (currentLevel + 1 > BEST_LEVEL)
        {
            GameFacade._instance.StopPlayHandAnim(BEST_LEVEL);
            BEST_LEVEL = currentLevel + 1;
            PlayerPrefs.SetInt("BEST_LEVEL", BEST_LEVEL);
        }
        // Called on every pass, replays of older levels included, which unlocks an already open
        // button again and refreshes the menu.
        GameFacade._instance.UnlockLevel(BEST_LEVEL);
        GameFacade._instance.playPanel.PassLevel(stars);
    }
}
