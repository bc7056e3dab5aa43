/*
 * Menu tests start the scene through Game.Start, send Host commands through Game.Run and then
 * check the menu's objects, PlayerPrefs and the captured console text. In that text, sounds show
 * as ♪ entries and ad and store calls as "ads:" and "store:" entries. Every test calls Start
 * first, so PlayerPrefs and the scene begin afresh. Gift codes are registered on the LORVOTECBase
 * singleton after Start and before the gift panel is used. Level buttons come from LevelBtn, which
 * splits levels into panels of 28, so level 30 maps to LevelBtnsPanel2/LevelBtn2.
 */
using UnityEngine;
using Xunit;
using static Game;

public class MenuTests
{
    [Fact]
    public void StartPlaysTheIntroThenShowsTheMenu()
    {
        Start();
        // One second in, the intro sound has played and a drag on the list is refused, so the main
        // panel is still hidden.
        string intro = Run("wait 1", $"drag {Menu}/Panel/panelMask -100");
        Assert.Contains("♪ Cut", intro);
        Assert.Contains("does not scroll now", intro);
        Assert.False(Shown(Content + "/main"));

        // Two more seconds finish the intro: menu music starts, the hand pointer is gone, the
        // scroll buttons show, the level 1 button animates as the current level, and the list
        // scrolls again.
        string menu = Run("wait 2");
        Assert.Contains("♪ Main Camera plays", menu);
        Assert.False(Shown(Content + "/hand"));
        Assert.Equal(-380, Host.Find(Content + "/CutitImg").transform.localPosition.y);
        Assert.True(Shown(Content + "/main") && Shown(Menu + "/Panel/GoTopBtn") && Shown(Menu + "/Panel/GoCurrentBtn") && Shown(Menu + "/Panel/GoBottomBtn"));
        Assert.True(Get<Animation>(LevelBtn(1)).isPlaying);
        Assert.True(Get<UnityEngine.UI.ScrollRect>(Menu + "/Panel/panelMask").vertical);
    }

    /// <summary>
    /// Prefix of the summary block that shows total stars, levels done out of 56 and the next
    /// level.
    /// </summary>
    private const string Summary = Content + "/main/PlayPanel/";

    [Fact]
    public void SummaryShowsStarsLevelsDoneAndNextLevel()
    {
        Start();
        Run("wait 3");
        Assert.Equal(("0", "0/56", "(关卡 1)"), (Text(Summary + "StarIcon/StarNum"), Text(Summary + "levels"), Text(Summary + "PlayBtn/level")));

        // Worked case: stars are summed over levels, 3 + 2 = 5, and BEST_LEVEL 5 gives 5 - 1 = 4
        // levels done with level 5 as the next one. On empty prefs the next level is 1.
        Start("BEST_LEVEL", 5, "STARS_1", 3, "STARS_2", 2);
        Run("wait 3");
        Assert.Equal(("5", "4/56", "(关卡 5)"), (Text(Summary + "StarIcon/StarNum"), Text(Summary + "levels"), Text(Summary + "PlayBtn/level")));
    }

    [Fact]
    public void ScrollButtonsAndDragMoveTheListAndTintTheBackground()
    {
        Start();
        // Each scroll is followed by wait 1 so that the list has stopped before its position and
        // the background colour are read.
        Run("wait 3", $"tap {Menu}/Panel/GoBottomBtn", "wait 1");
        Assert.Equal(3470, Host.Find(Content).transform.localPosition.y);
        Assert.Equal(Get<MainMenuPanel>(Menu).cameraColors[2], Camera.main.backgroundColor);
        Run($"tap {Menu}/Panel/GoTopBtn", "wait 1");
        Assert.Equal(960, Host.Find(Content).transform.localPosition.y);
        Assert.Equal(Get<MainMenuPanel>(Menu).cameraColors[1], Camera.main.backgroundColor);
        // A 3000-unit drag from the top lands in the same colour band as the bottom button.
        Run($"drag {Menu}/Panel/panelMask 3000", "wait 1");
        Assert.Equal(Get<MainMenuPanel>(Menu).cameraColors[2], Camera.main.backgroundColor);
        // The summary play button moves the list to its own position, which differs from both the
        // top and the bottom.
        Run($"tap {Content}/main/PlayPanel/PlayBtn", "wait 1");
        Assert.Equal(1840, Host.Find(Content).transform.localPosition.y);
    }

    [Fact]
    public void ListPositionFollowsBestLevelsChapterAndBandsCoverEveryPage()
    {
        // BEST_LEVEL 30 is in the second 28-level panel, and GoCurrent scrolls to the same
        // position that GoBottom reached in the test above.
        Start("BEST_LEVEL", 30);
        Run("wait 3", $"tap {Menu}/Panel/GoCurrentBtn", "wait 1");
        Assert.Equal(3470, Host.Find(Content).transform.localPosition.y);
        Color[] colors = Get<MainMenuPanel>(Menu).cameraColors;
        // Seven drags of 1630 each step through bands 3 to 9, and band % 9 wraps the last one to
        // colors[0], so the colours are expected to cycle with period nine.
        for (int band = 3; band <= 9; band++)
        {
            Run($"drag {Menu}/Panel/panelMask 1630", "wait 1");
            Assert.Equal(colors[band % 9], Camera.main.backgroundColor);
        }
    }

    [Fact]
    public void SettingsMuteAndUnmuteSoundAndMusic()
    {
        Start();
        string settings = Menu + "/Setting/Panel";
        // Opening settings plays the popup sound. After one second the panel has slid in and the
        // backdrop is half transparent.
        Assert.Contains("♪ popup_open", Run("wait 3", $"tap {Content}/main/SettingBtn", "wait 1"));
        Assert.Equal((-90.5f, 0.5f), (Host.Find(settings).transform.localPosition.x, Get<UnityEngine.UI.Image>(Menu + "/Setting").color.a));
        // One tap on each toggle mutes both AudioSources. The off state shows as a white sound
        // button and as the music button's Off child.
        Run($"tap {settings}/ItemSound/SoundBtn", $"tap {settings}/ItemMusic/MusicBtn");
        Assert.True(Get<AudioSource>("Scripts").mute && Get<AudioSource>("Main Camera").mute);
        Assert.Equal(Color.white, Get<UnityEngine.UI.Image>(settings + "/ItemSound/SoundBtn").color);
        Assert.True(Shown(settings + "/ItemMusic/MusicBtn/Off") && !Shown(settings + "/ItemMusic/MusicBtn/On"));
        // With sound muted, closing prints no ♪ entry. After the slide the panel is off screen and
        // the backdrop is fully transparent.
        Assert.DoesNotContain("♪", Run($"tap {settings}/CloseBtn", "wait 1"));
        Assert.Equal((-1056f, 0f), (Host.Find(settings).transform.localPosition.x, Get<UnityEngine.UI.Image>(Menu + "/Setting").color.a));

        // A second tap on each toggle restores both sources. The on state shows as a yellow tint
        // and the On child.
        Run($"tap {Content}/main/SettingBtn", $"tap {settings}/ItemSound/SoundBtn", $"tap {settings}/ItemMusic/MusicBtn");
        Assert.False(Get<AudioSource>("Scripts").mute || Get<AudioSource>("Main Camera").mute);
        Assert.Equal(new Color32(255, 210, 0, 255), Get<UnityEngine.UI.Image>(settings + "/ItemMusic/MusicBtn").color);
        Assert.True(Shown(settings + "/ItemSound/SoundBtn/On") && !Shown(settings + "/ItemSound/SoundBtn/Off"));
    }

    private const string Gift = Menu + "/Panel/GiftPanel/GiftPanel";

    [Fact]
    public void GiftCodeGrantsAndShowsRewardsAndTakeHidesIt()
    {
        Start();
        // The code grants 3 hints and 2 skips, and it must be registered before the submit.
        LORVOTECBase.Instance.RegisterGiftCode("CUT2", 3, 2);
        Run("wait 3", $"tap {Content}/main/GiftBtn");
        Assert.True(Shown(Gift + "/Panel1") && !Shown(Gift + "/Panel2"));
        Run($"type {Gift}/Panel1/InputField CUT2", $"tap {Gift}/Panel1/SubmitBtn");
        Assert.True(Shown(Gift + "/Panel2"));
        Assert.Equal(("3", "2"), (Text(Gift + "/Panel2/HintImg/NumImg/Num"), Text(Gift + "/Panel2/SkipImg/NumImg/Num")));
        // The grant is saved to PlayerPrefs and also shows on the play screen's counters, even
        // though that screen is not open.
        Assert.Equal((3, 2), (PlayerPrefs.GetInt("HINTS"), PlayerPrefs.GetInt("SKIPS")));
        Assert.Equal(("3", "2"), (Text(Play + "/BottomUI/HINTBtn/Times/Num"), Text(Play + "/BottomUI/SKIPBtn/Times/Num")));
        // Take hides the gift panel and clears the typed code, so the next open starts empty.
        Run($"tap {Gift}/Panel2/TakeBtn");
        Assert.False(Shown(Gift));
        Assert.Equal("", Get<UnityEngine.UI.InputField>(Gift + "/Panel1/InputField").text);
    }

    [Fact]
    public void GiftCodeRefusesEmptyUnknownAndUsedCodes()
    {
        Start();
        LORVOTECBase.Instance.RegisterGiftCode("ONCE", 1, 0);
        // Redeems ONCE fully, then reopens the panel with its input cleared.
        Run("wait 3", $"tap {Content}/main/GiftBtn", $"type {Gift}/Panel1/InputField ONCE", $"tap {Gift}/Panel1/SubmitBtn", $"tap {Gift}/Panel2/TakeBtn", $"tap {Content}/main/GiftBtn");
        // An empty submit prints no gift-code entry at all, unlike the refusals below.
        Assert.DoesNotContain("gift code", Run($"tap {Gift}/Panel1/SubmitBtn"));
        foreach (string code in new[] { "NOPE", "ONCE" })
        {
            // An unknown code and an already used one are both refused.
            Assert.Contains("refused", Run($"type {Gift}/Panel1/InputField {code}", $"tap {Gift}/Panel1/SubmitBtn"));
        }
        Assert.False(Shown(Gift + "/Panel2"));
        // HINTS stays at the 1 from the first redemption, so the refused second ONCE grants
        // nothing.
        Assert.Equal(1, PlayerPrefs.GetInt("HINTS"));
        Run($"tap {Gift}/Panel1/CloseBtn");
        Assert.False(Shown(Gift));
    }

    [Fact]
    public void UnlockedLevelButtonSlidesInTheLevel()
    {
        Start();
        // An unlocked level slides the menu out to the left and the play panel in, stops the menu
        // music and creates a "Level 1" object. The label pads the number to three digits, with
        // the significant part in black.
        Run("wait 3", $"tap {LevelBtn(1)}", "wait 1");
        Assert.Equal((-1080f, 0f), (Host.Find(Menu).transform.localPosition.x, Host.Find(Play).transform.localPosition.x));
        Assert.False(Get<AudioSource>("Main Camera").isPlaying);
        Assert.NotNull(Host.Find("Level 1"));
        Assert.Equal("00<color=black>1</color>", Text(Play + "/BottomUI/NumLevelText/LevelText"));
    }

    [Fact]
    public void LockedLevelsUnlockWhenPassedAndTheSummaryFollows()
    {
        Start();
        // On fresh prefs level 2 is locked, so the tap is refused and the menu stays in place.
        Assert.Contains("is locked", Run("wait 3", $"tap {LevelBtn(2)}", "wait 1"));
        Assert.Equal(0f, Host.Find(Menu).transform.localPosition.x);
        // cut 2 passes level 1 with 3 stars and unlocks level 2 but not level 3. Level 1 also
        // stops animating as the current level.
        Run($"tap {LevelBtn(1)}", "wait 1", "cut 2");
        Assert.True(Get<UnityEngine.UI.Button>(LevelBtn(2)).interactable);
        Assert.False(Get<UnityEngine.UI.Button>(LevelBtn(3)).interactable);
        Assert.False(Get<Animation>(LevelBtn(1)).isPlaying);
        Assert.Equal(("3", "1/56", "(关卡 2)"), (Text(Summary + "StarIcon/StarNum"), Text(Summary + "levels"), Text(Summary + "PlayBtn/level")));
    }

    [Fact]
    public void BackOnTheMenuResumesMusicPointerAndCrossPromotion()
    {
        // BEST_LEVEL 2 makes level 2 current, so after returning from level 1 it is level 2's
        // button that animates.
        Start("BEST_LEVEL", 2);
        string back = Run("wait 3", $"tap {LevelBtn(1)}", "wait 1", $"tap {Play}/TopUI/BackBtn", "wait 1");
        Assert.Contains("♪ Main Camera plays", back);
        Assert.Contains("ads: cross-promotion", back);
        Assert.Equal((0f, 1080f), (Host.Find(Menu).transform.localPosition.x, Host.Find(Play).transform.localPosition.x));
        Assert.True(Get<Animation>(LevelBtn(2)).isPlaying);
    }
}
