/*
 * Tests the gameplay scene's GameManager by loading it through the Host harness, advancing
 * simulated frames and then checking Time.timeScale, the active canvas children, PlayerPrefs,
 * player stats and captured console output. Each test first calls LoadGame, which resets global
 * state and loads the scene. StartGame also runs one frame and starts the game. Scenes such as
 * Next and Restart replace the manager, so tests read Program.gm again after them.
 */
using System;
using System.IO;
using System.Linq;
using CoverShooter;
using DRAVOLIN.Managers;
using HeistGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The GameManager in the example's gameplay scene, wired as the scene does it.
/// </summary>
public class GameManagerTests
{
    /// <summary>
    /// The manager from the most recent load; it goes stale after any call that reloads the scene,
    /// as the NotSame checks below show.
    /// </summary>
    GameManager gm;
    /// <summary>
    /// Holds only console output written after the latest load; tests search it for ad and
    /// store-link text.
    /// </summary>
    StringWriter log;

    /// <summary>
    /// Host.Load resets LEVELNO to 0, so the level must be set after it and before LoadScene for
    /// the gameplay scene to read the requested value.
    /// </summary>
    void LoadGame(int levelNo)
    {
        Host.Load(Program.Setup);
        GameConstants.LEVELNO = levelNo;
        SceneManager.LoadScene("gameplay");
        gm = Program.gm;
        // Redirecting after the scene loads keeps setup output out of log.
        Console.SetOut(log = new StringWriter());
    }

    void StartGame(int levelNo = 0)
    {
        LoadGame(levelNo);
        // One 0.25 s frame lets the scene settle, which leaves the objective dialog up and time
        // stopped, before StartGame resumes play.
        Host.Run(0.25f);
        gm.StartGame();
    }

    string[] Shown()
    {
        Transform canvas = Program.canvas.transform;
        // Lists only direct children of the canvas whose own active flag is set, in child order.
        // Tests compare whole arrays, so an extra or reordered panel fails them.
        return Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name).ToArray();
    }

    void Die()
    {
        // Health and the motor's alive flag are cleared before PlayerDead is reported, so the
        // level sees a player that is actually dead.
        Program.player.GetComponent<CharacterHealth>().Health = 0;
        Program.player.GetComponent<CharacterMotor>().IsAlive = false;
        Program.levels.PlayerDead(Program.player);
    }

    [Fact]
    public void StartShowsTheObjectiveUntilTheGameStarts()
    {
        LoadGame(0);
        Host.Run(0.25f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { "ObjectiveDLG", "headshotCount" }, Shown());
        Assert.False(GameConstants.isGameStarted);
        gm.StartGame();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new[] { "PlayerControls", "MiniMap", "headshotCount" }, Shown());
        Assert.True(GameConstants.isGameStarted);

        // With no objective dialog, the scene starts the game by itself within one frame.
        LoadGame(0);
        gm.ObjectiveDLG = null;
        Host.Run(0.25f);
        Assert.True(GameConstants.isGameStarted);
    }

    [Fact]
    public void ObjectiveIsTypedOutOnceTheDemoWasPlayed()
    {
        LoadGame(0);
        Host.Run(0.25f);
        Assert.Equal("Take out the 2 guards at the gate", gm.ObjectiveText.text);

        Host.Load(Program.Setup);
        // PlayerPrefs is set between Host.Load, which clears it, and the scene load, so the scene
        // sees the demo as already played.
        PlayerPrefs.SetInt(GameConstants.DemoPref, 1);
        SceneManager.LoadScene("gameplay");
        Host.Run(0.5f);
        // After 0.5 s one character is shown and after another 0.25 s two, while timeScale stays
        // 0.
        Assert.Equal("T", Program.gm.ObjectiveText.text);
        Host.Run(0.25f);
        Assert.Equal("Ta", Program.gm.ObjectiveText.text);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void LevelCompleteUnlocksRewardsAndShowsTheDialog()
    {
        StartGame(1);
        // Completing level 1 stores next level 2, XP 1050 and one heist completion. The dialog is
        // still hidden at 1.75 s and shown by 2 s.
        Program.levels.Missions[1].OnLevelComplete();
        Assert.Equal(2, PlayerPrefs.GetInt(GameConstants.LevelNoPref));
        Assert.Equal(1050, PlayerPrefs.GetInt("XP"));
        Assert.Equal(1, PlayerStatsManager.instance.playerStats.heistCompletes);
        Assert.Equal(new[] { "headshotCount" }, Shown());
        Host.Run(1.75f);
        Assert.False(gm.LevelCompleteDLG.activeSelf);
        Host.Run(0.25f);
        Assert.Equal(new[] { "LevelCompleteDLG", "headshotCount" }, Shown());
        Assert.True(gm.GetComponent<AudioSource>().mute);
        Assert.False(gm.ButtonClickAudioSource.mute);
        Assert.Contains("interstitial", log.ToString());

        // A second LevelCompleted call changes neither XP nor heist completions.
        gm.LevelCompleted();
        Assert.Equal(1050, EXPManager.instance.XP);
        Assert.Equal(1, PlayerStatsManager.instance.playerStats.heistCompletes);
    }

    [Fact]
    public void EveryThirdCompletionAsksForARatingAndTheLastMissionGoesHome()
    {
        StartGame(GameConstants.MAX_MISSIONS);
        PlayerPrefs.SetInt(GameConstants.LevelNoPref, GameConstants.MAX_MISSIONS);
        // With levelCount preset to 2, this completion is the third and brings up the rating
        // dialog. Because it is the last mission, Next is hidden, Home is shown and the stored
        // level stays at MAX_MISSIONS.
        PlayerPrefs.SetInt("levelCount", 2);
        Program.levels.Missions[GameConstants.MAX_MISSIONS].OnLevelComplete();
        Host.Run(4);
        Assert.True(gm.RateUSDLG.activeSelf);
        Assert.False(gm.NextButton.activeSelf);
        Assert.True(gm.HomeButton.activeSelf);
        Assert.Equal(GameConstants.MAX_MISSIONS, PlayerPrefs.GetInt(GameConstants.LevelNoPref));

        StartGame(0);
        PlayerPrefs.SetInt("levelCount", 2);
        // A rateus value of -1 suppresses the rating dialog; completing mission 0 here leaves
        // LevelNoPref unset.
        PlayerPrefs.SetInt("rateus", -1);
        Program.levels.Missions[0].OnLevelComplete();
        Host.Run(4);
        Assert.False(gm.RateUSDLG.activeSelf);
        Assert.False(PlayerPrefs.HasKey(GameConstants.LevelNoPref));
    }

    [Fact]
    public void FirstFailOffersARevive()
    {
        StartGame();
        Die();
        // The revive panel stays hidden for 0.75 s, appears by 1 s and stops time.
        Host.Run(0.75f);
        Assert.False(gm.RevivePanel.activeSelf);
        Host.Run(0.25f);
        Assert.True(gm.RevivePanel.activeSelf);
        Assert.Equal(0, Time.timeScale);

        gm.ShowRewaredVideo();
        Assert.Equal(100, Program.player.GetComponent<CharacterHealth>().Health);
        Assert.True(Program.player.GetComponent<CharacterMotor>().IsAlive);
        Assert.Equal(1, Time.timeScale);
        Assert.False(gm.RevivePanel.activeSelf);
        // The second death goes straight to the fail dialog with an interstitial, not another
        // revive offer.
        Die();
        Host.Run(1);
        Assert.Equal(new[] { "LevelFailDLG", "headshotCount" }, Shown());
        Assert.Contains("interstitial", log.ToString());
        // Watching the video from the fail dialog brings the controls back, and the mission can
        // still be completed.
        gm.ShowRewaredVideo();
        Assert.True(gm.PlayerControls.activeSelf);
        Program.levels.Missions[0].OnLevelComplete();
        Host.Run(2);
        Assert.True(gm.LevelCompleteDLG.activeSelf);

        StartGame();
        // With ads purchased, declining the revive shows the fail dialog without logging an
        // interstitial.
        InAppConsoli.Instance.adPurchased = true;
        Die();
        Host.Run(1);
        gm.DontRevive();
        Host.Run(0.25f);
        Assert.Equal(new[] { "LevelFailDLG", "headshotCount" }, Shown());
        Assert.DoesNotContain("interstitial", log.ToString());
    }

    [Fact]
    public void PauseStopsTimeAndMutesAllButTheButtons()
    {
        StartGame();
        gm.Pause();
        Assert.Equal(0, Time.timeScale);
        Assert.True(gm.PauseDLG.activeSelf);
        Assert.True(gm.GetComponent<AudioSource>().mute);
        Assert.False(gm.ButtonClickAudioSource.mute);

        // Resume re-enables the controls even when they were turned off beforehand.
        gm.PlayerControls.SetActive(false);
        gm.Resume();
        Assert.Equal(1, Time.timeScale);
        Assert.False(gm.PauseDLG.activeSelf);
        Assert.True(gm.PlayerControls.activeSelf);
        Assert.False(gm.GetComponent<AudioSource>().mute);

        // The combo screen also stops time and mutes the manager's audio.
        gm.ComboScreenPress();
        Assert.Equal(0, Time.timeScale);
        Assert.True(gm.GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void NextRestartAndHomeLoadTheirScenes()
    {
        StartGame(2);
        mManagers.mHeadshotManager.headCount = 5;
        // Next from level 2 goes to 3 and clears the headshot count. From there another Next
        // leaves LEVELNO at MAX_MISSIONS.
        gm.Next();
        Assert.Equal(3, GameConstants.LEVELNO);
        Assert.Equal(0, mManagers.mHeadshotManager.headCount);
        Assert.NotSame(gm, Program.gm);
        Program.gm.Next();
        Assert.Equal(GameConstants.MAX_MISSIONS, GameConstants.LEVELNO);

        gm = Program.gm;
        GameConstants.DemoMissionPlaying = true;
        // Restart counts one heist attempt and, while the demo mission is playing, writes the demo
        // preference.
        gm.Restart();
        Assert.NotSame(gm, Program.gm);
        Assert.Equal(1, PlayerStatsManager.instance.playerStats.heistAttempts);
        Assert.True(PlayerPrefs.HasKey(GameConstants.DemoPref));

        // Home loads the safe house and counts another attempt. On a fresh load with isGameOver
        // set, it leaves attempts at 0.
        Program.gm.Home();
        Assert.Equal("safeHouse", SceneManager.GetActiveScene().name);
        Assert.Equal(2, PlayerStatsManager.instance.playerStats.heistAttempts);
        StartGame();
        GameConstants.isGameOver = true;
        gm.Home();
        Assert.Equal(0, PlayerStatsManager.instance.playerStats.heistAttempts);
    }

    [Fact]
    public void RateUsOpensTheStoreAndFadesMoveTheAlpha()
    {
        StartGame();
        gm.RateUSDLG.SetActive(true);
        // Later only hides the dialog; RateUs stores -1 and logs a store link built from
        // PACKAGE_NAME.
        gm.RateUsLater();
        Assert.False(gm.RateUSDLG.activeSelf);
        Assert.False(PlayerPrefs.HasKey("rateus"));
        gm.RateUs();
        Assert.Equal(-1, PlayerPrefs.GetInt("rateus"));
        Assert.Contains("id=" + GameConstants.PACKAGE_NAME, log.ToString());

        // A 1 s fade-in has alpha between 0.5 and 0.75 after 1 s and reaches 1 by 2 s. A 1 s
        // fade-out keeps the panel active at 0.5 s and deactivates it by 1.5 s.
        gm.Fade(1, FadeType.In);
        Host.Run(1);
        Assert.InRange(gm.FadePanel.color.a, 0.5f, 0.75f);
        Host.Run(1);
        Assert.True(gm.FadePanel.color.a >= 1);
        gm.Fade(1, FadeType.Out);
        Host.Run(0.5f);
        Assert.True(gm.FadePanel.gameObject.activeSelf);
        Host.Run(1);
        Assert.False(gm.FadePanel.gameObject.activeSelf);
    }
}
