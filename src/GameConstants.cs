/// <summary>
/// Game-wide state and settings, shared by the managers and the missions across scenes.
/// </summary>
public class GameConstants
{
    public static int LEVELNO;
    public static int LevelReward;
    public static bool isGameOver;
    public static bool isGameStarted;
    public static bool DemoMissionPlaying;

    /// <summary>
    /// The index of the last mission, not the number of missions.
    /// </summary>
    public const int MAX_MISSIONS = 3;
    public const string DemoPref = "DemoPlayed";
    public const string LevelNoPref = "LevelNo";
    public const string PACKAGE_NAME = "com.dravolin.heistgame";
}

public enum LevelMissionType { Kill, Capture, Kill_Capture, CheckPointBased }

public enum TimerType { None, TimeBased }

public enum CheckPointStatus { Idle, Completed }

public enum Reason { CheckPointCompleted, Kill, Capture, Kill_Capture }

public enum TrafficStatus { }

public enum NavigatorStatus { }
