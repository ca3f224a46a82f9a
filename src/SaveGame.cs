/*
 * Serializable player save state: purchase flags, upgrade levels, lifetime statistics, settings,
 * tutorial progress and profile strings. One method works out the install date.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveGame
{
    public float CurrentGameManagerVersion;
    public bool HasQuads;
    public bool HasWax;
    public bool HasDoubleCoin;
    public bool ShouldShowNewCharacterNotification;
    public bool IsRateShown;
    public bool RateDaysPassed;
    public bool RateLaunchesPassed;
    public bool RateDistancePassed;

    public int CurrencyAmount;
    /// <summary>
    /// Level starts at 1; all other counters start at 0.
    /// </summary>
    public int PlayerLevel = 1;
    public int PipeUpgradeLevel;
    public int CutbackUpgradeLevel;
    public int InvincibleUpgradeLevel;
    public int BackflipUpgradeLevel;
    public int SupermanUpgradeLevel;
    public int MagneticUpgradeLevel;
    public int CurrentSurferIndex;
    public int LifetimeTravelledDistance;
    public int LongestRun;
    public int LifetimeCoins;
    public int LifeTimeGems;
    public int LifeTime360;
    public int LifeTimeBarrel;
    public int LifeTimeSuperman;
    public int LifeTimeBackflip;
    public int LifeTimeAerial;
    public int LifeTimeMagnetic;
    public int LifeTimeDeaths;
    public int LifeTimeHits;
    public int AppLaunches;


    /// <summary>
    /// Starts at DateTime.MinValue, which is earlier than any real date, until something assigns
    /// it.
    /// </summary>
    public DateTime GiftDate = DateTime.MinValue;
    /// <summary>
    /// Read from the local clock when the object is constructed, and used as the install-date
    /// fallback.
    /// </summary>
    public DateTime DateInitialized = DateTime.Now;
    /// <summary>
    /// Has no initializer, so the list is null until something assigns it.
    /// </summary>
    public List<bool> CurrentMissionsStatuses;

    public bool IsBgmOn = true;
    public bool IsSfxOn = true;
    public bool IsNotificationsOn = true;
    public bool IsGameservicesOn;
    public bool IsReplayOn = true;
    public bool IsControlInverted;
    public bool IsBasicTutorialFinished;
    public bool IsFinalTutorialFinished;
    public bool IsItemSequenceTutorialStarted;
    public bool IsItemSequenceGuidedTutorialFinished;
    public bool IsItemSequenceTutorialFinished;
    public bool IsDeathTutorialFinished;
    public bool IsDeathTutorialByObstacleFinished;

    public string UserFacebookID = string.Empty;
    public string UserName = string.Empty;
    public string UserEmail = string.Empty;
    public string UserGender = string.Empty;
    public string UserCity = string.Empty;
    public string UserCountry = string.Empty;
    public string UserBirthday = string.Empty;
    public string UserLocale = string.Empty;
    public string DeviceID = string.Empty;
    public string UUID = string.Empty;
    public string DevicePushToken = string.Empty;
    /// <summary>
    /// Unlike the other strings this one has no initializer, so it starts null; GetInstallDate
    /// handles both null and empty.
    /// </summary>
    public string InstallDate;
    public string BuildVersion = string.Empty;
    public string ServerURL = string.Empty;

    public DateTime? GetInstallDate()
    {
        // Falls back to DateInitialized when InstallDate is null or empty, and otherwise parses it
        // with the current culture. Text that cannot be parsed throws FormatException, and the
        // nullable result is never null.
        return string.IsNullOrEmpty(InstallDate) ? DateInitialized : DateTime.Parse(InstallDate);
    }
}
