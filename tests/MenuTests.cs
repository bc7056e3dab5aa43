using UnityEngine;
using Xunit;
using static Game;

public class MenuTests
{
    [Fact]
    public void M1_StartPlaysTheIntroThenShowsTheMenu()
    {
        Start();
        string intro = Run("wait 1", $"drag {Menu}/Panel/panelMask -100");
        Assert.Contains("♪ Cut", intro);
        Assert.Contains("does not scroll now", intro);
        Assert.False(Shown(Content + "/main"));

        string menu = Run("wait 2");
        Assert.Contains("♪ Main Camera plays", menu);
        Assert.False(Shown(Content + "/hand"));
        Assert.Equal(-380, Host.Find(Content + "/CutitImg").transform.localPosition.y);
        Assert.True(Shown(Content + "/main") && Shown(Menu + "/Panel/GoTopBtn") && Shown(Menu + "/Panel/GoCurrentBtn") && Shown(Menu + "/Panel/GoBottomBtn"));
        Assert.True(Get<Animation>(LevelBtn(1)).isPlaying);
        Assert.True(Get<UnityEngine.UI.ScrollRect>(Menu + "/Panel/panelMask").vertical);
    }

    private const string Summary = Content + "/main/PlayPanel/";

    [Fact]
    public void M2_SummaryShowsStarsLevelsDoneAndNextLevel()
    {
        Start();
        Run("wait 3");
        Assert.Equal(("0", "0/56", "(关卡 1)"), (Text(Summary + "StarIcon/StarNum"), Text(Summary + "levels"), Text(Summary + "PlayBtn/level")));

        Start("BEST_LEVEL", 5, "STARS_1", 3, "STARS_2", 2);
        Run("wait 3");
        Assert.Equal(("5", "4/56", "(关卡 5)"), (Text(Summary + "StarIcon/StarNum"), Text(Summary + "levels"), Text(Summary + "PlayBtn/level")));
    }
}
