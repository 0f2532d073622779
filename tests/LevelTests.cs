/*
 * Plays level scenes through the Game helper and checks what the game printed and the state left
 * behind: HUD text, panels, ads, PlayerPrefs and component fields. Game.Level loads a scene, waits
 * 0.1 seconds and clicks Start to close the tutorial so time runs, while Game.Load leaves the
 * level frozen behind it. Each test sends host commands such as enter, exit, wait and GameManager
 * or UIController calls in order. It then checks ordering with Game.Before and repeats with
 * Game.Count. Tests that depend on LevelsUnlocked set it in PlayerPrefs first, because it outlives
 * scene loads.
 */
using Invector.CharacterController;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Read after each batch of commands, so it reflects the scene loaded last.
    /// </summary>
    static GameManager GM => GameManager.GM;

    [Fact]
    public void LevelStartsFrozenBehindTutorialWithCashTimerAndDriveControls()
    {
        // Load leaves out the Start click, so the level stays behind its tutorial.
        string output = Game.Load(3, "wait 0.1");
        Game.Before(output, "FadePanel hidden", "Tutorial_Intro_Panel shown");
        Assert.Contains("Cash: 500$", output);
        Assert.Contains("Timer shown", output);
        Assert.Contains("buttonUI_Car shown", output);
        Assert.Contains("PlayerCamera camera on", output);
        // A further second of waiting changes nothing: time scale stays 0 and the clock still
        // reads its full 60 seconds.
        Game.Play("wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(60, GM.Level_clockTime);
    }

    [Fact]
    public void CutScenesPlayInTurnThenTutorial()
    {
        // Scene 1 opens with cut scenes, and 19 seconds is enough for both clips and the tutorial
        // that follows.
        string output = Game.Load(1, "wait 19");
        Game.Before(output, "CutScene 0 shown", "Caption 0 shown");
        Game.Before(output, "CutScene 0 plays", "CutScene 0 hidden");
        Game.Before(output, "CutScene 0 hidden", "CutScene 1 shown");
        Game.Before(output, "Caption 1 shown", "CutScene 1 plays");
        Game.Before(output, "CutScene 1 hidden", "Tutorial_Intro_Panel shown");
        Assert.Contains("CutScenes_Samaan hidden", output);
        Assert.Contains("RenderSettings fog off", output);
    }

    [Fact]
    public void TimerCountsDownStopsAndFailsTheLevelOnce()
    {
        // After 2.5 of 60 seconds the clock is at 57.5, shown as 00:57.
        string output = Game.Level(3, "wait 2.5");
        Assert.Contains("Timer: 00:57", output);
        Game.Play("GameManager.StopTimer", "wait 2");
        // Stopped at about 57.5, the clock stays there through 2 more seconds, within the 57.4 to
        // 57.6 tolerance.
        Assert.InRange(GM.Level_clockTime, 57.4f, 57.6f);
        // Once restarted, 57 seconds bring it near 0.5 and the next 8 run past zero. A count of
        // exactly 1 checks that running out fails the level only once, and the panel never closes.
        output = Game.Play("GameManager.StartTimer", "wait 57", "wait 8");
        Assert.Contains("Timer: 00:00", output);
        Assert.Equal(1, Game.Count(output, "LevelFailedPanel shown"));
        Assert.DoesNotContain("LevelFailedPanel hidden", output);
    }

    [Fact]
    public void CashAndLockPicksAreAddedAndRemoved()
    {
        // Starting from 500 cash, +50 gives 550 and -20 gives 530; lock picks go from 0 to 5 to 3.
        string output = Game.Level(3, "GameManager.AddCash 50", "GameManager.RemoveCash 20",
            "GameManager.AddLockPick 5", "GameManager.RemoveLockPick 2");
        // The cash sound plays before the HUD shows the new total.
        Game.Before(output, "audioManager 0 plays", "Cash: 550$");
        Assert.Contains("Cash: 530$", output);
        Assert.Contains("LockPicks: 5", output);
        Assert.Contains("LockPicks: 3", output);
        // The cash total is also saved to PlayerPrefs as a float under CashEarned.
        Assert.Equal(530, PlayerPrefs.GetFloat("CashEarned"));
    }

    [Fact]
    public void EachKillIsCountedAndTheThirdCompletesTheLevel()
    {
        // Two kills out of three, with 1.1 seconds for the delayed check, must not complete the
        // level.
        string output = Game.Level(3, "GameManager.EnemyKilled", "GameManager.EnemyKilled", "wait 1.1");
        Assert.Contains("People: 2 / 3", output);
        Assert.DoesNotContain("LevelCompletePanel", output);
        // The third kill completes it, and a fourth kill afterwards must not close the panel.
        output = Game.Play("GameManager.EnemyKilled", "wait 1.1", "GameManager.EnemyKilled", "wait 1.1");
        Game.Before(output, "People: 3 / 3", "LevelCompletePanel shown");
        Assert.DoesNotContain("LevelCompletePanel hidden", output);
    }

    [Fact]
    public void ShopItemShowsItsPriceAndIsBoughtAndUsableAgain()
    {
        // Entering the health item's trigger shows its buy button with a price of 50.
        string output = Game.Level(3, "enter health");
        Assert.Contains("buyButton shown", output);
        Assert.Contains("buyText: 50$", output);
        // Buying costs 50 (500 to 450) and the HUD shows health 75.
        output = Game.Play("GameManager.UseItem");
        Assert.Contains("hud health 75", output);
        Assert.Contains("Cash: 450$", output);
        Assert.Contains("buyButton hidden", output);
        // The item's collider is off right after the purchase and back on after about a second, so
        // the item can be bought again.
        var collider = GameObject.Find("health").GetComponent<Collider>();
        Assert.False(collider.enabled);
        Game.Play("wait 1.1");
        Assert.True(collider.enabled);
        // Leaving the trigger clears the current item.
        Game.Play("exit health");
        Assert.Null(GM.currentItem);
    }

    [Fact]
    public void LevelCompleteShowsPanelsUnlocksNextAndFreezesPlayer()
    {
        // With 3 levels unlocked, completing level 3 raises the count to 4.
        PlayerPrefs.SetInt("LevelsUnlocked", 3);
        string output = Game.Level(3, "GameManager.LevelComplete_Direct 0", "wait 0.1");
        Assert.Contains("LevelCompletePanel shown", output);
        Assert.Contains("RateUsPanel shown", output);
        Assert.Contains("ad: interstitial 4", output);
        Assert.Equal(4, PlayerPrefs.GetInt("LevelsUnlocked"));
        // The player's motor time scale is 0, so the character stays still behind the panels.
        Assert.Equal(0, GM.player.GetComponent<vThirdPersonMotor>().timeScale);
    }

    [Fact]
    public void LevelFailedShowsPanelAndAd()
    {
        string output = Game.Level(3, "GameManager.LevelFailed_Direct 0", "wait 0.1");
        Assert.Contains("LevelFailedPanel shown", output);
        Assert.Contains("LevelFailed Ad", output);
    }

    [Fact]
    public void PauseAndResume()
    {
        // Pausing sets time scale 0, hides the controls and shows an interstitial; resuming
        // restores 1 and shows the controls.
        string output = Game.Level(3, "UIController.PauseGame", "wait 0.1");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("PausePanel shown", output);
        Assert.Contains("controls hidden", output);
        Assert.Contains("ad: interstitial 3", output);
        output = Game.Play("UIController.ResumeGame");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("PausePanel hidden", output);
        Assert.Contains("controls shown", output);
    }

    [Fact]
    public void NextLevelReturnsToLevelSelectionWithNewLevelEnabled()
    {
        PlayerPrefs.SetInt("LevelsUnlocked", 3);
        // Level selection opens straight from scene 0, with level 4 enabled, and DirectLS reads
        // false afterwards.
        string output = Game.Level(3, "GameManager.LevelComplete_Direct 0", "wait 0.1", "UIController.LoadNextLevel", "wait 5.1");
        Game.Before(output, "loadingPanel shown", "Scene 0 loaded");
        Assert.Contains("LSPanel shown", output);
        Assert.Contains("Level 4 enabled", output);
        Assert.False(MainMenuController.DirectLS);
    }

    [Fact]
    public void RestartReloadsTheLevelAndMainMenuLoadsSceneZero()
    {
        // Restart reloads the same scene, 3, and going to the main menu loads scene 0.
        Assert.Contains("Scene 3 loaded", Game.Level(3, "UIController.Restart", "wait 0.1"));
        Assert.Contains("Scene 0 loaded", Game.Play("UIController.GoToMainMenu", "wait 0.1"));
    }

    [Fact]
    public void DriveControlsSwitchOnEachPress()
    {
        // One press and then a reload must bring back button controls with isSteering false, so
        // the choice does not carry over a scene load.
        Game.Load(3, "wait 0.1", "UIController.ChangeDriveInput");
        string output = Game.Load(3, "wait 0.1");
        Assert.False(UIController.isSteering);
        Assert.Contains("buttonUI_Car shown", output);
        // One press switches to the steering wheel UI and hides the buttons.
        output = Game.Play("UIController.ChangeDriveInput");
        Assert.True(UIController.isSteering);
        Assert.Contains("steerUI_Car shown", output);
        Assert.Contains("buttonUI_Car hidden", output);
    }

    [Fact]
    public void InventoryOpensAndClosesWithTimeScaleAndDetailsClose()
    {
        // Opening the inventory stops time; closing it restores time scale 1, and
        // CloseAllDetailPanels hides both detail sections.
        string output = Game.Level(3, "UIController.OpenCloseInventory");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("InventoryPanel shown", output);
        output = Game.Play("UIController.OpenCloseInventory", "UIController.CloseAllDetailPanels");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("InventoryPanel hidden", output);
        Assert.Contains("Detail_Section 0 hidden", output);
        Assert.Contains("Detail_Section 1 hidden", output);
    }

    [Fact]
    public void NearestObjectIsFacedAndTheTableBarCompletesTheWork()
    {
        // With both Piano and Table entered, Table becomes the current object and the player turns
        // to face it along +x.
        string output = Game.Level(3, "enter Piano", "enter Table");
        Assert.Contains("InteractionButton shown", output);
        Assert.Equal("Table", GM.CurrentInteractableObject.name);
        Assert.Equal(1, GM.player.transform.forward.x);
        // Holding the interaction for 5.1 seconds fills the bar, plays Table, hides the bar and
        // pays 100 (500 to 600).
        output = Game.Play("GameManager.InteractWithObject_LB true", "wait 5.1");
        Game.Before(output, "LB_LoadingBarBG shown", "Table plays");
        Game.Before(output, "LB_LoadingBarBG hidden", "Cash: 600$");
        // Leaving both triggers clears the current object and hides the button.
        output = Game.Play("exit Table", "exit Piano");
        Assert.Contains("InteractionButton hidden", output);
        Assert.Null(GM.CurrentInteractableObject);
    }

    [Fact]
    public void PianoAndGuitarGoToTheirPlayViewAndBack()
    {
        // The piano hides the player before it shows its play view.
        string output = Game.Level(3, "enter Piano", "GameManager.InteractWithObject", "wait 1.1");
        Game.Before(output, "Player hidden", "PianoPlay shown");
        // Returning from the piano reverses this, while the guitar hides its own object rather
        // than the player.
        output = Game.Play("GameManager.returnFromPiano", "wait 1.1", "exit Piano", "enter Guitar", "GameManager.InteractWithObject", "wait 1.1");
        Game.Before(output, "PianoPlay hidden", "Player shown");
        Game.Before(output, "Guitar hidden", "GuitarPlay shown");
        output = Game.Play("GameManager.returnFromGuitar", "wait 1.1");
        Assert.Contains("GuitarPlay hidden", output);
        Assert.Contains("Guitar shown", output);
    }

    [Fact]
    public void ZoomStepsToItsLimitsAndDisablesEachButtonAtItsEnd()
    {
        // Holding zoom-in for 0.2 seconds brings the camera distance to 3.5.
        string output = Game.Level(3, "GameManager.zoomIn_btn true", "wait 0.2");
        var distance = GM.player_Cam.GetComponent<Invector.v3rdPersonCamera>().lerpState;
        Assert.Equal(3.5f, distance.defaultDistance);
        // Held longer, it stops at the lower limit 3 and the zoom-in button is disabled.
        output = Game.Play("wait 1.5");
        Assert.Equal(3, distance.defaultDistance);
        Assert.Contains("ZoomIn disabled", output);
        // Zooming out enables zoom-in again, stops at the upper limit 6 and disables zoom-out.
        output = Game.Play("GameManager.zoomIn_btn false", "GameManager.zoomOut_btn true", "wait 4");
        Assert.Contains("ZoomIn enabled", output);
        Assert.Equal(6, distance.defaultDistance);
        Assert.Contains("ZoomOut disabled", output);
        // Two short zoom-in presses with a release between them end at 4.5, starting from 6, so
        // the distance carries on from where the first press left it.
        Game.Play("GameManager.zoomOut_btn false", "GameManager.zoomIn_btn true", "wait 0.1", "GameManager.zoomIn_btn false",
            "wait 0.1", "GameManager.zoomIn_btn true", "wait 0.6");
        Assert.Equal(4.5f, distance.defaultDistance);
    }

    [Fact]
    public void BrakeRaisesDragUntilReleased()
    {
        // Braking raises the drag on the car's parent rigidbody to 5, and decreaseDrag brings it
        // back to 0 within a second.
        Game.Level(3, "GameManager.stopCar", "wait 1.1");
        var body = GM.currentCar.transform.parent.GetComponent<Rigidbody>();
        Assert.Equal(5, body.drag);
        Game.Play("GameManager.decreaseDrag", "wait 1");
        Assert.Equal(0, body.drag);
    }

    [Fact]
    public void PlayerWalksRunsLocksPicksAndUsesTheActionButton()
    {
        // WalkRun toggles, so the first press runs and the second walks. In the lockpick trigger
        // the action button adds 5 lock picks.
        string output = Game.Level(3, "GameManager.WalkRun", "GameManager.WalkRun", "GameManager.LockUnlockPlayerMovement true",
            "GameManager.PlayerPickAnim true", "enter lockpick", "GameManager.DynamicActionButton");
        Game.Before(output, "Player runs", "Player walks");
        Assert.True(GM.player.GetComponent<vThirdPersonMotor>().LockMovement);
        Assert.Contains("Player Pick True", output);
        Assert.Contains("LockPicks: 5", output);
        // In the piano trigger the same action button opens the piano view instead.
        output = Game.Play("exit lockpick", "enter Piano", "GameManager.DynamicActionButton", "wait 1.1");
        Assert.Contains("PianoPlay shown", output);
    }

    [Fact]
    public void BreakAreaCountsPointsAndCompletesTheLevel()
    {
        // Each conversation update plays a sound and adds a point. Completing the conversation
        // hides the area before the level complete panel shows.
        string output = Game.Level(3, "enter BreakArea", "GameManager.ConversationUpdate", "GameManager.ConversationUpdate");
        Game.Before(output, "audioManager 1 plays", "pointText: 1");
        Assert.Contains("pointText: 2", output);
        output = Game.Play("GameManager.ConversationComplete", "wait 1.1");
        Game.Before(output, "BreakArea hidden", "LevelCompletePanel shown");
    }

    [Fact]
    public void ThunderFlashesEveryFiveSecondsInLevelTwo()
    {
        // Scene 2 makes no ambient light change in its first 4.9 seconds.
        string output = Game.Load(2, "wait 4.9");
        Assert.DoesNotContain("ambient light", output);
        // Over the next 5.9 seconds the test counts four bright and four dim settings, so each
        // bright flash is matched by a return to dim.
        output = Game.Play("wait 5.9");
        Assert.Equal(4, Game.Count(output, "RenderSettings ambient light RGB(1.0, 1.0, 1.0)"));
        Assert.Equal(4, Game.Count(output, "RenderSettings ambient light RGB(0.5, 0.5, 0.5)"));
    }
}
