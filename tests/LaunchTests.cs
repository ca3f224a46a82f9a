/*
 * Checks the save across launches: a first launch writes a level-1 save with one open status per
 * mission of group 1 and one launch counted, a relaunch of the same TestGame loads it and counts
 * two, and legacy PlayerPrefs set before the first launch are moved into the save and deleted.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstLaunchWritesNewSaveAndSecondLaunchLoadsIt()
    {
        using var game = new TestGame().Launch();
        Assert.Equal(1, game.Save.PlayerLevel);
        Assert.Equal(GameManager.Instance.MissionGroups[1]._missions.Count, game.Save.CurrentMissionsStatuses.Count);
        Assert.DoesNotContain(true, game.Save.CurrentMissionsStatuses);
        Assert.Equal(1, game.Save.AppLaunches);

        game.Launch();
        Assert.Equal(2, game.Save.AppLaunches);
        Assert.False(game.Save.RateLaunchesPassed);
        Assert.Contains("AppLaunches=2", game.Do("show"));
    }

    [Fact]
    public void FirstLaunchCarriesLegacyPlayerPrefsIntoTheSaveAndDeletesThem()
    {
        using var game = new TestGame();
        PlayerPrefs.SetInt("CURRENCY_AMOUNT", 250);
        PlayerPrefs.SetInt("HAS_QUADS", 1);
        game.Launch();
        Assert.Equal(250, game.Save.CurrencyAmount);
        Assert.True(game.Save.HasQuads);
        Assert.False(PlayerPrefs.HasKey("CURRENCY_AMOUNT"));
    }
}
