/*
 * Plays scene 0, the splash and main menu, through the Game helper and checks panels, ads,
 * PlayerPrefs and static flags. Splash clears loading.isSecondLoad and MainMenuController.DirectLS
 * before loading, so each test starts as a first launch with the full splash. Menu tests wait 12
 * seconds so the splash is over before they press buttons. The last test sets isSecondLoad itself
 * to reach the short splash from a level.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Both statics outlive scene loads, so without this reset an earlier test would decide which
    /// splash runs.
    /// </summary>
    static string Splash(params string[] commands)
    {
        loading.isSecondLoad = false;
        MainMenuController.DirectLS = false;
        return Game.Load(0, commands);
    }

    [Fact]
    public void FirstLaunchShowsDisclaimerThenMainMenuAndAds()
    {
        // The disclaimer is still up at 5.5 seconds and gone by 11.5, before the main menu shows.
        string early = Splash("wait 5.5");
        Assert.DoesNotContain("Disclaimer hidden", early);
        string output = Game.Play("wait 6");
        Game.Before(output, "Disclaimer hidden", "MMPanel shown");
        Game.Before(output, "ad: banner 7", "ad: interstitial 0");
        Assert.Contains("Loading hidden", output);
        // After the first splash the flag is set, so a later return to the menu gets the short
        // splash.
        Assert.True(loading.isSecondLoad);
    }

    [Fact]
    public void PlayGoesToLevelSelectionWithOnlyUnlockedLevelsEnabled()
    {
        // With 3 levels unlocked, levels up to 3 are interactable and level 4 is not.
        PlayerPrefs.SetInt("LevelsUnlocked", 3);
        string output = Splash("wait 12", "MainMenu.PlayButton", "wait 4");
        Game.Before(output, "LoadingPanel shown", "ad: interstitial 1");
        Game.Before(output, "MMPanel hidden", "LSPanel shown");
        Assert.Contains("Level 3 enabled", output);
        Assert.DoesNotContain("Level 4 enabled", output);
        Assert.False(GameObject.Find("Level 4").GetComponent<Button>().interactable);
    }

    [Fact]
    public void BackReturnsFromLevelSelectionToMainMenu()
    {
        Splash("wait 12", "MainMenu.PlayButton", "wait 4");
        string output = Game.Play("MainMenu.BackToMM", "wait 1.1");
        Game.Before(output, "LSPanel hidden", "MMPanel shown");
    }

    [Fact]
    public void LevelButtonLoadsItsLevelAndLockedOneDoesNothing()
    {
        PlayerPrefs.SetInt("LevelsUnlocked", 2);
        // Clicking locked level 3 is refused and loads nothing. Level 2 hides the banner, shows an
        // interstitial and then loads scene 2.
        string locked = Splash("wait 12", "MainMenu.PlayButton", "wait 4", "click Level 3", "wait 4");
        Assert.Contains("Level 3 can't be clicked", locked);
        Assert.DoesNotContain("Scene 3 loaded", locked);
        string output = Game.Play("click Level 2", "wait 3.1");
        Game.Before(output, "ad: banner hidden", "ad: interstitial 2");
        Game.Before(output, "ad: interstitial 2", "Scene 2 loaded");
    }

    [Fact]
    public void SettingsStoreQualityAndDisableTheChosenButton()
    {
        // Choosing low quality stores 0 under Graphics and disables its button, so a second click
        // is refused. High quality then stores 1 and enables low again.
        string output = Splash("wait 12", "MainMenu.Settings", "click LowQ");
        Assert.Contains("SettingsPanel shown", output);
        Assert.Contains("LowQ disabled", output);
        Assert.Equal(0, PlayerPrefs.GetInt("Graphics"));
        output = Game.Play("click LowQ", "click HighQ");
        Assert.Contains("LowQ can't be clicked", output);
        Assert.Contains("LowQ enabled", output);
        Assert.Contains("HighQ disabled", output);
        Assert.Equal(1, PlayerPrefs.GetInt("Graphics"));
    }

    [Fact]
    public void MoreRateAndPrivacyOpenPagesWithTheButtonSound()
    {
        string output = Splash("wait 12", "MainMenu.More", "MainMenu.Rate", "MainMenu.PrivacyPolicy", "MainMenu.NinjaWarLord");
        Assert.Contains("Open https://play.google.com/store/apps/dev?id=0000000000000000000", output);
        Assert.Contains("Open https://play.google.com/store/apps/details?id=com.example.game", output);
        Assert.Contains("Open http://games.example/privacy.html", output);
        // Each of the four calls plays the button sound once.
        Assert.Equal(4, Game.Count(output, "MainMenu plays Button_Sound"));
    }

    [Fact]
    public void ExitQuits()
    {
        Assert.Contains("Application quit", Splash("wait 12", "MainMenu.ExitFromMain"));
    }

    [Fact]
    public void MainMenuFromLevelShowsShortSplashAndAfterLastLevelTheWholeOne()
    {
        // With isSecondLoad set, returning from a level gives the short splash and the main menu
        // within about a second. After level 10 the whole splash runs again, so the menu only
        // appears after further waiting.
        loading.isSecondLoad = true;
        string output = Game.Level(3, "UIController.GoToMainMenu", "wait 1.1");
        Game.Before(output, "Scene 0 loaded", "Text hidden");
        Game.Before(output, "Disclaimer hidden", "MMPanel shown");

        output = Game.Level(10, "UIController.LoadNextLevel", "wait 3.1", "wait 2");
        Assert.Contains("Scene 0 loaded", output);
        Assert.DoesNotContain("MMPanel shown", output);
        Assert.Contains("MMPanel shown", Game.Play("wait 10"));
    }
}
