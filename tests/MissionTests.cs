/*
 * Tests mission logic for levels, checkpoints, level selection and lightmap setup by building
 * small scenes in code through Host.Load and then driving their counters, triggers and timers.
 * LoadLevel builds one mission with a spawn, a player, timer text and a child "Value" text, plus
 * one checkpoint per given reason. It then runs one frame so the level has started. Completions
 * are counted through the level's completion callback.
 */
using System.Linq;
using DRAVOLIN.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests
{
    Level level;
    Level_CheckPoint[] checkPoints;
    Text timerValue;
    Transform player, spawn;
    /// <summary>
    /// Counts LevelCompleteCallBack invocations for the current load only.
    /// </summary>
    int completions;

    // A mission of 2 kills and 1 arrest, a 70 s timer, and a checkpoint per reason (1 kill, 1 arrest, 1 s).
    void LoadLevel(LevelMissionType type, TimerType timer, params Reason[] reasons)
    {
        // Reset before loading, because the new level's listener increments this same field.
        completions = 0;
        Host.Load(() =>
        {
            level = Host.Add<Level>("Mission");
            level.MissionType = type;
            level.LevelTimerType = timer;
            level.LevelTime = 70;
            level.MaxKills = 2;
            level.MaxArrests = 1;
            level.Reward.LevelAttemptReward = 50;
            level.LevelCompleteCallBack.AddListener(() => completions++);
            spawn = new GameObject("Spawn").transform;
            spawn.position = new Vector3(1, 2, 3);
            player = new GameObject("Player").transform;
            level.PlayerSpawnPoint = spawn;
            level.Player = player;
            level.TimerTxt = Host.Add<Text>("Timer");
            // The countdown is written to this child, not to TimerTxt itself.
            timerValue = Host.Add<Text>("Value", level.TimerTxt.gameObject);
            checkPoints = reasons.Select(reason =>
            {
                Level_CheckPoint c = Host.Add<Level_CheckPoint>("CheckPoint", level.gameObject);
                c.CompleteOn = reason;
                // Each checkpoint needs one kill, one arrest or one second of waiting, whichever
                // its reason uses.
                c.KillsToComplete = c.ArrestToComplete = c.WaitBeforeCompletion = 1;
                return c;
            }).ToArray();
            level.LevelCheckPoint = checkPoints.Select(c => c.gameObject).ToArray();
        });
        Host.Run(0.25f);
    }

    [Fact]
    public void GameLevelsActivatesOnlyTheMissionAtLevelNo()
    {
        GameLevels levels = null;
        // TestMode and platform decide whether CurrentLevel replaces LEVELNO. In the Linux player
        // LEVELNO stays 1, while in the macOS editor it becomes CurrentLevel, 2.
        System.Action<bool, RuntimePlatform> load = (testMode, platform) => Host.Load(() =>
        {
            levels = Host.Add<GameLevels>("Levels");
            levels.Missions = Enumerable.Range(0, 3).Select(i => Host.Add<Level>("Mission" + i, levels.gameObject)).ToArray();
            levels.CurrentLevel = 2;
            levels.TestMode = testMode;
            Application.platform = platform;
            GameConstants.LEVELNO = 1;
        });

        load(false, RuntimePlatform.WindowsEditor);
        Assert.Equal(new[] { false, true, false }, levels.Missions.Select(m => m.gameObject.activeSelf));
        int fails = 0;
        levels.Missions[1].LevelFailCallBack.AddListener(() => fails++);
        // PlayerDead is passed on to the one active mission, Missions[1].
        levels.PlayerDead(null);
        Assert.Equal(1, fails);

        load(true, RuntimePlatform.LinuxPlayer);
        Assert.Equal(1, GameConstants.LEVELNO);
        load(true, RuntimePlatform.OSXEditor);
        Assert.Equal(2, GameConstants.LEVELNO);
    }

    [Fact]
    public void LevelStartPlacesThePlayerAndShowsTheFirstCheckPoint()
    {
        LoadLevel(LevelMissionType.CheckPointBased, TimerType.None, Reason.Kill, Reason.Kill);
        // Start moves the player to the spawn point, publishes the attempt reward, shows only the
        // first checkpoint and hides the timer when TimerType is None.
        Assert.Equal(spawn.position, player.position);
        Assert.Equal(50, GameConstants.LevelReward);
        Assert.Equal(new[] { true, false }, checkPoints.Select(c => c.gameObject.activeSelf));
        Assert.False(level.TimerTxt.gameObject.activeSelf);

        LoadLevel(LevelMissionType.Kill, TimerType.TimeBased);
        Assert.True(level.TimerTxt.gameObject.activeSelf);
    }

    [Fact]
    public void MissionsCompleteOnTheirCounts()
    {
        // Kill completes at MaxKills (2). Capture still needs its arrest after two kills.
        // Kill_Capture needs both counts, whatever their order.
        LoadLevel(LevelMissionType.Kill, TimerType.None);
        level.IncKillCount();
        level.IncKillCount();
        Assert.Equal(1, completions);

        LoadLevel(LevelMissionType.Capture, TimerType.None);
        level.IncKillCount();
        level.IncKillCount();
        Assert.Equal(0, completions);
        level.IncArrestCount();
        Assert.Equal(1, completions);

        LoadLevel(LevelMissionType.Kill_Capture, TimerType.None);
        level.IncArrestCount();
        level.IncKillCount();
        Assert.Equal(0, completions);
        level.IncKillCount();
        Assert.Equal(1, completions);
    }

    [Fact]
    public void CheckPointMissionCompletesAfterItsLastCheckPointWithItsCounts()
    {
        // When the counts are met early, completion waits for the second, final checkpoint.
        LoadLevel(LevelMissionType.CheckPointBased, TimerType.None, Reason.Kill, Reason.Kill);
        level.IncKillCount();
        level.IncKillCount();
        level.IncArrestCount();
        level.OnCheckPointComplete();
        Assert.Equal(0, completions);
        level.OnCheckPointComplete();
        Assert.Equal(1, completions);

        // When the last checkpoint finishes first, completion comes once both counts are met: the
        // arrest alone is not enough, and the second kill completes it.
        LoadLevel(LevelMissionType.CheckPointBased, TimerType.None, Reason.Kill);
        level.IncKillCount();
        level.OnCheckPointComplete();
        level.IncArrestCount();
        Assert.Equal(0, completions);
        level.IncKillCount();
        Assert.Equal(1, completions);
    }

    [Fact]
    public void TimerCountsDownWhileTheGameRunsAndFreezesAtTimeUp()
    {
        LoadLevel(LevelMissionType.Kill, TimerType.TimeBased);
        Host.Run(1);
        // Nothing is shown before the game starts. After 5 running seconds, 65 of 70 s remain,
        // shown unpadded as "1 : 5". Game over freezes the display, and at zero it stays "0 : 0".
        Assert.Equal("", timerValue.text);

        GameConstants.isGameStarted = true;
        Host.Run(5);
        Assert.Equal("1 : 5", timerValue.text);
        GameConstants.isGameOver = true;
        Host.Run(1);
        Assert.Equal("1 : 5", timerValue.text);

        GameConstants.isGameOver = false;
        Host.Run(70);
        Assert.Equal("0 : 0", timerValue.text);
        Host.Run(5);
        Assert.Equal("0 : 0", timerValue.text);
    }

    [Fact]
    public void PlayerEnteringACheckPointCompletesItAfterItsWait()
    {
        LoadLevel(LevelMissionType.CheckPointBased, TimerType.None, Reason.CheckPointCompleted, Reason.Kill);
        Collider playerCollider = player.gameObject.AddComponent<Collider>();
        player.gameObject.tag = "Player";
        Collider enemy = Host.Add<Collider>("Enemy");
        enemy.gameObject.tag = "Enemy";
        int completed = 0;
        checkPoints[0].OnCheckPointComplete.AddListener(() => completed++);

        // An enemy entering is ignored, and the player entering the inactive kill checkpoint
        // leaves it idle.
        checkPoints[0].gameObject.SendMessage("OnTriggerEnter", enemy);
        checkPoints[1].gameObject.SendMessage("OnTriggerEnter", playerCollider);
        Assert.Equal(CheckPointStatus.Idle, checkPoints[0].Status);
        Assert.Equal(CheckPointStatus.Idle, checkPoints[1].Status);

        checkPoints[0].gameObject.SendMessage("OnTriggerEnter", playerCollider);
        checkPoints[0].gameObject.SendMessage("OnTriggerEnter", playerCollider);
        Assert.Equal(CheckPointStatus.Completed, checkPoints[0].Status);
        // Frames at timeScale 0 do not advance the 1 s wait. The callback fires only after a full
        // second of running time, then the level moves to task 1 and shows the next checkpoint.
        Time.timeScale = 0;
        Host.Run(2);
        Time.timeScale = 1;
        Host.Run(0.75f);
        Assert.Equal(0, completed);
        Host.Run(0.25f);
        Assert.Equal(1, completed);
        Assert.Equal(1, level.currentTask);
        Assert.Equal(new[] { false, true }, checkPoints.Select(c => c.gameObject.activeSelf));
    }

    [Fact]
    public void CheckPointsCompleteOnTheirCounts()
    {
        LoadLevel(LevelMissionType.CheckPointBased, TimerType.None, Reason.Kill, Reason.Capture, Reason.Kill_Capture);
        // Events of the wrong kind leave each checkpoint idle, and Kill_Capture needs both a kill
        // and an arrest.
        checkPoints[0].ArrestInCheckPoint();
        checkPoints[1].KillInCheckPoint();
        checkPoints[2].KillInCheckPoint();
        Assert.All(checkPoints, c => Assert.Equal(CheckPointStatus.Idle, c.Status));

        checkPoints[0].KillInCheckPoint();
        checkPoints[1].ArrestInCheckPoint();
        checkPoints[2].ArrestInCheckPoint();
        Assert.All(checkPoints, c => Assert.Equal(CheckPointStatus.Completed, c.Status));
    }

    [Fact]
    public void GenerateLightSetsTheLightmapAtStart()
    {
        GenerateLight light = null;
        Host.Load(() =>
        {
            // The renderer gets index 2, and x, y, tx and ty go into lightmapScaleOffset in that
            // order.
            light = Host.Add<Renderer>("Prop").gameObject.AddComponent<GenerateLight>();
            light.index = 2;
            light.x = 1;
            light.y = 0.5f;
            light.tx = 0.25f;
            light.ty = 0.75f;
        });
        Host.Run(0.25f);
        Renderer r = light.GetComponent<Renderer>();
        Assert.Equal(2, r.lightmapIndex);
        Assert.Equal(new Vector4(1, 0.5f, 0.25f, 0.75f), r.lightmapScaleOffset);
    }
}
