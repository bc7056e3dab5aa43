/*
 * Runs the main menu panel. Awake looks up the child UI objects by hierarchy path, wires the
 * button listeners and fills the play panel from PlayerPrefs and the level panels' star counts. On
 * first entry a DOTween chain plays in order: the hand moves, the title image is cut, the title
 * drops, and then a coroutine reveals the main UI and turns on vertical scrolling. Pause and exit
 * slide the panel off to the left and pause the BGM; resume slides it back, plays the BGM and
 * highlights the current level button again. The panel also handles the settings overlay, the
 * music and sound toggles, gift code redemption, and a camera background colour that follows the
 * scroll position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 主菜单界面
/// </summary>
public class MainMenuPanel : BasePanel
{
    //主摄像机
    private Camera mainCamera;
    //摄像机颜色
    public Color[] cameraColors;
    //滑动面板
    public Transform content;
    //设置
    public Transform setting;
    //音乐
    public AudioSource musicAudio;
    //音效
    public AudioSource soundAudio;
    private Button soundBtn;
    private Button musicBtn;
    private Button settingCloseBtn;
    //游戏开始动画
    private Transform hand;
    private Transform gameNameImg;
    private Transform cutitImg;
    private Transform downImg;
    private Transform mainUI;
    private ScrollRect scrollRect;
    private Button topBtn;
    private Button locaBtn;
    private Button bottomBtn;
    private Button playBtn;
    private Button settingBtn;
    private Button giftBtn;
    private Text hasStarText;
    private Text levelText;
    private Text bestLevelText;
    //礼品页
    private Transform giftPanel;
    private Transform giftPanel1;
    private Transform giftPanel2;
    private Button submitBtn;
    private InputField giftInputField;
    private Text tipText;

    /// <summary>
    /// One panel per group of 28 levels. PlayHandAnim indexes this array by (BEST_LEVEL - 1) / 28
    /// and each panel's levelBtns by the remainder, so each panel needs 28 buttons.
    /// </summary>
    public LevelBtnsPanel[] levelBtnsPanels;
    /// <summary>
    /// Total stars over all level panels. Init adds to the starting 0, while UpdatePlayPanel resets
    /// it before summing again.
    /// </summary>
    private int hasStars = 0;
    private int level = 0;

    private void Awake()
    {
        // Both audio sources are found at runtime, which overwrites any value set in the
        // inspector. The mute toggles act on these two sources.
        musicAudio = Camera.main.GetComponent<AudioSource>();
        soundAudio = GameObject.Find("Scripts").GetComponent<AudioSource>();
        mainCamera = Camera.main;
        //礼品页
        giftPanel = transform.Find("Panel/GiftPanel/GiftPanel");
        giftPanel1 = giftPanel.Find("Panel1");
        giftPanel2 = giftPanel.Find("Panel2");
        //动画UI
        hand = content.Find("hand");
        // gameNameImg is the title container, and cutitImg and downImg are its two halves.
        // CutitAnim moves the halves apart, and GameNameImgAnim then drops the whole container.
        gameNameImg = content.Find("CutitImg");
        cutitImg = content.Find("CutitImg/cutit");
        downImg = content.Find("CutitImg/down");
        //上色UI
        mainUI = content.Find("main");
        hasStarText = mainUI.Find("PlayPanel/StarIcon/StarNum").GetComponent<Text>();
        levelText = mainUI.Find("PlayPanel/levels").GetComponent<Text>();
        bestLevelText = mainUI.Find("PlayPanel/PlayBtn/level").GetComponent<Text>();

        //按钮
        scrollRect = transform.Find("Panel/panelMask").GetComponent<ScrollRect>();
        topBtn = transform.Find("Panel/GoTopBtn").GetComponent<Button>();
        locaBtn = transform.Find("Panel/GoCurrentBtn").GetComponent<Button>();
        bottomBtn = transform.Find("Panel/GoBottomBtn").GetComponent<Button>();
        playBtn = mainUI.Find("PlayPanel/PlayBtn").GetComponent<Button>();
        settingBtn = mainUI.Find("SettingBtn").GetComponent<Button>();
        giftBtn = mainUI.Find("GiftBtn").GetComponent<Button>();
        soundBtn = setting.Find("Panel/ItemSound/SoundBtn").GetComponent<Button>();
        musicBtn = setting.Find("Panel/ItemMusic/MusicBtn").GetComponent<Button>();
        settingCloseBtn = setting.Find("Panel/CloseBtn").GetComponent<Button>();

        // playBtn shares CurrentBtnClick with locaBtn, so Play scrolls the list to the best level
        // and does not load a level itself.
        topBtn.onClick.AddListener(TopBtnClick);
        locaBtn.onClick.AddListener(CurrentBtnClick);
        bottomBtn.onClick.AddListener(BottomBtnClick);
        playBtn.onClick.AddListener(CurrentBtnClick);
        soundBtn.onClick.AddListener(SoundBtnClick);
        musicBtn.onClick.AddListener(MusicBtnClick);
        settingBtn.onClick.AddListener(SettingBtnClick);
        settingCloseBtn.onClick.AddListener(SettingCloseClick);

        submitBtn = giftPanel1.Find("SubmitBtn").GetComponent<Button>();
        giftInputField = giftPanel1.Find("InputField").GetComponent<InputField>();
        tipText = giftPanel.Find("Tip").GetComponent<Text>();
        giftBtn.onClick.AddListener(GiftBtnClick);
        submitBtn.onClick.AddListener(SubmitBtnClick);

        // Scrolling stays off during the intro animation and is turned on only at the end of
        // LoadMainMenuUI.
        scrollRect.vertical = false;
        // Init must run after the lookups above, because it writes to hasStarText, levelText and
        // bestLevelText.
        Init();
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The panel is activated before FirstAnim runs, so the tweens and coroutines it starts have an
    /// active object to run on.
    /// </summary>
    public override void OnEnter()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
        }
        FirstAnim();
        base.OnEnter();
    }
    /// <summary>
    /// Resume skips the intro. It slides the panel back to x = 0 and plays the hand highlight again
    /// on the current best level.
    /// </summary>
    public override void OnResume()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
        }
        LoadAnim();
        PlayHandAnim();
        GameFacade._instance.adsMng.ActiveHuTui();
        base.OnResume();
    }

    public override void OnPause()
    {
        LeaveAnim();
        base.OnPause();
    }

    public override void OnExit()
    {
        LeaveAnim();
        base.OnExit();
    }

    /// <summary>
    /// hand动画
    /// </summary>
    private void FirstAnim()
    {
        // The hand moves to x = 340 in 0.6 s, then to (-108, -1380) in 0.2 s. After that the cut
        // starts while the hand fades over 0.5 s and is then deactivated.
        hand.DOLocalMoveX(340, 0.6f).OnComplete(() =>
        {
            hand.DOLocalMove(new Vector3(-108, -1380), 0.2f).OnComplete(()=>
            {
                CutitAnim();
                hand.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(()=>
                {
                    hand.gameObject.SetActive(false);
                });
            });
        });
    }

    /// <summary>
    /// 切割动画
    /// </summary>
    void CutitAnim()
    {
        // The two halves move apart in 0.1 s to opposite offsets (-155, 10) and (155, -10). Only
        // the downImg tween's completion starts the title coroutine.
        GameFacade._instance.PlayAudioByName("AudioClip/Cut");
        cutitImg.DOLocalMove(new Vector3(-155, 10, 0), 0.1f);
        downImg.DOLocalMove(new Vector3(155, -10, 0), 0.1f).OnComplete(() => 
        {
            StartCoroutine(GameNameImgAnim());
        });
    }

    /// <summary>
    /// 游戏标题动画
    /// </summary>
    /// <returns></returns>
    IEnumerator GameNameImgAnim()
    {
        // After a 0.5 s pause the title drops to y = -380 in 0.2 s. LoadMainMenuUI then waits
        // another 0.5 s, so the menu appears about 1.2 s after the cut.
        yield return new WaitForSeconds(0.5f);
        gameNameImg.DOLocalMoveY(-380, 0.2f).OnComplete(() =>
        {
            StartCoroutine(LoadMainMenuUI());
        });
    }

    /// <summary>
    /// 游戏主菜单
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadMainMenuUI()
    {
        yield return new WaitForSeconds(0.5f);
        GameFacade._instance.PlayBGM();
        mainUI.gameObject.SetActive(true);
        topBtn.gameObject.SetActive(true);
        locaBtn.gameObject.SetActive(true);
        bottomBtn.gameObject.SetActive(true);
        scrollRect.vertical = true;
        PlayHandAnim();
    }
    /// <summary>
    /// 离开动画
    /// </summary>
    void LeaveAnim()
    {
        // LeaveAnim and LoadAnim tween the panel's own transform: x goes to -1080 to leave and
        // back to 0 to return, each over 0.5 s.
        GameFacade._instance.PauseBGM();
        transform.DOLocalMoveX(-1080, 0.5f);
    }
    /// <summary>
    /// 加载动画
    /// </summary>
    void LoadAnim()
    {
        GameFacade._instance.PlayBGM();
        transform.DOLocalMoveX(0, 0.5f);
    }

    /// <summary>
    /// 头部按钮
    /// </summary>
    void TopBtnClick()
    {
        // y = 960 is the top of the scroll content.
        content.DOLocalMoveY(960, 0.3f);
    }

    /// <summary>
    /// 当前按钮
    /// </summary>
    void CurrentBtnClick()
    {
        content.DOLocalMoveY(LevelManager.bestLevelPos, 0.3f);
    }

    /// <summary>
    /// 底部按钮
    /// </summary>
    void BottomBtnClick()
    {
        // The bottom position grows by 1630 per grade, which is the same step as the colour bands
        // in ScrollRectChangeEvent. For example, updateGrade 2 gives 210 + 3260 = 3470.
        content.DOLocalMoveY(210 + 1630 * GameFacade._instance.updateGrade, 0.3f);
    }

    /// <summary>
    /// 声音按键
    /// </summary>
    void SoundBtnClick()
    {
        // Muted shows a white button with child 0 visible. Unmuted shows a yellow button with
        // child 1 visible.
        soundAudio.mute = !soundAudio.mute;
        if (soundAudio.mute)
        {
            soundBtn.GetComponent<Image>().color = Color.white;
            soundBtn.transform.GetChild(0).gameObject.SetActive(true);
            soundBtn.transform.GetChild(1).gameObject.SetActive(false);
        
        }
        else
        {
            //yellow
            soundBtn.GetComponent<Image>().color = new Color32(255, 210, 0, 255);
            soundBtn.transform.GetChild(0).gameObject.SetActive(false);
            soundBtn.transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 设置按钮
    /// </summary>
    void SettingBtnClick()
    {
        GameFacade._instance.PlayAudioByName("AudioClip/popup_open");
        // The overlay is not deactivated. Opening fades its image to half alpha and slides its
        // first child to x = -90.5. Closing fades it to 0 and moves the child off to x = -1056.
        setting.GetComponent<Image>().DOFade(0.5f, 0.5f);
        setting.GetChild(0).DOLocalMoveX(-90.5f, 0.5f);
    }

    /// <summary>
    /// 设置关闭
    /// </summary>
    void SettingCloseClick()
    {
        GameFacade._instance.PlayAudioByName("AudioClip/popup_close");
        setting.GetComponent<Image>().DOFade(0f, 0.5f);
        setting.GetChild(0).DOLocalMoveX(-1056, 0.5f);
    }

    /// <summary>
    /// 背景音乐按钮
    /// </summary>
    void MusicBtnClick()
    {
        // Same toggle pattern as SoundBtnClick, applied to the main camera's music source.
        musicAudio.mute = !musicAudio.mute;
        if (musicAudio.mute)
        {
            musicBtn.GetComponent<Image>().color = Color.white;
            musicBtn.transform.GetChild(0).gameObject.SetActive(true);
            musicBtn.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            musicBtn.GetComponent<Image>().color = new Color32(255, 210, 0, 255);
            musicBtn.transform.GetChild(0).gameObject.SetActive(false);
            musicBtn.transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 面板初始化
    /// </summary>
    void Init()
    {
        //关卡面板数据初始化
        for (int i = 0; i < levelBtnsPanels.Length; i++)
        {
            // Stars are summed from each panel's hasStars, so the panels must already hold their
            // values when Awake runs.
            hasStars += levelBtnsPanels[i].hasStars;
        }
        //是否已经通过第一关
        if (PlayerPrefs.HasKey("BEST_LEVEL"))
        {
            level = PlayerPrefs.GetInt("BEST_LEVEL");
        }
        else
        {
            level = 1;
        }
        //当前播放面板数据初始化
        hasStarText.text = hasStars.ToString();
        // Shows levels cleared out of the total. For example, level 5 with updateGrade 3 gives
        // "4/84".
        levelText.text = (level - 1).ToString() + "/" + GameFacade._instance.updateGrade * 28;
        bestLevelText.text = "(关卡 " + level.ToString() + ")";
    }

    public void UpdatePlayPanel()
    {
        hasStars = 0;
        for (int i = 0; i < levelBtnsPanels.Length; i++)
        {
            hasStars += levelBtnsPanels[i].hasStars;
        }
        // Unlike Init, this reads the runtime LevelManager.BEST_LEVEL instead of PlayerPrefs.
        level = LevelManager.BEST_LEVEL;
        //当前播放面板数据初始化
        hasStarText.text = hasStars.ToString();
        levelText.text = (level - 1).ToString() + "/" + (28 * GameFacade._instance.updateGrade);
        bestLevelText.text = "(关卡 " + level.ToString() + ")";
    }
    /// <summary>
    /// 是否显示手指算法
    /// </summary>
    public void PlayHandAnim()
    {
        // There is no highlight once BEST_LEVEL is past the last level, 28 * updateGrade. For
        // example, BEST_LEVEL 30 gives grid (1, 1), the second button of the second panel.
        if (LevelManager.BEST_LEVEL <= 28 * GameFacade._instance.updateGrade)
        {
            int handGridX = (LevelManager.BEST_LEVEL - 1) / 28;
            int handGridY = (LevelManager.BEST_LEVEL - 1) % 28;
            if (handGridY <= 27)
            {
                levelBtnsPanels[handGridX].levelBtns[handGridY].GetComponent<Animation>().Play();
            }
        }
    }

    public void GiftBtnClick()
    {
        // Opening always shows the code entry page (Panel1) and hides the reward page (Panel2).
        // The open is also reported as a "home_gift" event.
        giftPanel.gameObject.SetActive(true);
        giftPanel1.gameObject.SetActive(true);
        giftPanel2.gameObject.SetActive(false);
        AdsManager.Event("home_gift", string.Empty);
    }
    /// <summary>
    /// 提交按钮单击
    /// </summary>
    public void SubmitBtnClick()
    {
        // The redeem result is only logged here. The reward page is filled and shown by
        // GiftSuccess.
        var isSuccess = GameFacade._instance.adsMng.RedeemCode(giftInputField.text);
        Debug.Log("兑换结果：" + isSuccess);
    }

    public void GiftSuccess(int hintNum, int skipNum)
    {
        // Writes the hint and skip counts into the reward page and then shows it. Panel1 is left
        // active underneath.
        giftPanel2.Find("HintImg/NumImg/Num").GetComponent<Text>().text = hintNum.ToString();
        giftPanel2.Find("SkipImg/NumImg/Num").GetComponent<Text>().text = skipNum.ToString();
        giftPanel2.gameObject.SetActive(true);
    }
    /// <summary>
    /// 拿去按钮或者关闭单击
    /// </summary>
    public void GiftTakeBtnOrCloseClick()
    {
        //清空消息
        giftInputField.text = string.Empty;
        giftPanel.gameObject.SetActive(false);
        giftPanel1.gameObject.SetActive(false);
        giftPanel2.gameObject.SetActive(false);
    }

    /// <summary>
    /// 随着滑动面板来改变摄像机的颜色
    /// </summary>
    /// <param name="eventData"></param>
    public void ScrollRectChangeEvent(Vector2 eventData)
    {

        // The scroll vector is ignored and only content's y is used. Below 3470 the camera uses
        // cameraColors[1]. Each following band is 1630 wide and selects the next index up to 8,
        // and 14880 or above wraps to index 0, so cameraColors needs 9 entries. For example, y =
        // 6000 falls in the third band and picks cameraColors[3].
        if (content.localPosition.y < 3470.0f)
        {
            // yellow
            if (mainCamera.backgroundColor != cameraColors[1])
            {
                // The inequality check avoids starting a new tween when the camera already has the
                // target colour.
                mainCamera.DOColor(cameraColors[1], 0.2f);
            }
        }
        else if (content.localPosition.y < 5100.0f)
        {
            // 红色-orange
            if (mainCamera.backgroundColor != cameraColors[2])
            {
                mainCamera.DOColor(cameraColors[2], 0.2f);
            }
        }
        else if (content.localPosition.y < 6730.0f)
        {
            // 绿色-green
            if (mainCamera.backgroundColor != cameraColors[3])
            {
                mainCamera.DOColor(cameraColors[3], 0.2f);
            }
        }
        else if (content.localPosition.y < 8360.0f)
        {
            //蓝色 - sky
            if (mainCamera.backgroundColor != cameraColors[4])
            {
                mainCamera.DOColor(cameraColors[4], 0.2f);
            }
        }
        else if (content.localPosition.y < 9990f)
        {
            //紫色 - violet
            if (mainCamera.backgroundColor != cameraColors[5])
            {
                mainCamera.DOColor(cameraColors[5], 0.2f);
            }
        }
        else if (content.localPosition.y < 11620f)
        {
            //玫红 - rose
            if (mainCamera.backgroundColor != cameraColors[6])
            {
                mainCamera.DOColor(cameraColors[6], 0.2f);
            }
        }
        else if (content.localPosition.y < 13250f)
        {
            //莹蓝 - dodgery
            if (mainCamera.backgroundColor != cameraColors[7])
            {
                mainCamera.DOColor(cameraColors[7], 0.2f);
            }
        }
        else if (content.localPosition.y < 14880f)
        {
            //洋红 - magenta
            if (mainCamera.backgroundColor != cameraColors[8])
            {
                mainCamera.DOColor(cameraColors[8], 0.2f);
            }
        }
        else
        {
            //品红 - froe
            if (mainCamera.backgroundColor != cameraColors[0])
            {
                mainCamera.DOColor(cameraColors[0], 0.2f);
            }
        }
    }
}
