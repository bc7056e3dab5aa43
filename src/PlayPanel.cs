/*
 * Runs the in-level HUD and its popups: Awake finds every widget by a fixed child path, wires the
 * buttons and loads saved hint and skip counts from PlayerPrefs. The level code pushes state in
 * through Init(...), the Update* methods, DisplayWarningPanel and PassLevel. The panel turns
 * clicks into calls on GameFacade, the ads manager and LevelManager flags such as isCanSlice.
 * currentLevel, set by UpdateLevelText, decides what next, replay and skip do, and the hint and
 * skip counts are mirrored to the "HINTS" and "SKIPS" keys. Reward-ad outcomes come back through
 * the *CallBackIncent methods.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class PlayPanel : BasePanel
{
    /// <summary>
    /// Public, but Awake always overwrites it with the LevelManager on the scene object named
    /// "Scripts", so any value set in the Inspector is replaced.
    /// </summary>
    public LevelManager levelMng;

    private Text bestMaxTypeText;

    private Text bestMaxText;

    private Text targetText;

    private Text currentLevelText;

    private Image starIcon;

    private Image sliceIcon;

    private Image hintTimesImg;

    private Image skipTimesImg;

    /// <summary>
    /// Holds Star1..Star3 of the pass panel at indices 0..2. UIStarAnim, HideAllUIStar and
    /// ResetPassLevelUI all index it, so all three must be found in Awake.
    /// </summary>
    private Transform[] stars = new Transform[3];

    /// <summary>
    /// Written only by UpdateLevelText. The next, replay and skip handlers derive the level to load
    /// from it.
    /// </summary>
    public int currentLevel;

    private Transform warningUI;

    private Transform passLevelUI;

    private Transform finishedUI;
    private Transform hintUI;
    private Transform skipUI;


    private Transform warningPanel;

    private Text warningSliceText; 

    private Button warningCloseBtn;

    private Text passTip;

    private Button replayBtn;

    private Button freeHintBtn;

    private Button nextBtn;

    private Button finishedNextBtn;

    private Button hintUIHintBtn;
    private Button skipUISkipBtn;

    private Image topMask;
    private Button topReplayBtn;

    private Button topBackBtn;

    private Button bottomHintBtn;

    private Button bottomSkipBtn;

    private Text finishedFinish;

    private Text finishedMedal;

    private Text finishedWelcome;

    /// <summary>
    /// PassLevel picks an index with Random.Range(0, 5), so this array and the two below need at
    /// least five entries each.
    /// </summary>
    public string[] fullStarPassWords;

    public string[] twoStarPassWords;

    public string[] oneStarPassWords;

    /// <summary>
    /// Persisted under "HINTS" and capped at 10 by AddHintTimes. It is spent only through
    /// HintBtnClick.
    /// </summary>
    private int freeHintTimes;

    /// <summary>
    /// Persisted under "SKIPS" and capped at 99 by AddSkipTimes.
    /// </summary>
    private int freeSkipTimes;

    /// <summary>
    /// Set when a free hint is spent and cleared by Init(...), so at most one free hint is used per
    /// level.
    /// </summary>
    private bool hadHint;

    /// <summary>
    /// Starts at 1 and only TopReplayBtnClick raises it. Values 2–3 give the slow hint swing, 4 and
    /// above the fast one, and above 6 the skip swing. Pause, exit, next and the pass-panel replay
    /// put it back to 1.
    /// </summary>
    private int levelReplayTimes = 1;

    /// <summary>
    /// Kept so TopReplayBtnClick can stop a pending swing coroutine before starting a new one.
    /// </summary>
    private Coroutine hintSwingCoroutine;
    private Coroutine skipSwingCoroutine;

    private Transform commentPanel;
    private Transform commentPanel1;

	private Button commentBtn;
	private Button commentCloseBtn;
    /// <summary>
    /// Last outcome reported to IsSuccessIncent.
    /// </summary>
    private bool IncentSuccess;
	/// <summary>
	/// Every lookup uses a fixed hierarchy path. If a child is renamed or moved, Find returns null
	/// and the chained GetComponent throws.
	/// </summary>
	void Awake()
    {
        // GameObject.Find searches active objects by name, so "Scripts" must exist and be active
        // when this panel wakes.
        levelMng = GameObject.Find("Scripts").GetComponent<LevelManager>();
        //初始化top
        bestMaxTypeText = transform.Find("TopUI/BestText").GetComponent<Text>();
        bestMaxText = transform.Find("TopUI/SliceText").GetComponent<Text>();
        targetText = transform.Find("TopUI/TargetText").GetComponent<Text>();
        currentLevelText = transform.Find("BottomUI/NumLevelText/LevelText").GetComponent<Text>();
        starIcon = transform.Find("TopUI/StarIcon").GetComponent<Image>();
        sliceIcon = transform.Find("TopUI/SliceIcon").GetComponent<Image>();
        topMask = transform.Find("TopUI/Mask").GetComponent<Image>();
        commentPanel = transform.Find("CommentPanel");
        commentPanel1 = commentPanel.Find("Panel1");
		commentBtn = commentPanel1.Find("CommentBtn").GetComponent<Button>();
		commentCloseBtn = commentPanel1.Find("CloseBtn").GetComponent<Button>();
		commentBtn.onClick.AddListener(CommentBtnClick);
		commentCloseBtn.onClick.AddListener(CommentCloseBtnClick);
        //初始化warning
        warningUI = transform.Find("WarningUI");
        //初始化passLevelUI
        passLevelUI = transform.Find("PassLevelUI");
        finishedUI = transform.Find("FinishedUI");
        hintUI = transform.Find("HintUI");
        skipUI = transform.Find("SkipUI");
        passTip = passLevelUI.Find("passPanel/Tip").GetComponent<Text>();
        finishedFinish = finishedUI.Find("passPanel/finish").GetComponent<Text>();
        finishedMedal = finishedUI.Find("passPanel/medals").GetComponent<Text>();
        finishedWelcome = finishedUI.Find("passPanel/welcome").GetComponent<Text>();
        stars[0] = passLevelUI.Find("passPanel/Star1");
        stars[1] = passLevelUI.Find("passPanel/Star2");
        stars[2] = passLevelUI.Find("passPanel/Star3");
        //初始化waringUI
        warningPanel = warningUI.Find("WaringPanel");
        warningSliceText = warningUI.Find("WaringPanel/SliceText").GetComponent<Text>();
        warningCloseBtn = warningUI.Find("WaringPanel/CloseBtn").GetComponent<Button>();
        replayBtn = passLevelUI.Find("passPanel/ReplayBtn").GetComponent<Button>();
        freeHintBtn = passLevelUI.Find("passPanel/HintBtn").GetComponent<Button>();
        nextBtn = passLevelUI.Find("passPanel/NextBtn").GetComponent<Button>();
        topReplayBtn = transform.Find("TopUI/ReplayBtn").GetComponent<Button>();
        topBackBtn = transform.Find("TopUI/BackBtn").GetComponent<Button>();

        finishedNextBtn = finishedUI.Find("passPanel/NextBtn").GetComponent<Button>();

        //底部按钮
        bottomHintBtn = transform.Find("BottomUI/HINTBtn").GetComponent<Button>();
        bottomSkipBtn = transform.Find("BottomUI/SKIPBtn").GetComponent<Button>();

        hintTimesImg = bottomHintBtn.transform.Find("Times").GetComponent<Image>();
        skipTimesImg = bottomSkipBtn.transform.Find("Times").GetComponent<Image>();

        hintUIHintBtn = hintUI.Find("hintPanel/hintBtn").GetComponent<Button>();
        skipUISkipBtn = skipUI.Find("skipPanel/skipBtn").GetComponent<Button>();
        //注册回调方法
        replayBtn.onClick.AddListener(ReplayBtnClick);
        nextBtn.onClick.AddListener(NextLevelBtnClick);
        topReplayBtn.onClick.AddListener(TopReplayBtnClick);
        topBackBtn.onClick.AddListener(BackBtnClick);
        finishedNextBtn.onClick.AddListener(FinishedNextBtnClick);

        bottomHintBtn.onClick.AddListener(HintBtnClick);
        bottomSkipBtn.onClick.AddListener(SkipBtnClick);
        //提钩的两个弹窗
        hintUIHintBtn.onClick.AddListener(HintUIHintClick);
        skipUISkipBtn.onClick.AddListener(SkipUISkipClick);

        freeHintBtn.onClick.AddListener(FreehintBtnClick);

        warningCloseBtn.onClick.AddListener(UndisplayWarningPanel);

        // Must come after hintTimesImg and skipTimesImg are found, because Init() writes the saved
        // counts into those badges.
        Init();
	}

    void Update()
    {

    }

    /// <summary>
    /// Makes sure the object is active, starts the slide-in and switches the global state to gaming
    /// before the base panel logic runs.
    /// </summary>
    public override void OnEnter()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        LoadAnim();

        GameFacade._instance.gameState = GameState.gaming;
        base.OnEnter();
    }

    /// <summary>
    /// Does the same as OnEnter when the panel comes back to the top.
    /// </summary>
    public override void OnResume()
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        LoadAnim();
        GameFacade._instance.gameState = GameState.gaming;
        base.OnResume();
    }

    /// <summary>
    /// Slides out and returns to the menu state. It also resets the replay count and stops both
    /// button swings so the next level starts calm; OnExit does the same.
    /// </summary>
    public override void OnPause()
    {
        LeaveAnim();
        GameFacade._instance.gameState = GameState.menu;
        levelReplayTimes = 1;
        StopHintSwingAnim();
        StopSkipSwingAnim();
        base.OnPause();
    }

    public override void OnExit()
    {
        LeaveAnim();
        GameFacade._instance.gameState = GameState.menu;
        levelReplayTimes = 1;
        StopHintSwingAnim();
        StopSkipSwingAnim();
        base.OnExit();
    }

    /// <summary>
    /// Without a saved key the count keeps its default 0. Each badge's first child holds the number
    /// text, and the badge is shown only for a count above 0.
    /// </summary>
    private void Init()
    {
        if (PlayerPrefs.HasKey("HINTS"))
        {
            freeHintTimes = PlayerPrefs.GetInt("HINTS");
        }
        if (PlayerPrefs.HasKey("SKIPS"))
        {
            freeSkipTimes = PlayerPrefs.GetInt("SKIPS");
        }
        if (freeHintTimes > 0)
        {
            hintTimesImg.transform.GetChild(0).GetComponent<Text>().text = freeHintTimes.ToString();
            hintTimesImg.gameObject.SetActive(true);
        }
        else
        {
            hintTimesImg.gameObject.SetActive(false);
        }
        if (freeSkipTimes > 0)
        {
            skipTimesImg.transform.GetChild(0).GetComponent<Text>().text = freeSkipTimes.ToString();
            skipTimesImg.gameObject.SetActive(true);
        }
        else
        {
            skipTimesImg.gameObject.SetActive(false);
        }
    }

    #region 显示top信息
    /// <summary>
    /// Writes "current/max", e.g. current 2 and bestMax 5 shows "2/5".
    /// </summary>
    public void UpdateBestMaxText(int current,int bestMax)
    {
        bestMaxText.text = current.ToString() + "/" + bestMax.ToString();
    }

    /// <summary>
    /// The red stays until the next Init(...) call restores the grey.
    /// </summary>
    public void HighlightMaxText()
    {
        bestMaxTypeText.color = Color.red;
    }

    #endregion

    #region warningUI
    /// <summary>
    /// Shows the limit on both sides, e.g. 4 gives "4/4". The root is activated first and then the
    /// panel slides to local y 52 over 0.3 s.
    /// </summary>
    public void DisplayWarningPanel(int maxNum)
    {
        warningSliceText.text = maxNum.ToString() + "/" + maxNum.ToString();
        warningUI.gameObject.SetActive(true);
        warningPanel.DOLocalMoveY(52, 0.3f);
    }

    /// <summary>
    /// levelMng.isWarning is cleared and the root is deactivated only when the 0.3 s slide to y
    /// -2150 finishes, so the warning flag stays set while the panel leaves.
    /// </summary>
    public void UndisplayWarningPanel()
    {
        warningPanel.DOLocalMoveY(-2150, 0.3f).OnComplete(()=>{
            warningUI.gameObject.SetActive(false);
            levelMng.isWarning = false;
        });
    }
    #endregion

    #region 显示target

    public void UpdateTargetText(int current, int target)
    {
        targetText.text = current.ToString() + "/" + target.ToString();
    }
    #endregion

    #region 显示关卡数
    /// <summary>
    /// Pads to three digits with grey zeros outside the colour tag, so only the real digits are
    /// black. 7 gives "00&lt;color=black&gt;7&lt;/color&gt;", 42 gives
    /// "0&lt;color=black&gt;42&lt;/color&gt;", and 123 has no padding.
    /// </summary>
    public void UpdateLevelText(int currentLevel)
    {
        this.currentLevel = currentLevel;
        if (currentLevel <= 9)
        {
            currentLevelText.text = "00<color=black>" + currentLevel.ToString() + "</color>";
        }
        else if (currentLevel <= 99)
        {
            currentLevelText.text = "0<color=black>" + currentLevel.ToString() + "</color>";
        }
        else
        {
            currentLevelText.text = "<color=black>" + currentLevel.ToString() + "</color>";
        }
    }
    #endregion
    #region 通关界面
    /// <summary>
    /// 显示通关界面内容
    /// </summary>
    public void PassLevel(int passStars)
    {
        // Only 1, 2 and 3 open the pass panel; any other value leaves it hidden.
        switch (passStars)
        {
            case 1:
                OneStarPassLevel();
                break;
            case 2:
                TwoStarPassLevel();
                break;
            case 3:
                FullStarPassLevel();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stars are hidden first because the panel is reused and could still show the previous result.
    /// A full clear hides replay and offers the free-hint button only when the ads manager reports
    /// isHasJiliAd.
    /// </summary>
    private void FullStarPassLevel()
    {
        HideAllUIStar();
        passLevelUI.gameObject.SetActive(true);
        // The integer Random.Range excludes its maximum, so indexNum is 0..4.
        int indexNum = UnityEngine.Random.Range(0, 5);
        ChangeFontSize(fullStarPassWords[indexNum].Length);
        passTip.text = fullStarPassWords[indexNum];
        UIStarAnim(3);
        replayBtn.gameObject.SetActive(false);
        if (GameFacade._instance.adsMng.isHasJiliAd)
        {
            freeHintBtn.gameObject.SetActive(true);
        }
        else
        {
            freeHintBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With two stars, replay is offered and the free-hint button is hidden; OneStarPassLevel
    /// follows the same rule.
    /// </summary>
    private void TwoStarPassLevel()
    {
        HideAllUIStar();
        passLevelUI.gameObject.SetActive(true);
        int indexNum = UnityEngine.Random.Range(0, 5);
        ChangeFontSize(twoStarPassWords[indexNum].Length);
        passTip.text = twoStarPassWords[indexNum];
        UIStarAnim(2);
        replayBtn.gameObject.SetActive(true);
        freeHintBtn.gameObject.SetActive(false);
    }

    private void OneStarPassLevel()
    {
        HideAllUIStar();
        passLevelUI.gameObject.SetActive(true);
        int indexNum = UnityEngine.Random.Range(0, 5);
        ChangeFontSize(oneStarPassWords[indexNum].Length);
        passTip.text = oneStarPassWords[indexNum];
        UIStarAnim(1);
        replayBtn.gameObject.SetActive(true);
        freeHintBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shrinks the tip by 10 points per character beyond six: length 6 or less gives 100, length 8
    /// gives 80, length 10 gives 60.
    /// </summary>
    private void ChangeFontSize(int fontLength)
    {
        if (fontLength > 6)
        {
            passTip.fontSize = 100 - (fontLength - 6) * 10;
        }
        else
        {
            passTip.fontSize = 100;
        }
    }

    /// <summary>
    /// 1代表1颗星星，2代表2颗星星，3代表3颗星星 
    /// </summary>
    private void UIStarAnim(int starNum)
    {
        // Each star starts at scale 2 and shrinks to 1 over 0.5 s. Later stars start from the
        // previous tween's OnComplete, each with its own clip, so the third star begins about 1 s
        // in. Values other than 1–3 show nothing.
        if (starNum == 1)
        {
            GameFacade._instance.PlayAudioByName("AudioClip/star_1");
            StarAnimById(0);
        }
        else if (starNum == 2)
        {
            GameFacade._instance.PlayAudioByName("AudioClip/star_1");
            stars[0].localScale = Vector3.one * 2;
            stars[0].gameObject.SetActive(true);
            stars[0].DOScale(1, 0.5f).OnComplete(()=> {
                GameFacade._instance.PlayAudioByName("AudioClip/star_2");
                stars[1].localScale = Vector3.one * 2;
                stars[1].gameObject.SetActive(true);
                stars[1].DOScale(1, 0.5f);
            });
        }
        else if (starNum == 3)
        {
            GameFacade._instance.PlayAudioByName("AudioClip/star_1");
            stars[0].localScale = Vector3.one * 2;
            stars[0].gameObject.SetActive(true);
            stars[0].DOScale(1, 0.5f).OnComplete(() => {
                GameFacade._instance.PlayAudioByName("AudioClip/star_2");
                stars[1].localScale = Vector3.one * 2;
                stars[1].gameObject.SetActive(true);
                stars[1].DOScale(1, 0.5f).OnComplete(()=> {
                    GameFacade._instance.PlayAudioByName("AudioClip/star_3");
                    StarAnimById(2);
                });
            });
        }
    }

    /// <summary>
    /// 依次亮 星星
    /// </summary>
    private void StarAnimById(int id)
    {
        // Same pop-in as the chained stars: scale 2, activate, shrink to 1 in 0.5 s.
        stars[id].localScale = Vector3.one * 2;
        stars[id].gameObject.SetActive(true);
        stars[id].DOScale(1, 0.5f);
    }

    /// <summary>
    /// Only deactivates the stars; ResetPassLevelUI also restores their scale.
    /// </summary>
    private void HideAllUIStar()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
        }
    }

    #endregion

    #region Load进入场景UI信息
    /// <summary>
    /// 进入场景初始化UI。
    /// </summary>
    public void Init(SlicerType sliceType,PassLevelTarget passType, int bestmaxTimes, int targets,int levelNum)
    {
        // Per-level setup: label by slicer type, reset colour, clear the hint flag, pick the goal
        // icon, then zero both counters and show the level number.
        if (sliceType == SlicerType.bestMax)
        {
            bestMaxTypeText.text = "最优";
        }
        else
        {
            bestMaxTypeText.text = "最大";
        }
        // Resets the colour that HighlightMaxText may have set to red during the previous
        // attempt.
        bestMaxTypeText.color = new Color32(171, 171, 171, 255);

        // Clearing this lets the player spend one free hint on the new level.
        hadHint = false;
        // Star goals show the star icon and Slice goals show the slice icon tinted with the level
        // colour. Any other value leaves both icons as they were.
        switch (passType)
        {
            case PassLevelTarget.Star:
                sliceIcon.gameObject.SetActive(false);
                starIcon.gameObject.SetActive(true);
                break;
            case PassLevelTarget.Slice:
                sliceIcon.color = GameFacade._instance.GetLevelColor(levelNum);
                sliceIcon.gameObject.SetActive(true);
                starIcon.gameObject.SetActive(false);
                break;
            default:
                break;
        }
        UpdateBestMaxText(0, bestmaxTimes);
        UpdateTargetText(0, targets);
        UpdateLevelText(levelNum);
    }

    /// <summary>
    /// Sets scale back to 1 as well as hiding, so a star whose scale tween was still running is not
    /// left enlarged on the next pass.
    /// </summary>
    private void ResetPassLevelUI()//重置通关界面的UI信息
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].localScale = Vector3.one;
            stars[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 离开场景动画,从左往右滑动。
    /// </summary>
    private void LeaveAnim()
    {
        // Slides to local x 1080 over 0.5 s; LoadAnim brings it back to x 0.
        transform.DOLocalMoveX(1080, 0.5f);
    }

    private void LoadAnim()
    {
        // The top mask takes the camera background colour so it matches the current level's
        // backdrop.
        topMask.color = Camera.main.backgroundColor;
        transform.DOLocalMoveX(0, 0.5f);
    }
    #endregion

    #region 按钮回调，包括进入下一关，重玩这一关，获取提示，获取跳关
    /// <summary>
    /// Levels 28, 56 … 308, every 28th, end a chapter. There the finished screen is shown and the
    /// advance waits for FinishedNextBtnClick. Otherwise the next level loads at once and is
    /// reported as started, e.g. level 12 reports "level13".
    /// </summary>
    private void NextLevelBtnClick()
    {
        GameFacade._instance.PlayAudioByName("AudioClip/button_next");
        levelReplayTimes = 1;
        StopHintSwingAnim();
        StopSkipSwingAnim();
        switch (currentLevel)
        {
            case 28:
                DisplayFinishedUI(LevelType.YELLOW, GameFacade._instance.GetLevelTypeStarNum(LevelType.YELLOW));
                break;
            case 56:
                DisplayFinishedUI(LevelType.GREEN, GameFacade._instance.GetLevelTypeStarNum(LevelType.GREEN));
                break;
            case 84:
                DisplayFinishedUI(LevelType.BLUE, GameFacade._instance.GetLevelTypeStarNum(LevelType.BLUE));
                break;
            case 112:
                DisplayFinishedUI(LevelType.PURPLE, GameFacade._instance.GetLevelTypeStarNum(LevelType.PURPLE));
                break;
            case 140:
                DisplayFinishedUI(LevelType.PINK, GameFacade._instance.GetLevelTypeStarNum(LevelType.PINK));
                break;
            case 168:
                DisplayFinishedUI(LevelType.RED, GameFacade._instance.GetLevelTypeStarNum(LevelType.RED));
                break;
            case 196:
                DisplayFinishedUI(LevelType.ORANGE, GameFacade._instance.GetLevelTypeStarNum(LevelType.ORANGE));
                break;
            case 224:
                DisplayFinishedUI(LevelType.MAGENTA, GameFacade._instance.GetLevelTypeStarNum(LevelType.MAGENTA));
                break;
            case 252:
                DisplayFinishedUI(LevelType.MINT, GameFacade._instance.GetLevelTypeStarNum(LevelType.MINT));
                break;
            case 280:
                DisplayFinishedUI(LevelType.BLUEBERRY, GameFacade._instance.GetLevelTypeStarNum(LevelType.BLUEBERRY));
                break;
            case 308:
                DisplayFinishedUI(LevelType.EMERALD, GameFacade._instance.GetLevelTypeStarNum(LevelType.EMERALD));
                break;
            default:
                GameFacade._instance.NextLevel(currentLevel);
                passLevelUI.gameObject.SetActive(false);
                ResetPassLevelUI();
                AdsManager.LevelStart("level" + (currentLevel + 1).ToString());
                break;
        }
    }

    /// <summary>
    /// Stop before Play restarts the rocket particles from the beginning even if they are still
    /// playing.
    /// </summary>
    private void DisplayFinishedUI(LevelType finishedType,int starsNum)
    {
        levelMng.rocketPS.Stop();
        levelMng.rocketPS.Play();
        string color1 = string.Empty;
        string color2 = string.Empty;
        // color1 names the chapter just finished and color2 the one being entered. An unlisted
        // type leaves both empty.
        switch (finishedType)
        {
            case LevelType.YELLOW:
                color1 = "<color=#FFD400FF>新人学徒</color>";
                color2 = "<color=#8DD509FF>崭露头角</color>";
                break;
            case LevelType.GREEN:
                color1 = "<color=#8DD509FF>崭露头角</color>";
                color2 = "<color=#19A2FFFF>牛刀小试</color>";
                break;
            case LevelType.BLUE:
                color1 = "<color=#19A2FFFF>牛刀小试</color>";
                color2 = "<color=#AD18FFFF>学士先锋</color>";
                break;
            case LevelType.PURPLE:
                color1 = "<color=#AD18FFFF>学士先锋</color>";
                color2 = "<color=#FF3994FF>一鸣惊人</color>";
                break;
            case LevelType.PINK:
                color1 = "<color=#FF3994FF>一鸣惊人</color>";
                color2 = "<color=#FF6168FF>技惊四座</color>";
                break;
            case LevelType.RED:
                color1 = "<color=#FF6168FF>技惊四座</color>";
                color2 = "<color=#FF8B23FF>一代宗师</color>";
                break;
            case LevelType.ORANGE:
                color1 = "<color=#FF8B23FF>一代宗师</color>";
                color2 = "<color=#D665D6FF>过关斩将</color>";
                break;
            case LevelType.MAGENTA:
                color1 = "<color=#D665D6FF>过关斩将</color>";
                color2 = "<color=#FFD400FF>锋芒毕露</color>";
                break;
            case LevelType.MINT:
                color1 = "<color=#D665D6FF>锋芒毕露</color>";
                color2 = "<color=#FFD400FF>无双巨匠</color>";
                break;
            case LevelType.BLUEBERRY:
                color1 = "<color=#D665D6FF>无双巨匠</color>";
                color2 = "<color=#FFD400FF>傲视群雄</color>";
                break;
            case LevelType.EMERALD:
                color1 = "<color=#D665D6FF>傲视群雄</color>";
                color2 = "<color=#FFD400FF>敬请期待</color>";
                break;
            default:
                break;
        }
        finishedFinish.text = "你完成章节\n" + color1 + " 获得";
        // The medal line is starsNum over a fixed 84.
        finishedMedal.text = starsNum.ToString() + "/84 奖牌";
        finishedWelcome.text = "欢迎来到章节\n" + color2;
        finishedUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Performs the advance that NextLevelBtnClick deferred at a chapter end, closing both the
    /// finished and pass panels.
    /// </summary>
    private void FinishedNextBtnClick()
    {
        GameFacade._instance.NextLevel(currentLevel);
        finishedUI.gameObject.SetActive(false);
        passLevelUI.gameObject.SetActive(false);
        ResetPassLevelUI();
        AdsManager.LevelStart("level" + (currentLevel + 1).ToString());
    }

    /// <summary>
    /// Passes currentLevel - 1, one below what the next button passes, so the current level loads
    /// again. It also resets the replay count and reports the attempt as a failure using
    /// levelMng.currentLevel.
    /// </summary>
    private void ReplayBtnClick()
    {
        GameFacade._instance.PlayAudioByName("AudioClip/restart");
        GameFacade._instance.NextLevel(currentLevel - 1);
        passLevelUI.gameObject.SetActive(false);
        ResetPassLevelUI();
        levelReplayTimes = 1;
        StopHintSwingAnim();
        StopSkipSwingAnim();
        AdsManager.LevelFail("level" + levelMng.currentLevel.ToString());
        AdsManager.Event("game_try", string.Empty);
    }

    /// <summary>
    /// Returns without restarting when GameFacade.JudgePass() is true. Unlike the pass-panel
    /// replay, this raises levelReplayTimes, e.g. the third restart makes it 4 and the hint button
    /// gets the fast swing.
    /// </summary>
    private void TopReplayBtnClick()
    {
        GameFacade._instance.PlayAudioByName("AudioClip/restart");
        if ( GameFacade._instance.JudgePass())
        {
            return;
        }
        GameFacade._instance.NextLevel(currentLevel - 1);
        passLevelUI.gameObject.SetActive(false);
        ResetPassLevelUI();
        // Stops the old coroutines first, so repeated taps leave at most one pending swing of each
        // kind.
        if (hintSwingCoroutine != null) StopCoroutine(hintSwingCoroutine);//防止点击按钮重复调用协程。
        if (skipSwingCoroutine != null) StopCoroutine(skipSwingCoroutine);//同上。
        levelReplayTimes++;
        hintSwingCoroutine = StartCoroutine(PlayHintSwingAnim());
        skipSwingCoroutine = StartCoroutine(PlaySkipSwingAnim());
        // Every comment type except the two excluded values opens the review prompt, and the
        // interstitial is requested after it.
        if (GameFacade._instance.adsMng.commentType != CommentType.m4399 && GameFacade._instance.adsMng.commentType != CommentType.none)
        {
            GameFacade._instance.adsMng.DisplayCommentPanel();  //显示好评界面
        }
        GameFacade._instance.adsMng.ShowInsert();//插屏广告
        AdsManager.Event("game_try", string.Empty);
    }

    /// <summary>
    /// Ignored when JudgePass() is true. Otherwise it leaves the level, pops this panel off the UI
    /// stack and reports a failure for the level.
    /// </summary>
    private void BackBtnClick()
    {
        GameFacade._instance.PlayAudioByName("AudioClip/button_back");
        if (GameFacade._instance.JudgePass())
        {
            return;
        }
        GameFacade._instance.LeaveLevel();
        UIManager.Instance.PopPanel();
        AdsManager.LevelFail("level" + levelMng.currentLevel.ToString());
        AdsManager.Event("game_home", string.Empty);
    }

    /// <summary>
    /// With free hints left, only the first press per level spends one and plays the hint. Later
    /// presses just play the sound and log the event. With none left, the popup opens only when
    /// isHasJiliAd is set, and slicing is blocked while it is up.
    /// </summary>
    private void HintBtnClick()
    {
        GameFacade._instance.PlayAudioByName("AudioClip/popup_open");
        if (freeHintTimes > 0)
        {
            if (!hadHint)
            {
                hadHint = true;
                freeHintTimes--;
                PlayerPrefs.SetInt("HINTS", freeHintTimes);
                hintTimesImg.transform.GetChild(0).GetComponent<Text>().text = freeHintTimes.ToString();
                // The badge hides at 0 but still holds the "0" text until AddHintTimes rewrites
                // it.
                if (freeHintTimes <= 0)
                {
                    hintTimesImg.gameObject.SetActive(false);
                }
                PlayHintAnim();
            }
        }
        else
        {
            //有激励广告时显示提示弹窗
            if (GameFacade._instance.adsMng.isHasJiliAd)
            {
                levelMng.isCanSlice = false;
                hintUI.gameObject.SetActive(true);
                hintUI.Find("hintPanel").DOLocalMoveY(45, 0.3f);
            }
        }
        AdsManager.Event("game_tips", string.Empty);
    }

    /// <summary>
    /// Unblocks slicing and slides the popup off before requesting the reward ad. A rewarded hint
    /// plays the animation directly and does not touch freeHintTimes.
    /// </summary>
    private void HintUIHintClick()
    {
        levelMng.isCanSlice = true;
        hintUI.Find("hintPanel").DOLocalMoveY(-1400, 0.3f).OnComplete(()=> {
            hintUI.gameObject.SetActive(false);
        });
        GameFacade._instance.adsMng.ShowIncent(HintUIHintCallBackIncent);
    }

    /// <summary>
    /// Closes the hint popup without an ad and lets slicing resume.
    /// </summary>
    public void HintUICloseBtnClick()
    {
        GameFacade._instance.PlayAudioByName("AudioClip/popup_close");
        levelMng.isCanSlice = true;
        hintUI.Find("hintPanel").DOLocalMoveY(-1400, 0.3f).OnComplete(()=> {
            hintUI.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Adds and clamps to 10, e.g. 9 + 3 stores 10. The badge is only ever turned on here, never
    /// off.
    /// </summary>
    public void AddHintTimes(int timesNum)
    {
        freeHintTimes = freeHintTimes + timesNum;
        if (freeHintTimes > 10)
        {
            freeHintTimes = 10;
        }
        PlayerPrefs.SetInt("HINTS", freeHintTimes);
        if (freeHintTimes > 0)
        {
            hintTimesImg.transform.GetChild(0).GetComponent<Text>().text = freeHintTimes.ToString();
            hintTimesImg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Pass-panel button; a successful reward adds one hint through FreehintBtnCallBackIncent.
    /// </summary>
    private void FreehintBtnClick()
    {
        GameFacade._instance.adsMng.ShowIncent(FreehintBtnCallBackIncent);
        Debug.Log("--获取免费提示次数--");
    }

    /// <summary>
    /// Unlike hints, free skips have no per-level limit. A skip raises BEST_LEVEL to currentLevel +
    /// 1 when that is higher (e.g. level 10 with best 10 becomes 11), saves it, unlocks it, then
    /// reuses NextLevelBtnClick. A skip on a chapter's last level therefore shows the finished
    /// screen.
    /// </summary>
    private void SkipBtnClick()
    {
        GameFacade._instance.PlayAudioByName("AudioClip/popup_open");
        if (freeSkipTimes > 0)
        {
            freeSkipTimes--;
            PlayerPrefs.SetInt("SKIPS", freeSkipTimes);
            skipTimesImg.transform.GetChild(0).GetComponent<Text>().text = freeSkipTimes.ToString();
            if (freeSkipTimes <= 0)
            {
                skipTimesImg.gameObject.SetActive(false);
            }
            if (currentLevel + 1 > LevelManager.BEST_LEVEL)
            {
                // Called with the old best before it changes, so the hand hint stops on the level
                // it was shown for.
                GameFacade._instance.StopPlayHandAnim(LevelManager.BEST_LEVEL);
                LevelManager.BEST_LEVEL = currentLevel + 1;
                PlayerPrefs.SetInt("BEST_LEVEL", LevelManager.BEST_LEVEL);
            }
            GameFacade._instance.UnlockLevel(LevelManager.BEST_LEVEL);
            NextLevelBtnClick();
        }
        else
        {
            if (GameFacade._instance.adsMng.isHasJiliAd )
            {
                levelMng.isCanSlice = false;
                skipUI.gameObject.SetActive(true);
                skipUI.Find("skipPanel").DOLocalMoveY(45, 0.3f);
            }
        }
        AdsManager.Event("game_skip", string.Empty);
    }

    /// <summary>
    /// Same flow as HintUIHintClick; the reward callback skips without spending a free skip.
    /// </summary>
    private void SkipUISkipClick()
    {
        Debug.Log("跳关");
        levelMng.isCanSlice = true;
        skipUI.Find("skipPanel").DOLocalMoveY(-1400, 0.3f).OnComplete(() => {
            skipUI.gameObject.SetActive(false);
        });
        GameFacade._instance.adsMng.ShowIncent(SkipUISkipCallBackIncent);
    }

    public void SkipUICloseBtnClick()
    {
        GameFacade._instance.PlayAudioByName("AudioClip/popup_close");
        levelMng.isCanSlice = true;
        skipUI.Find("skipPanel").DOLocalMoveY(-1400, 0.3f).OnComplete(() => {
            skipUI.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Adds and clamps to 99, e.g. 97 + 5 stores 99.
    /// </summary>
    public void AddSkipTimes(int num)
    {
        freeSkipTimes = freeSkipTimes + num;
        if (freeSkipTimes > 99)
        {
            freeSkipTimes = 99;
        }
        PlayerPrefs.SetInt("SKIPS", freeSkipTimes);
        if (freeSkipTimes > 0)
        {
            skipTimesImg.transform.GetChild(0).GetComponent<Text>().text = freeSkipTimes.ToString();
            skipTimesImg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// hintAnim may be null, e.g. on a level without one, and then nothing plays.
    /// </summary>
    private void PlayHintAnim()
    {
        if (levelMng.hintAnim != null)
        {
            levelMng.hintAnim.Play();
        }

    }

    /// <summary>
    /// Waits 2 s and then stops any running swing. It replays the slow clip for counts 2–3 and the
    /// fast clip for 4 or more, so a count of 1 only stops it.
    /// </summary>
    IEnumerator PlayHintSwingAnim()
    {
        if (bottomHintBtn.GetComponent<Animation>())
        {
            Animation anim = bottomHintBtn.GetComponent<Animation>();
            yield return new WaitForSeconds(2f);
            anim.Stop();
            if (2 <= levelReplayTimes && levelReplayTimes<= 3)
            {
                anim.Play("HintBtnAnim");
            }
            if (levelReplayTimes >= 4)
            {
                anim.Play("HintBtnFastAnim");
            }
        }
    }

    /// <summary>
    /// Stops only the Animation component; a pending swing coroutine is not stopped here.
    /// </summary>
    private void StopHintSwingAnim()
    {
        if (bottomHintBtn.GetComponent<Animation>() )
        {
            bottomHintBtn.GetComponent<Animation>().Stop();
        }
    }

    /// <summary>
    /// The count is checked before the 3.5 s wait, so only a restart that already pushed it above 6
    /// starts the default skip clip.
    /// </summary>
    IEnumerator PlaySkipSwingAnim()
    {
        if (levelReplayTimes > 6 && bottomSkipBtn.GetComponent<Animation>())
        {
            Animation anim = bottomSkipBtn.GetComponent<Animation>();
            yield return new WaitForSeconds(3.5f);
            anim.Stop();
            anim.Play();
        }
    }

    private void StopSkipSwingAnim()
    {
        if (bottomSkipBtn.GetComponent<Animation>())
        {
            bottomSkipBtn.GetComponent<Animation>().Stop();
        }
    }


    #endregion

    #region 好评

    /// <summary>
    /// Opens the review page through the ads manager, then closes the panel and restores slicing.
    /// </summary>
    public void CommentBtnClick()
    {
        GameFacade._instance.adsMng.GoToComment();
        CommentCloseBtnClick();
    }

    /// <summary>
    /// Blocks slicing until CommentCloseBtnClick runs.
    /// </summary>
    public void DisplayCommentPanel()
    {
        levelMng.isCanSlice = false;
        commentPanel.gameObject.SetActive(true);
    }

	public void CommentCloseBtnClick()
	{
        commentPanel.gameObject.SetActive(false);
        levelMng.isCanSlice = true;
	}
    #endregion

    #region 是否加载到广告

    /// <summary>
    /// Records the reported outcome and shows a toast only on failure.
    /// </summary>
    public void IsSuccessIncent(bool isSuccess)
    {
        IncentSuccess = isSuccess;
        if (!isSuccess)
        {
            Debug.Log("激励广告播放失败");
            LORVOTECBase.Instance.ShowToast("广告播放失败");
        }
        else
        {
            Debug.Log("激励广告播放成功");
        }
    }

    /// <summary>
    /// A successful reward adds one hint (clamped to 10); a failure shows a toast instead.
    /// </summary>
    private void FreehintBtnCallBackIncent(bool result)
    {
        if (result)
        {
            AddHintTimes(1);
        }
        else
        {
            LORVOTECBase.Instance.ShowToast("暂无视频");
        }
    }

    private void HintUIHintCallBackIncent(bool result)
    {
        if (result)
        {
            PlayHintAnim();
        }
        else
        {
            LORVOTECBase.Instance.ShowToast("暂无视频");
        }
    }

    /// <summary>
    /// Repeats SkipBtnClick's best-level update and advance, without spending a free skip.
    /// </summary>
    private void SkipUISkipCallBackIncent(bool result)
    {
        if (result)
        {
            if (currentLevel + 1 > LevelManager.BEST_LEVEL)
            {
                GameFacade._instance.StopPlayHandAnim(LevelManager.BEST_LEVEL);
                LevelManager.BEST_LEVEL = currentLevel + 1;
                PlayerPrefs.SetInt("BEST_LEVEL", LevelManager.BEST_LEVEL);
            }
            GameFacade._instance.UnlockLevel(LevelManager.BEST_LEVEL);
            NextLevelBtnClick();
        }
        else
        {
            LORVOTECBase.Instance.ShowToast("暂无视频");
        }
    }
    #endregion
}
