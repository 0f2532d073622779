/*
 * Checks GameManager's rules for cash, lock picks, shop items, unlocking levels and the
 * hold-to-fill loading bar, with numbers traced from a starting cash of 500. Each test enters a
 * level through Game.Level, sends commands, then reads fields on GameManager, the player's
 * components or UIController directly.
 */
using Invector.CharacterController;
using UnityEngine;
using Xunit;

public class RuleTests
{
    static GameManager GM => GameManager.GM;

    [Fact]
    public void CashAndLockPickCapsAreCheckedBeforeEachChange()
    {
        // A change is allowed while the value before it is within the limit, so one large change
        // can overshoot: 500+490+50 is 1040, and the next 50 is refused.
        Game.Level(3, "GameManager.AddCash 490", "GameManager.AddCash 50", "GameManager.AddCash 50");
        Assert.Equal(1040, GM.cashEarned);
        // 1040-2000 is -960, and the next removal is refused. Lock picks follow the same rule:
        // 99+5 reaches 104, then 104-200 reaches -96.
        Game.Play("GameManager.RemoveCash 2000", "GameManager.RemoveCash 10");
        Assert.Equal(-960, GM.cashEarned);
        Game.Play("GameManager.AddLockPick 99", "GameManager.AddLockPick 5", "GameManager.AddLockPick 1");
        Assert.Equal(104, GM.lockpickCount);
        Game.Play("GameManager.RemoveLockPick 200", "GameManager.RemoveLockPick 1");
        Assert.Equal(-96, GM.lockpickCount);
    }

    [Fact]
    public void HealthIsBoughtBelowFullHealthOnlyAndCountsPurchases()
    {
        Game.Level(3, "enter health");
        int counted = 0;
        // The listener is attached after entering the trigger, so it counts only the purchases
        // made by the commands below.
        GM.currentItem.NoOfBought.AddListener(() => counted++);
        Game.Play("GameManager.UseItem", "GameManager.UseItem");
        Assert.Equal(100, GM.player.GetComponent<vCharacter>().currentHealth);
        Assert.Equal(1, counted);
        Game.Play("GameManager.UseItem");
        // In the end, cash of 400 and HealthConsumed of 2 reflect two purchases of 50 each.
        Assert.Equal(400, GM.cashEarned);
        Assert.Equal(2, GM.HealthConsumed);
    }

    [Fact]
    public void WeaponsUnlockAtFullPriceAndRefillAtHalf()
    {
        // The knife unlocks for 100 (500 to 400).
        Game.Level(3, "enter melee knife", "GameManager.UseItem", "exit melee knife");
        var player = GM.player.GetComponent<PlayerScript>();
        Assert.True(player.MeleeWeaponMeshes[0].isAvailable);
        Assert.Equal(400, GM.cashEarned);
        Game.Play("enter throwable grenade", "GameManager.UseItem");
        Assert.Equal(10, player.ThrowWeaponPrefabs[1].roundLeft);
        player.ThrowWeaponPrefabs[1].roundLeft = 0;
        // The grenade costs 100 to unlock, plus a half-price refill of 50, which leaves 250.
        Game.Play("GameManager.UseItem", "exit throwable grenade");
        Assert.Equal(10, player.ThrowWeaponPrefabs[1].roundLeft);
        Assert.Equal(250, GM.cashEarned);
        // For the pistol, an unlock at price p plus a refill at p/2 takes 250 to -50, so p is 200.
        Game.Play("enter ranged pistol", "GameManager.UseItem", "GameManager.UseItem");
        Assert.True(player.RangedWeaponMeshes[1].isAvailable);
        Assert.Equal(-50, GM.cashEarned);
    }

    [Fact]
    public void ShopWeaponNamedWithoutItsKeywordIsNotSold()
    {
        Game.Level(3, "enter melee knife");
        // Once the name loses its keyword, nothing is sold and cash stays at 500.
        GM.currentItem.name = "knife";
        Game.Play("GameManager.UseItem");
        Assert.False(GM.player.GetComponent<PlayerScript>().MeleeWeaponMeshes[0].isAvailable);
        Assert.Equal(500, GM.cashEarned);
    }

    [Fact]
    public void LockPickItemAddsItsValueForItsCost()
    {
        // The lock pick item adds 5 picks for 20 (500 to 480).
        Game.Level(3, "enter lockpick", "GameManager.UseItem");
        Assert.Equal(5, GM.lockpickCount);
        Assert.Equal(480, GM.cashEarned);
    }

    [Theory]
    [InlineData(2, 4, 4)]
    [InlineData(10, 10, 10)]
    public void CompletingALevelRaisesUnlockedLevelsOnlyFromTheNewestBelowTen(int level, int unlocked, int expected)
    {
        // Completing level 2 with 4 unlocked leaves 4, and completing level 10 keeps 10.
        PlayerPrefs.SetInt("LevelsUnlocked", unlocked);
        Game.Level(level, "GameManager.LevelComplete_Direct 0", "wait 0.1");
        Assert.Equal(expected, PlayerPrefs.GetInt("LevelsUnlocked"));
    }

    [Fact]
    public void LoadingBarFillsWhileHeldAndDrainsTenTimesFasterWhenLetGo()
    {
        // Holding for 2 seconds fills 0.4, a rate of 0.2 a second. Letting go drains at 2 a
        // second, so 0.1 seconds leaves 0.2, and 0.2 more seconds empties the bar and hides it
        // without paying.
        Game.Level(3, "enter Table", "GameManager.InteractWithObject_LB true", "wait 2");
        var ui = UIController.UC;
        Assert.InRange(ui.LB_LoadingBarImage.fillAmount, 0.39f, 0.41f);
        string output = Game.Play("GameManager.InteractWithObject_LB false", "wait 0.1");
        Assert.InRange(ui.LB_tParam, 0.19f, 0.21f);
        Assert.DoesNotContain("LB_LoadingBarBG hidden", output);
        output = Game.Play("wait 0.2");
        Assert.True(ui.LB_tParam <= 0);
        Assert.Contains("LB_LoadingBarBG hidden", output);
        Assert.Equal(500, GM.cashEarned);
    }
}
