/*
 * Holds the shared state of a run and ties the menu, the level buttons and LevelManager together.
 * Awake publishes _instance and a new UIManager, finds AdsManager and LevelManager on its own
 * object, and totals each chapter's saved STARS_ values into its LevelBtnsPanel. Start gives each
 * opened level button a listener that pushes the play panel and loads that level a frame later,
 * unlocks buttons up to LevelManager.BEST_LEVEL and pushes the main menu. Level numbers are
 * 1-based throughout, 28 to a chapter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏入口：关卡按钮、音频、关卡切换
/// </summary>
public class GameFacade : MonoBehaviour
{
    public static GameFacade _instance;
    //已开放的章节数，每章28关
    public int updateGrade = 2;
    public GameState gameState = GameState.menu;
    public AdsManager adsMng;
    public MainMenuPanel mainMenuPanel;
    public PlayPanel playPanel;
    private LevelManager levelMng;
    //章节颜色，与通关界面中章节名的颜色一致
    private Color32[] levelColors =
    {
        new Color32(0xFF, 0xD4, 0x00, 255), new Color32(0x8D, 0xD5, 0x09, 255), new Color32(0x19, 0xA2, 0xFF, 255),
        new Color32(0xAD, 0x18, 0xFF, 255), new Color32(0xFF, 0x39, 0x94, 255), new Color32(0xFF, 0x61, 0x68, 255),
        new Color32(0xFF, 0x8B, 0x23, 255), new Color32(0xD6, 0x65, 0xD6, 255)
    };

    private void Awake()
    {
        _instance = this;
        UIManager.Instance = new UIManager();
        adsMng = GetComponent<AdsManager>();
        levelMng = GetComponent<LevelManager>();
        //各章节已获得的星星，主菜单初始化时要用
        for (int i = 0; i < mainMenuPanel.levelBtnsPanels.Length; i++)
        {
            // Chapter i covers levels i*28+1 to i*28+28, e.g. 29 to 56 for i 1; a level with no
            // saved stars adds 0.
            for (int level = i * 28 + 1; level <= i * 28 + 28; level++)
            {
                mainMenuPanel.levelBtnsPanels[i].hasStars += PlayerPrefs.GetInt("STARS_" + level);
            }
        }
    }

    private void Start()
    {
        for (int level = 1; level <= updateGrade * 28; level++)
        {
            // A copy per iteration, so each listener loads its own level instead of the loop
            // variable's final value.
            int levelNum = level;
            Button levelBtn = GetLevelBtn(levelNum);
            // With BEST_LEVEL 5, buttons 1 to 5 open and 6 to 56 start locked.
            levelBtn.interactable = levelNum <= LevelManager.BEST_LEVEL;
            levelBtn.onClick.AddListener(() =>
            {
                UIManager.Instance.PushPanel(playPanel);
                // NextLevel adds 1, so passing levelNum - 1 loads levelNum itself.
                NextLevel(levelNum - 1);
            });
        }
        UIManager.Instance.PushPanel(mainMenuPanel);
    }

    private Button GetLevelBtn(int level)
    {
        // Level 30: panel 29 / 28 = 1, button 29 % 28 = 1, the second button of the second
        // chapter.
        return mainMenuPanel.levelBtnsPanels[(level - 1) / 28].levelBtns[(level - 1) % 28];
    }

    public void PlayAudioByName(string path)
    {
        GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>(path));
    }

    public void PlayBGM()
    {
        Camera.main.GetComponent<AudioSource>().Play();
    }

    public void PauseBGM()
    {
        Camera.main.GetComponent<AudioSource>().Pause();
    }

    /// <summary>
    /// 下一帧加载第level+1关，调用之后的代码看到的仍是当前关卡
    /// </summary>
    public void NextLevel(int level)
    {
        StartCoroutine(LoadLevel(level + 1));
    }

    private IEnumerator LoadLevel(int level)
    {
        yield return null;
        levelMng.LoadLevel(level);
    }

    public bool JudgePass()
    {
        return levelMng.isPass;
    }

    public void LeaveLevel()
    {
        levelMng.UnloadLevel();
    }

    public void UnlockLevel(int level)
    {
        // Levels past the opened chapters have no button; the menu is updated either way.
        if (level <= updateGrade * 28)
        {
            GetLevelBtn(level).interactable = true;
        }
        mainMenuPanel.UpdatePlayPanel();
    }

    public void StopPlayHandAnim(int level)
    {
        if (level <= updateGrade * 28)
        {
            GetLevelBtn(level).GetComponent<Animation>().Stop();
        }
    }

    public Color GetLevelColor(int level)
    {
        // The chapter picks the color: levels 1 to 28 get the first, 29 to 56 the second.
        return levelColors[(level - 1) / 28];
    }

    public int GetLevelTypeStarNum(LevelType levelType)
    {
        // The enum value is the chapter index, so YELLOW reads the first panel's total.
        return mainMenuPanel.levelBtnsPanels[(int)levelType].hasStars;
    }
}
