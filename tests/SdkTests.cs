/*
 * Exercises the SDK-facing pieces: keychain storage and its crypt round trip, Spine scale and
 * shear timelines on a one-bone skeleton, the pose resetter, both advertising backends, launch
 * analytics and the two boot scenes. Tests that touch engine state open a TestGame in a using
 * declaration, so it is disposed when the test ends. The ad tests choose each answer through the
 * GAME_ADS_ANSWER environment variable and deliver it by stepping the engine.
 */
using System.IO;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class SdkTests
{
    [Fact]
    public void KeychainKeepsOneEntryInTheDataFolder()
    {
        using var game = new TestGame();
        var first = KeychainSystem.LoadSave();
        // A fresh game starts with an empty id, and the last assert shows that deleting returns to
        // this same empty state.
        Assert.Equal(string.Empty, first.DeviceUniqueID);
        first.DeviceUniqueID = "device-42";
        KeychainSystem.SaveData(first);
        Assert.Equal("device-42", KeychainSystem.LoadSave().DeviceUniqueID);
        KeychainSystem.DeleteKeychainData();
        Assert.Equal(string.Empty, KeychainSystem.LoadSave().DeviceUniqueID);
    }

    [Fact]
    public void KeyChainCryptoRoundTripsATextWithASecret()
    {
        // Both calls must use the same secret; the first assert only checks that the text is not
        // stored as written.
        var crypted = KeyChainCrypto.Crypt("aloha surfer", "secret");
        Assert.NotEqual("aloha surfer", crypted);
        Assert.Equal("aloha surfer", KeyChainCrypto.Decrypt(crypted, "secret"));
    }

    /// <summary>
    /// The single bone has setup scale 2 on both axes and setup shearX 10; the timeline tests
    /// compute their expected values from these numbers.
    /// </summary>
    private static Skeleton OneBoneSkeleton()
    {
        var skeleton = new Skeleton();
        skeleton.bones.Add(new Bone(new BoneData { scaleX = 2, scaleY = 2, shearX = 10 }));
        return skeleton;
    }

    [Fact]
    public void ScaleTimelineAppliesItsFramesMixedByAlpha()
    {
        // Frames are (time, x, y) triples: time 1 gives (1, 1) and time 3 gives (2, 3). Each value
        // is multiplied by the setup scale 2, so time 1 yields 2, time 2 sits halfway at 1.5 and
        // yields 3, and any time past 3 yields 4.
        var timeline = new ScaleTimeline(2) { frames = new float[] { 1, 1, 1, 3, 2, 3 } };
        var skeleton = OneBoneSkeleton();
        var bone = skeleton.bones.Items[0];
        bone.scaleX = 5;
        // Time 0.5 is before the first frame, so the bone keeps the manual 5.
        timeline.Apply(skeleton, 0, 0.5f, null, 1);
        Assert.Equal(5, bone.scaleX);
        timeline.Apply(skeleton, 0, 1, null, 1);
        Assert.Equal(2, bone.scaleX);
        timeline.Apply(skeleton, 0, 2, null, 1);
        Assert.Equal(3, bone.scaleX);
        // Past the last frame the target is 4, and alpha 0.5 mixes it with the current 3: 3 + (4 -
        // 3) * 0.5 = 3.5.
        timeline.Apply(skeleton, 0, 9, null, 0.5f);
        Assert.Equal(3.5f, bone.scaleX);
    }

    [Fact]
    public void ShearTimelineAddsItsFramesToTheSetupShear()
    {
        // Frames (0, 0, 0) and (2, 20, 40) are added to the setup shear. At time 1 the halfway
        // values 10 and 20 give shearX 10 + 10 = 20 and shearY 0 + 20 = 20, and past time 2 shearX
        // is 10 + 20 = 30.
        var timeline = new ShearTimeline(2) { frames = new float[] { 0, 0, 0, 2, 20, 40 } };
        var skeleton = OneBoneSkeleton();
        var bone = skeleton.bones.Items[0];
        timeline.Apply(skeleton, 0, 1, null, 1);
        Assert.Equal(20, bone.shearX);
        Assert.Equal(20, bone.shearY);
        timeline.Apply(skeleton, 0, 5, null, 1);
        Assert.Equal(30, bone.shearX);
    }

    [Fact]
    public void SkeletonPoseResetterPutsTheBonesBackToTheSetupPose()
    {
        using var game = new TestGame();
        var go = new GameObject("Spine");
        go.AddComponent<SkeletonRenderer>().skeleton = OneBoneSkeleton();
        var bone = go.GetComponent<SkeletonRenderer>().skeleton.bones.Items[0];
        // Moved off the setup scale 2, so OnIdleStart has something to put back.
        bone.scaleX = 7;
        go.AddComponent<SkeletonPoseResetter>().OnIdleStart();
        Assert.Equal(2, bone.scaleX);
    }

    [Fact]
    public void AFailedUnityAdReachesItsHandlerOnTheNextFrame()
    {
        using var game = new TestGame();
        var handled = string.Empty;
        var ads = AdvertisingFactory.GetAdvertising("UNITY");
        ads.Init();
        ads.SetDelegate(() => handled = "finished", () => handled = "skipped", () => handled = "failed");
        // The answer exists only around Show and is cleared before the step, so the backend takes
        // it at Show time.
        System.Environment.SetEnvironmentVariable("GAME_ADS_ANSWER", "failed");
        ads.Show(AdvertsingType.REWARDED_VIDEO, AdvertsingZone.REWARD_ZONE, () => handled = "default", true);
        System.Environment.SetEnvironmentVariable("GAME_ADS_ANSWER", null);
        // With the last argument true the game stays paused, and no handler runs until the next
        // Step.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(string.Empty, handled);
        EngineHost.Step();
        Assert.Equal("failed", handled);
    }

    [Fact]
    public void ChartboostAnswersEachAdOnceThroughItsOwnHandler()
    {
        using var game = new TestGame();
        var handled = string.Empty;
        var ads = AdvertisingFactory.GetAdvertising("CHARTBOOST");
        ads.Init();
        // No delegate exists yet, so this call's own callback gets the result; the later calls
        // pass null and rely on the delegates.
        ads.Show(AdvertsingType.VIDEO_INTERSTITIAL, AdvertsingZone.INTERSTITIAL_ZONE, () => handled += "default ", false);
        ads.SetDelegate(() => handled += "finished ", () => handled += "skipped ", () => handled += "failed ");
        ads.Show(AdvertsingType.REWARDED_VIDEO, AdvertsingZone.REWARD_ZONE, null, true);
        EngineHost.Step();
        System.Environment.SetEnvironmentVariable("GAME_ADS_ANSWER", "skipped");
        ads.Show(AdvertsingType.REWARDED_VIDEO, AdvertsingZone.REWARD_ZONE, null, true);
        EngineHost.Step();
        System.Environment.SetEnvironmentVariable("GAME_ADS_ANSWER", "failed");
        ads.Show(AdvertsingType.VIDEO_INTERSTITIAL, AdvertsingZone.INTERSTITIAL_ZONE, null, true);
        // The variable is cleared before the step, yet the failed answer still arrives because it
        // was taken at Show.
        System.Environment.SetEnvironmentVariable("GAME_ADS_ANSWER", null);
        EngineHost.Step();
        ads.UnLoad();
        // Four shows give exactly one entry each, in order, so a repeated or dropped callback
        // changes this string.
        Assert.Equal("default finished skipped failed ", handled);
    }

    [Fact]
    public void LaunchLogsAnalyticsAndSavesThePushToken()
    {
        using var game = new TestGame().Launch();
        AnalyticManager.Instance.Track("RATE_YES");
        var log = File.ReadAllText(Path.Combine(game.DataDir, "analytics.log"));
        Assert.Contains("StartSession", log);
        Assert.Contains("setAppsFlyerKey", log);
        Assert.Contains("unity CustomEvent name=RATE_YES", log);
        Assert.Contains("appsflyer trackRichEvent eventName=RATE_YES", log);
        // The saved push token must equal the token file's content without surrounding whitespace.
        Assert.Equal(File.ReadAllText(Path.Combine(game.DataDir, "push_token.txt")).Trim(), game.Save.DevicePushToken);
    }

    [Theory]
    [InlineData("trailer", 8f)]
    [InlineData("loading", 1f)]
    public void BootVariantsStartTheGame(string bootScene, float seconds)
    {
        using var game = new TestGame();
        GameHost.Boot(bootScene);
        EngineHost.Run(seconds);
        Assert.NotNull(GameObject.Find("GameUI"));
    }
}
