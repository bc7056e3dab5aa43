/*
 * Play tests enter a level through Enter, which restarts the scene with the given PlayerPrefs,
 * waits out the intro and taps the level button. They then send cut, tap and wait commands and
 * check the top counters, the pass, warning, hint, skip and chapter screens, PlayerPrefs and
 * LevelManager. The level data noted above Enter fixes the numbers asserted; for example, on level
 * 1 a lone cut 2 is a three-star pass. Each test steers the LORVOTECBase singleton through
 * videoReady, videoCompletes and RegisterGiftCode, and the captured console text shows which ads
 * and toasts ran.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class PlayTests
{
    private const string Pass = Play + "/PassLevelUI/passPanel";
    private const string Top = Play + "/TopUI";

    // Levels 1: 最优 3, 2 stars; 2: 最优 4, 3 pieces; 3: 最大 2, 1 star (src/Resources/Levels.txt).
    private static string Enter(int level, params object[] prefs)
    {
        // Start wipes PlayerPrefs and reloads the scene, so every Enter, even a second one in the
        // same test, begins from only the prefs given.
        Start(prefs);
        return Run("wait 3", $"tap {LevelBtn(level)}", "wait 1");
    }

    /// <summary>
    /// Looked up on each use instead of being cached.
    /// </summary>
    private static LevelManager Levels => Get<LevelManager>("Scripts");

    [Fact]
    public void LevelCountersShowTypeSlicesTargetAndNumber()
    {
        Enter(1);
        // Counters start at zero against level 1's 3 slices and 2 targets, and a 最优 level shows
        // the star icon.
        Assert.Equal(("最优", "0/3", "0/2", "00<color=black>1</color>"), (Text(Top + "/BestText"), Text(Top + "/SliceText"), Text(Top + "/TargetText"), Text(Play + "/BottomUI/NumLevelText/LevelText")));
        Assert.True(Shown(Top + "/StarIcon") && !Shown(Top + "/SliceIcon"));
        // Level 2 needs BEST_LEVEL 2 to be unlocked. Its piece goal swaps in the yellow slice
        // icon.
        Enter(2, "BEST_LEVEL", 2);
        Assert.True(Shown(Top + "/SliceIcon") && !Shown(Top + "/StarIcon"));
        Assert.Equal(new Color32(0xFF, 0xD4, 0x00, 255), Get<Image>(Top + "/SliceIcon").color);
    }

    [Fact]
    public void CutsUpdateTheCountersAndOverTheOptimumTurnRed()
    {
        Enter(1);
        // Three cuts use all 3 slices, and only cut 1 counts a target. At exactly the optimum the
        // label stays grey, and a fourth cut turns it red.
        Run("cut 1", "cut 0", "cut 0");
        Assert.Equal(("3/3", "1/2"), (Text(Top + "/SliceText"), Text(Top + "/TargetText")));
        Assert.Equal(new Color32(171, 171, 171, 255), Get<Text>(Top + "/BestText").color);
        Run("cut 0");
        Assert.Equal(Color.red, Get<Text>(Top + "/BestText").color);
    }

    [Fact]
    public void MaxLevelWarnsWhenOutOfSlicesAndIgnoresCuts()
    {
        // Level 3 is a 最大 level with 2 slices. Two cuts that hit no target use both, and after a
        // second the warning panel has slid in showing 2/2.
        Enter(3, "BEST_LEVEL", 3);
        Assert.Equal("最大", Text(Top + "/BestText"));
        Run("cut 0", "cut 0", "wait 1");
        Assert.Equal(("2/2", 52f), (Text(Play + "/WarningUI/WaringPanel/SliceText"), Host.Find(Play + "/WarningUI/WaringPanel").transform.localPosition.y));
        // A cut during the warning is not counted. After Close, isWarning stays true until the
        // one-second slide ends, and a later cut still changes no counter.
        Run("cut 1", $"tap {Play}/WarningUI/WaringPanel/CloseBtn");
        Assert.True(Levels.isWarning);
        Run("wait 1", "cut 1");
        Assert.False(Shown(Play + "/WarningUI") || Levels.isWarning);
        Assert.Equal(("2/2", "0/1"), (Text(Top + "/SliceText"), Text(Top + "/TargetText")));
    }

    [Fact]
    public void ThreeStarPassShowsStarsInTurnPraiseAndFreeHint()
    {
        Enter(1);
        // The star sounds must appear in the captured text in order, and the third star ends at
        // full scale after the two-second wait.
        string stars = Run("cut 2", "wait 2");
        Assert.True(stars.IndexOf("star_1") < stars.IndexOf("star_2") && stars.IndexOf("star_2") < stars.IndexOf("star_3"));
        Assert.True(Shown(Pass + "/Star1") && Shown(Pass + "/Star2") && Shown(Pass + "/Star3"));
        Assert.Equal(Vector3.one, Host.Find(Pass + "/Star3").transform.localScale);
        Text tip = Get<Text>(Pass + "/Tip");
        Assert.Contains(tip.text, Get<PlayPanel>(Play).fullStarPassWords);
        // The font shrinks by 10 for each character past 6: an 8-character tip gets 100 - 2 * 10 =
        // 80, while 6 or fewer characters keep 100.
        Assert.Equal(tip.text.Length > 6 ? 100 - (tip.text.Length - 6) * 10 : 100, tip.fontSize);
        // A three-star pass offers the hint button instead of Replay. Tapping it runs a rewarded
        // video and adds one hint.
        Assert.True(Shown(Pass + "/HintBtn") && !Shown(Pass + "/ReplayBtn"));
        Assert.Contains("ads: rewarded video", Run($"tap {Pass}/HintBtn"));
        Assert.Equal(1, PlayerPrefs.GetInt("HINTS"));
    }

    [Fact]
    public void StarRuleAndWhatThePassScreenOffers()
    {
        Enter(1);
        // Four slices in all, one over the optimum of 3, give two stars, show Replay instead of
        // the hint button and store 2 in STARS_1.
        Run("cut 0", "cut 0", "cut 0", "cut 2", "wait 2");
        Assert.True(Shown(Pass + "/Star2") && !Shown(Pass + "/Star3") && Shown(Pass + "/ReplayBtn") && !Shown(Pass + "/HintBtn"));
        Assert.Equal(2, PlayerPrefs.GetInt("STARS_1"));
        // Five slices give one star, yet STARS_1 keeps the earlier 2, so a worse result does not
        // lower it.
        Run($"tap {Pass}/ReplayBtn", "wait 1", "cut 0", "cut 0", "cut 0", "cut 0", "cut 2", "wait 2");
        Assert.True(Shown(Pass + "/Star1") && !Shown(Pass + "/Star2"));
        Assert.Equal(2, PlayerPrefs.GetInt("STARS_1"));

        Enter(1);
        // With no video ready, even a three-star pass hides the hint button.
        LORVOTECBase.Instance.videoReady = false;
        Run("cut 2", "wait 2");
        Assert.True(Shown(Pass + "/Star3") && !Shown(Pass + "/HintBtn"));
    }

    [Fact]
    public void NextLoadsTheNextLevelAndResetsTheRedLabel()
    {
        Enter(1);
        // Next from a pass that went over the optimum hides the pass screen and loads level 2 with
        // its 4 slices. The best label returns to grey.
        Run("cut 0", "cut 0", "cut 0", "cut 2", "wait 2", $"tap {Pass}/NextBtn", "wait 1");
        Assert.False(Shown(Play + "/PassLevelUI"));
        Assert.Equal(("00<color=black>2</color>", "0/4"), (Text(Play + "/BottomUI/NumLevelText/LevelText"), Text(Top + "/SliceText")));
        Assert.Equal(new Color32(171, 171, 171, 255), Get<Text>(Top + "/BestText").color);
    }

    [Fact]
    public void ChapterScreenAfterLevel28AndMenuAfterLevel56()
    {
        // Passing level 28 shows the chapter screen with the rocket playing. Medals read 5 of 84:
        // the preset 2 stars for level 1 plus the 3 earned now, out of 28 levels times 3.
        Enter(28, "BEST_LEVEL", 28, "STARS_1", 2);
        Run("cut 2", "wait 2", $"tap {Pass}/NextBtn");
        Assert.True(Shown(Play + "/FinishedUI") && Get<ParticleSystem>(Play + "/FinishedUI/Rocket").isPlaying);
        Assert.Equal("5/84 奖牌", Text(Play + "/FinishedUI/passPanel/medals"));
        Assert.Contains("新人学徒", Text(Play + "/FinishedUI/passPanel/finish"));
        Assert.Contains("崭露头角", Text(Play + "/FinishedUI/passPanel/welcome"));
        Run($"tap {Play}/FinishedUI/passPanel/NextBtn", "wait 1");
        Assert.Equal("0<color=black>29</color>", Text(Play + "/BottomUI/NumLevelText/LevelText"));

        // After level 56, the chapter screen's Next returns to the menu instead of creating Level
        // 57, and the summary counts all 56 as done.
        Enter(56, "BEST_LEVEL", 56);
        Run("cut 3", "wait 2", $"tap {Pass}/NextBtn", $"tap {Play}/FinishedUI/passPanel/NextBtn", "wait 1");
        Assert.Equal((0f, 1080f), (Host.Find(Menu).transform.localPosition.x, Host.Find(Play).transform.localPosition.x));
        Assert.Null(Host.Find("Level 57"));
        Assert.Equal("56/56", Text(Content + "/main/PlayPanel/levels"));
    }

    [Fact]
    public void ReplayRestartsTheLevelAndTopReplaysSwingHintAndSkip()
    {
        Enter(1);
        // Replay from the pass screen resets both counters to zero.
        Run("cut 0", "cut 0", "cut 0", "cut 0", "cut 2", "wait 2", $"tap {Pass}/ReplayBtn", "wait 1");
        Assert.False(Shown(Play + "/PassLevelUI"));
        Assert.Equal(("0/3", "0/2"), (Text(Top + "/SliceText"), Text(Top + "/TargetText")));

        // After 2.5 seconds, the first replay from the top bar shows an interstitial, the comment
        // panel and the normal hint swing.
        string replay = Run($"tap {Top}/ReplayBtn", "wait 2.5");
        Assert.Contains("ads: interstitial", replay);
        Assert.True(Shown(Play + "/CommentPanel"));
        Assert.Equal("Animation HintBtnAnim", Get<Animation>(Play + "/BottomUI/HINTBtn").ToString());
        // At three replays the hint swing turns fast, but skip stays still. Three more, six in
        // all, start the skip animation.
        Run($"tap {Play}/CommentPanel/Panel1/CloseBtn", $"tap {Top}/ReplayBtn", $"tap {Top}/ReplayBtn", "wait 2.5");
        Assert.Equal("Animation HintBtnFastAnim", Get<Animation>(Play + "/BottomUI/HINTBtn").ToString());
        Assert.False(Get<Animation>(Play + "/BottomUI/SKIPBtn").isPlaying);
        Run($"tap {Top}/ReplayBtn", $"tap {Top}/ReplayBtn", $"tap {Top}/ReplayBtn", "wait 4");
        Assert.True(Get<Animation>(Play + "/BottomUI/SKIPBtn").isPlaying);

        // After a pass, a top replay shows no interstitial and Back does not leave: the pass
        // screen stays up and the play panel stays at x 0.
        Run($"tap {Play}/CommentPanel/Panel1/CloseBtn", "cut 2", "wait 2");
        Assert.DoesNotContain("interstitial", Run($"tap {Top}/ReplayBtn", $"tap {Top}/BackBtn", "wait 1"));
        Assert.True(Shown(Play + "/PassLevelUI"));
        Assert.Equal(0f, Host.Find(Play).transform.localPosition.x);
    }

    [Fact]
    public void BackLeavesTheLevel()
    {
        Enter(1);
        // Back plays its sound and removes the level. A cut sent after leaving awards nothing, so
        // STARS_1 stays 0 and the state is menu.
        Assert.Contains("♪ button_back", Run($"tap {Top}/BackBtn", "wait 1", "cut 2"));
        Assert.Null(Host.Find("Level 1"));
        Assert.Equal(GameState.menu, GameFacade._instance.gameState);
        Assert.Equal(0, PlayerPrefs.GetInt("STARS_1"));
    }

    [Fact]
    public void HintsFreeOrByVideo()
    {
        // One stored hint is spent at once: the level's hint animation plays and the counter badge
        // hides at zero.
        Enter(1, "HINTS", 1);
        Assert.Equal("1", Text(Play + "/BottomUI/HINTBtn/Times/Num"));
        Run($"tap {Play}/BottomUI/HINTBtn");
        Assert.True(Get<Animation>("Level 1").isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("HINTS"));
        Assert.False(Shown(Play + "/BottomUI/HINTBtn/Times"));

        Enter(1);
        // With no hints, the tap opens the video panel instead, and the cut 2 sent while it is up
        // is not counted.
        Run($"tap {Play}/BottomUI/HINTBtn", "wait 1", "cut 2");
        Assert.Equal((45f, "0/2"), (Host.Find(Play + "/HintUI/hintPanel").transform.localPosition.y, Text(Top + "/TargetText")));
        Run($"tap {Play}/HintUI/hintPanel/CloseBtn", "wait 1");
        Assert.False(Shown(Play + "/HintUI") || Get<Animation>("Level 1").isPlaying);
        // Accepting the video hint closes the panel and plays the hint animation.
        Run($"tap {Play}/BottomUI/HINTBtn", $"tap {Play}/HintUI/hintPanel/hintBtn", "wait 1");
        Assert.True(Get<Animation>("Level 1").isPlaying);
        Assert.False(Shown(Play + "/HintUI"));
    }

    [Fact]
    public void HintOncePerAttemptAndTheCaps()
    {
        // Two taps in one attempt spend one hint, 10 to 9. Two hint taps on the pass screen return
        // only one, back to 10.
        Enter(1, "HINTS", 10, "SKIPS", 98);
        Run($"tap {Play}/BottomUI/HINTBtn", $"tap {Play}/BottomUI/HINTBtn");
        Assert.Equal(("9", 9), (Text(Play + "/BottomUI/HINTBtn/Times/Num"), PlayerPrefs.GetInt("HINTS")));
        Run("cut 2", "wait 2", $"tap {Pass}/HintBtn", $"tap {Pass}/HintBtn");
        Assert.Equal(("10", 10), (Text(Play + "/BottomUI/HINTBtn/Times/Num"), PlayerPrefs.GetInt("HINTS")));
        // Replay then Next starts a new attempt, so a hint can be spent again.
        Run($"tap {Pass}/ReplayBtn", $"tap {Pass}/NextBtn", "wait 1", $"tap {Play}/BottomUI/HINTBtn");
        Assert.Equal(9, PlayerPrefs.GetInt("HINTS"));

        // A gift of 5 skips on top of 98 stops at 99.
        LORVOTECBase.Instance.RegisterGiftCode("MANY", 0, 5);
        Run($"tap {Top}/BackBtn", "wait 1", $"tap {Content}/main/GiftBtn", $"type {Menu}/Panel/GiftPanel/GiftPanel/Panel1/InputField MANY", $"tap {Menu}/Panel/GiftPanel/GiftPanel/Panel1/SubmitBtn");
        Assert.Equal(("99", 99), (Text(Play + "/BottomUI/SKIPBtn/Times/Num"), PlayerPrefs.GetInt("SKIPS")));
    }

    [Fact]
    public void SkipsFreeOrByVideo()
    {
        // A stored skip passes level 1 at once: level 2 loads, BEST_LEVEL becomes 2 and the menu
        // unlocks level 2.
        Enter(1, "SKIPS", 1);
        Run($"tap {Play}/BottomUI/SKIPBtn", "wait 1");
        Assert.Equal(("00<color=black>2</color>", 2, 0), (Text(Play + "/BottomUI/NumLevelText/LevelText"), PlayerPrefs.GetInt("BEST_LEVEL"), PlayerPrefs.GetInt("SKIPS")));
        Assert.False(Shown(Play + "/BottomUI/SKIPBtn/Times"));
        Assert.True(Get<Button>(LevelBtn(2)).interactable);

        // With no skips left, the skip panel slides in. Its video button then skips to level 3,
        // and the summary counts 2 levels done.
        Run($"tap {Play}/BottomUI/SKIPBtn", "wait 1");
        Assert.Equal(45f, Host.Find(Play + "/SkipUI/skipPanel").transform.localPosition.y);
        Run($"tap {Play}/SkipUI/skipPanel/CloseBtn", "wait 1");
        Assert.False(Shown(Play + "/SkipUI"));
        Run($"tap {Play}/BottomUI/SKIPBtn", $"tap {Play}/SkipUI/skipPanel/skipBtn", "wait 1");
        Assert.Equal(("00<color=black>3</color>", 3), (Text(Play + "/BottomUI/NumLevelText/LevelText"), PlayerPrefs.GetInt("BEST_LEVEL")));
        Assert.Equal("2/56", Text(Content + "/main/PlayPanel/levels"));
    }

    [Fact]
    public void SkipOfAnOldLevelKeepsBestLevel()
    {
        // Skipping level 2 while BEST_LEVEL is already 5 moves on to level 3 but leaves
        // LevelManager.BEST_LEVEL at 5.
        Enter(2, "BEST_LEVEL", 5, "SKIPS", 1);
        Run($"tap {Play}/BottomUI/SKIPBtn", "wait 1");
        Assert.Equal(("00<color=black>3</color>", 5), (Text(Play + "/BottomUI/NumLevelText/LevelText"), LevelManager.BEST_LEVEL));
    }

    [Fact]
    public void ReviewPromptGoesToTheStoreOrCloses()
    {
        Enter(1);
        // The first top replay brings up the comment panel, and a cut while it is up counts no
        // target.
        Run($"tap {Top}/ReplayBtn", "wait 1", "cut 1");
        Assert.Equal("0/2", Text(Top + "/TargetText"));
        // The comment button opens the store page and closes the panel.
        Assert.Contains("store: review page", Run($"tap {Play}/CommentPanel/Panel1/CommentBtn"));
        Assert.False(Shown(Play + "/CommentPanel"));
        // Once the panel is closed, the next cut counts.
        Run($"tap {Top}/ReplayBtn", "wait 1", $"tap {Play}/CommentPanel/Panel1/CloseBtn", "cut 1");
        Assert.False(Shown(Play + "/CommentPanel"));
        Assert.Equal("1/2", Text(Top + "/TargetText"));
    }

    [Theory]
    [InlineData(CommentType.none)]
    [InlineData(CommentType.m4399)]
    public void NoReviewPromptForNoneAndM4399(CommentType commentType)
    {
        Enter(1);
        // Setting commentType after entering and before the replay is enough to keep the comment
        // panel hidden.
        GameFacade._instance.adsMng.commentType = commentType;
        Run($"tap {Top}/ReplayBtn", "wait 1");
        Assert.False(Shown(Play + "/CommentPanel"));
    }

    [Fact]
    public void FailedVideoShowsAToastAndGrantsNothing()
    {
        Enter(1);
        // With videoCompletes false, both video paths fail with a toast each. The hint animation
        // does not play and the level stays at 1.
        LORVOTECBase.Instance.videoCompletes = false;
        string hint = Run($"tap {Play}/BottomUI/HINTBtn", $"tap {Play}/HintUI/hintPanel/hintBtn", $"tap {Play}/BottomUI/SKIPBtn", $"tap {Play}/SkipUI/skipPanel/skipBtn", "wait 1");
        Assert.Contains("toast: 广告播放失败", hint);
        Assert.Contains("toast: 暂无视频", hint);
        Assert.False(Get<Animation>("Level 1").isPlaying);
        Assert.Equal(("00<color=black>1</color>", 1), (Text(Play + "/BottomUI/NumLevelText/LevelText"), LevelManager.BEST_LEVEL));
    }
}
