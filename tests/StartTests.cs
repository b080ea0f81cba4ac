/*
 * Checks startup: booting from the first splash reaches the title screen with a saved user id, the
 * migration flag set and no errors; a tap shortens the splash waits; and a tap on the title screen
 * opens a scene chosen by tutorial progress.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootReachesTheTitleScreenAndKeepsTheUserId()
    {
        Harness.Fresh();
        Harness.Load(k.Scenes.BRAVELOR_SPLASH, 14f);
        Assert.Equal(k.Scenes.TITLE_SCREEN, SceneManager.GetActiveScene().name);
        string userId = ObscuredPrefs.GetString("userId");
        Assert.False(string.IsNullOrEmpty(userId));
        Assert.True(ObscuredPrefs.GetBool("MIGRATION_3", false));
        Assert.Empty(Harness.Errors());

        // The next run reads the same saved data.
        Harness.Fresh(Harness.DataDir);
        // Reusing the same data directory means the user id must be read back from storage rather
        // than created anew.
        Harness.Load(k.Scenes.BRAVELOR_SPLASH, 1f);
        Assert.Equal(userId, ObscuredPrefs.GetString("userId"));
    }

    [Fact]
    public void ATapOnTheSplashesSkipsTheirWaits()
    {
        Harness.Fresh();
        Harness.Load(k.Scenes.BRAVELOR_SPLASH, 2.2f);
        Harness.Tap();
        // Without the tap the splash waits until about 4.8 s.
        UnityEngine.Engine.Run(1.5f);
        Assert.Equal(k.Scenes.SPLASH_SCREEN, SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(UserData.MetaTutorialStep.Start, k.Scenes.GAME)]
    [InlineData(UserData.MetaTutorialStep.EnterName, k.Scenes.PLAYER_SHIP)]
    public void TheTitleScreenSendsATapByTutorialProgress(UserData.MetaTutorialStep step, string scene)
    {
        Harness.Fresh();
        // This is set before the title screen loads, so its tap handling sees this step.
        UserData.MetaTutorialStepProgress = step;
        Harness.Load(k.Scenes.TITLE_SCREEN, 2f);
        Harness.Tap();
        UnityEngine.Engine.Run(1.5f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }
}
