// The start: it does the host's part and no more. It builds the gameplay scene in code, as the engine
// would load it, wires it as the scene does, feeds the player's actions typed one a line, and prints
// what a player would see after each.
using System;
using System.Linq;
using System.Reflection;
using CoverShooter;
using DRAVOLIN.Managers;
using HeistGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// These are static so the command loop, Active and Show can reach the scene objects.
    /// BuildGameplay sets them each time the gameplay scene loads.
    /// </summary>
    public static GameManager gm;
    public static GameLevels levels;
    public static GameObject player, canvas;
    public static Renderer prop;

    /// <summary>
    /// Each new GameObject registers itself with the engine. One made with no parent is a root
    /// without DontDestroyOnLoad, so the next LoadScene removes it along with its children.
    /// </summary>
    static GameObject Add(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// The managers kept across scene loads, and the gameplay scene's build.
    /// </summary>
    public static void Setup()
    {
        // Setup runs outside a scene build, so each AddComponent here calls Awake at once. The
        // managers register their instances and mark this object to survive the gameplay load that
        // follows.
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<PlayerStatsManager>();
        managers.AddComponent<EXPManager>();
        managers.AddComponent<HeadshotManager>();
        SceneManager.Builds["gameplay"] = BuildGameplay;
    }

    /// <summary>
    /// This runs while the engine is building, so no Awake or OnEnable fires here. LoadScene
    /// enables everything after the build returns, so GameManager and the missions wake with every
    /// reference below already set.
    /// </summary>
    static void BuildGameplay()
    {
        player = Add("Player", null);
        player.tag = "Player";
        player.AddComponent<Collider>();
        player.AddComponent<CharacterHealth>();
        player.AddComponent<CharacterMotor>();

        canvas = Add("Canvas", null);
        GameObject manager = Add("GameManager", null);
        manager.AddComponent<AudioSource>().Play();
        gm = manager.AddComponent<GameManager>();
        gm.playerGo = player;
        gm.ObjectiveDLG = Add("ObjectiveDLG", canvas);
        gm.ObjectiveText = Add("ObjectiveText", gm.ObjectiveDLG).AddComponent<Text>();
        gm.ObjectiveText.gameObject.AddComponent<AudioSource>();
        gm.PlayerControls = Add("PlayerControls", canvas);
        gm.MiniMap = Add("MiniMap", canvas);
        gm.PauseDLG = Add("PauseDLG", canvas);
        gm.RevivePanel = Add("RevivePanel", canvas);
        gm.LevelFailDLG = Add("LevelFailDLG", canvas);
        gm.LevelCompleteDLG = Add("LevelCompleteDLG", canvas);
        gm.NextButton = Add("NextButton", gm.LevelCompleteDLG);
        gm.HomeButton = Add("HomeButton", gm.LevelCompleteDLG);
        // Hidden at build time. Shown skips inactive objects, so it stays out of the on-screen
        // list until something activates it.
        gm.HomeButton.SetActive(false);
        gm.RateUSDLG = Add("RateUSDLG", canvas);
        gm.Loading = Add("Loading", canvas);
        gm.headshotCount = Add("headshotCount", canvas).AddComponent<Text>();
        gm.FadePanel = Add("FadePanel", canvas).AddComponent<Image>();
        gm.ButtonClickAudioSource = Add("ButtonPress", null).AddComponent<AudioSource>();
        gm.WaitBeforeLF = 1;
        gm.WaitBeforeLC = 2;

        levels = Add("Levels", null).AddComponent<GameLevels>();
        string[] objectives = { "Take out the 2 guards at the gate", "Arrest the 2 dealers", "Kill the boss and arrest his driver", "Reach the vault, then take out its guard" };
        levels.Missions = new Level[objectives.Length];
        for (int i = 0; i < objectives.Length; i++)
        {
            Level level = Add("Mission" + (i + 1), levels.gameObject).AddComponent<Level>();
            // The loop index doubles as the mission type: 0 Kill, 1 Capture, 2 Kill_Capture, 3
            // CheckPointBased.
            level.MissionType = (LevelMissionType)i;
            level.ObjectiveString = objectives[i];
            level.PlayerSpawnPoint = Add("SpawnPoint", level.gameObject).transform;
            // Spawn points lie 10 units apart along x; for example, Mission4 spawns at (30, 0, 5).
            level.PlayerSpawnPoint.position = new Vector3(10 * i, 0, 5);
            level.Player = player.transform;
            level.LevelCompleteCallBack.AddListener(gm.LevelCompleted);
            level.LevelFailCallBack.AddListener(gm.LevelFailed);
            // level is declared inside the loop body, so each lambda captures its own mission and
            // sets that mission's objective text.
            level.onLevelStart.AddListener(() => gm.SetObjectiveString(level.ObjectiveString));
            levels.Missions[i] = level;
        }
        levels.Missions[0].MaxKills = 2;
        levels.Missions[1].MaxArrests = 2;
        levels.Missions[2].MaxKills = 1;
        levels.Missions[2].MaxArrests = 1;

        Level vault = levels.Missions[3];
        vault.MaxKills = 1;
        vault.LevelTimerType = TimerType.TimeBased;
        vault.LevelTime = 120;
        vault.TimerTxt = Add("TimerTxt", canvas).AddComponent<Text>();
        vault.TimerTxt.text = "Time";
        vault.TimerTxt.gameObject.SetActive(false);
        Add("TimerValue", vault.TimerTxt.gameObject).AddComponent<Text>();
        Level_CheckPoint reach = Add("VaultDoor", vault.gameObject).AddComponent<Level_CheckPoint>();
        reach.CompleteOn = Reason.CheckPointCompleted;
        reach.WaitBeforeCompletion = 1;
        Level_CheckPoint guard = Add("VaultGuard", vault.gameObject).AddComponent<Level_CheckPoint>();
        guard.CompleteOn = Reason.Kill;
        guard.KillsToComplete = 1;
        // Active hands commands to the first active object in this array, so when both are active
        // the door gets them ahead of the guard.
        vault.LevelCheckPoint = new[] { reach.gameObject, guard.gameObject };

        prop = Add("Prop", null).AddComponent<Renderer>();
        GenerateLight light = prop.gameObject.AddComponent<GenerateLight>();
        light.index = 1;
        light.x = 1;
        light.y = 1;
        light.tx = 0.5f;
    }

    static void Main()
    {
        Setup();
        SceneManager.LoadScene("gameplay");
        // The line starts empty, so the first pass runs no command but still advances a
        // zero-length frame and prints the starting state. Input ends at end of stream or on quit.
        string line = "";
        do
        {
            Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            // What a player sees is the next frame; a command passes no time.
            Engine.Frame(0);
            Show();
        }
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit");
    }

    static void Run(string[] words)
    {
        if (words.Length == 0)
            return;
        // Once the scene has changed away from gameplay, the scene objects are gone, so commands
        // are refused while Show still prints its top status line.
        if (SceneManager.GetActiveScene().name != "gameplay")
        {
            Console.WriteLine("the " + SceneManager.GetActiveScene().name + " scene is not part of this project");
            return;
        }
        Level level;
        // Looked up before the command runs, so a checkpoint activated by this command receives
        // only later commands.
        Level_CheckPoint checkPoint = Active(out level);
        switch (words[0])
        {
            case "wait":
                // Runs 0.05-second frames until the total reaches the given seconds; for example,
                // wait 1 gives about 20 frames, each scaled by Time.timeScale inside Frame.
                for (float t = 0; t < float.Parse(words[1]); t += 0.05f)
                    Engine.Frame(0.05f);
                break;
            case "enter":
                // Delivered to every MonoBehaviour on the checkpoint object that has an
                // OnTriggerEnter taking a Collider. With no active checkpoint, nothing is sent.
                if (checkPoint != null)
                    checkPoint.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
                break;
            case "kill":
                // A kill counts for the mission and, when there is one, for its active checkpoint
                // as well; arrest below does the same.
                level.IncKillCount();
                if (checkPoint != null)
                    checkPoint.KillInCheckPoint();
                break;
            case "arrest":
                level.IncArrestCount();
                if (checkPoint != null)
                    checkPoint.ArrestInCheckPoint();
                break;
            case "die":
                // Health and motor state change first, so the player already reads as dead when
                // PlayerDead runs.
                player.GetComponent<CharacterHealth>().Health = 0;
                player.GetComponent<CharacterMotor>().IsAlive = false;
                levels.PlayerDead(player);
                break;
            case "fail":
                level.OnTaskFailed();
                break;
            default:
                // Any other word names a public instance method declared on GameManager itself,
                // matched by name and by the number of words after it.
                MethodInfo method = typeof(GameManager).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == words[0] && m.GetParameters().Length == words.Length - 1);
                if (method == null)
                    Console.WriteLine("no such command: " + string.Join(" ", words));
                else
                    method.Invoke(gm, words.Skip(1).Select(w => Convert.ChangeType(w, method.GetParameters()[0].ParameterType)).ToArray());
                break;
        }
    }

    // The active mission, and its active checkpoint if any.
    static Level_CheckPoint Active(out Level level)
    {
        // Takes the first mission whose own object is active; with none active, First throws.
        level = levels.Missions.First(m => m.gameObject.activeSelf);
        return level.LevelCheckPoint.Where(c => c.activeSelf).Select(c => c.GetComponent<Level_CheckPoint>()).FirstOrDefault();
    }

    static void Show()
    {
        PlayerStats stats = PlayerStatsManager.instance.playerStats;
        // This line reads only the persistent managers and static state, so it prints in any
        // scene. Unlocked shows 1 while the LevelNo pref is unset.
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + " | time x" + Time.timeScale + " | LEVELNO " + GameConstants.LEVELNO + " | unlocked " + PlayerPrefs.GetInt(GameConstants.LevelNoPref, 1) + " | XP " + EXPManager.instance.XP + " | attempts " + stats.heistAttempts + ", completes " + stats.heistCompletes + ", fails " + stats.heistFails);
        if (SceneManager.GetActiveScene().name != "gameplay")
            return;
        Level level;
        Level_CheckPoint checkPoint = Active(out level);
        Console.WriteLine(level.name + " (" + level.MissionType + "): kills " + level.currentKills + "/" + level.MaxKills + ", arrests " + level.currentArrests + "/" + level.MaxArrests + (checkPoint == null ? "" : " | checkpoint " + checkPoint.name + " " + checkPoint.Status) + " | player health " + player.GetComponent<CharacterHealth>().Health);
        Console.WriteLine("on screen:" + Shown(canvas.transform));
        Console.WriteLine("fade alpha " + gm.FadePanel.color.a + " | music " + (gm.GetComponent<AudioSource>().mute ? "muted" : "on") + " | prop lightmap " + prop.lightmapIndex + " " + prop.lightmapScaleOffset);
    }

    static string Shown(Transform parent)
    {
        string shown = "";
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject go = parent.GetChild(i).gameObject;
            Text text = go.GetComponent<Text>();
            // Only objects whose own flag is active are listed, and a hidden object hides its
            // whole subtree. With HomeButton inactive, an active LevelCompleteDLG shows as
            // [LevelCompleteDLG [NextButton]].
            if (go.activeSelf)
                shown += " [" + go.name + (text != null ? " \"" + text.text + "\"" : "") + Shown(go.transform) + "]";
        }
        return shown;
    }
}
