/*
 * Runs one mission. Awake moves the player, and an optional secondary player, to their spawn
 * points. Start hides every checkpoint, shows the first one and, for timed levels, reveals the
 * timer text. Kills, arrests and checkpoint completions are counted against MaxKills and
 * MaxArrests according to MissionType, and success or failure goes out through the UnityEvent
 * callbacks. Update counts down the timer until the time is exceeded or the game ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DRAVOLIN.Managers
{
/// <summary>
/// Of these values, this code reads only LevelAttemptReward, which Start copies into
/// GameConstants.LevelReward.
/// </summary>
[Serializable]
public class RewardValues
{
	public int ObjectiveReward;
	public int LevelCompleteReward;
	public int LevelAttemptReward;
     	public int KillReward;
     	public int CivilianDeathPenalty;
     	public int RemainingTimeReward;
}
    public class Level : MonoBehaviour
    {
	  public LevelMissionType MissionType;
	  public TimerType LevelTimerType;
	  public TrafficStatus TrafficIntensity;
	  public NavigatorStatus Navigation;

	  [Header("----- Player SpawnPoint  ----")]
	  public Transform PlayerSpawnPoint;
	  public Transform Player;
	  public Transform secondaryPlayer;
	  public Transform secondaryPlayerSpawnPoint;
	  [Header("Level Reward")]
	  public RewardValues Reward = new RewardValues();
	  public Text TimerTxt;
	  [Header("----- Objective  ----")]
	  public GameObject[] LevelCheckPoint;
	  /// <summary>
	  /// Index into LevelCheckPoint of the checkpoint now shown; Start resets it to 0.
	  /// </summary>
	  [HideInInspector] public int currentTask;
	  public int MaxKills;
          public int currentKills;

	  [Space(5)]
	  public int MaxArrests;
          public int currentArrests;
	  
	  [Space(5)]
	  public float LevelTime;
	  public string ObjectiveString;

	  [Header("----- Call Backs  ----")]
	  public UnityEngine.Events.UnityEvent LevelCompleteCallBack;
	  public UnityEngine.Events.UnityEvent LevelFailCallBack;
	  public UnityEngine.Events.UnityEvent onLevelStart;

	  int CurrentReward;
	  GameManager gm;
	  float currentTime;
	  bool TimeUp;
	  Text TimerValText;
	  public GameObject[] cutsceneList;

	  private int min;
	  private int seconds;
	  private int remainingTime;

	  /// <summary>
	  /// Starts true, so non-checkpoint missions depend only on counts. Start clears it for
	  /// CheckPointBased, and CompleteCheckPoint sets it again after the last checkpoint.
	  /// </summary>
	  bool ObjectiveComplete =  true;
	  private void Awake()
	  {
		  if(Player != null)
		      Player.gameObject.SetActive(true);
		  if(PlayerSpawnPoint != null)
	              {
                       // Requires Player to be assigned whenever PlayerSpawnPoint is set.
                       Player.position = PlayerSpawnPoint.position;
		       Player.rotation = PlayerSpawnPoint.rotation;
	              }
		  if(secondaryPlayer != null)
		  {
		  	  secondaryPlayer.gameObject.SetActive(true);
			  // Requires secondaryPlayerSpawnPoint whenever secondaryPlayer is set.
			  secondaryPlayer.position = secondaryPlayerSpawnPoint.position;
			  secondaryPlayer.rotation = secondaryPlayerSpawnPoint.rotation;
		  }
	  }
	  // Use this for initialization
	  void Start ()
	  {
	      onLevelStart.Invoke();
	      GameConstants.LevelReward = Reward.LevelAttemptReward;
		 if(TimerTxt != null)
		  	TimerTxt.gameObject.SetActive(false);
	      currentTime = 0f;
	      TimeUp = false;
	      currentTask = 0;
              // Hiding all checkpoints first leaves only index 0 visible after ActivateCheckPoint.
              for(int i = 0; i < LevelCheckPoint.Length;i++)
	          LevelCheckPoint[i].SetActive(false);

	      if(LevelCheckPoint.Length > 0)
	          ActivateCheckPoint();

	      if(MissionType == LevelMissionType.CheckPointBased)
			ObjectiveComplete = false;
	      
	      if(LevelTimerType == TimerType.TimeBased)
              {
                  // For TimeBased levels TimerTxt must be set, and its first child holds the Text
                  // that Update writes.
                  TimerValText = TimerTxt.transform.GetChild(0).GetComponent<Text>();
                  TimerTxt.gameObject.SetActive(true);
              }
	      
	  }

	  /// <summary>
	  /// Hides the current checkpoint, then advances or, on the last one of a CheckPointBased
	  /// mission, marks the objective done. With 3 checkpoints, completing index 0 shows 1 and
	  /// completing 1 shows 2. Completing 2 sets ObjectiveComplete. The count check runs after
	  /// every checkpoint, so in other mission types with both targets at 0, the first checkpoint
	  /// completes the level.
	  /// </summary>
	  void CompleteCheckPoint()
	  {
	      DeactivateTask();
	      if(currentTask < (LevelCheckPoint.Length-1))
	      {
		      currentTask++;
		      ActivateCheckPoint();
	      }
	      else if(MissionType == LevelMissionType.CheckPointBased)
		     ObjectiveComplete = true;
	      
	      if(ObjectiveComplete && currentKills >= MaxKills && currentArrests >= MaxArrests)
	      	 OnLevelComplete();
	  }

	  void ActivateCheckPoint()
	  {
	      // Guards both an empty array and an unassigned slot.
	      if(LevelCheckPoint.Length > 0 && LevelCheckPoint[currentTask] != null)
	      {
		      if(!LevelCheckPoint[currentTask].activeInHierarchy)
		          LevelCheckPoint[currentTask].SetActive(true);
	      }
	  }

	  void DeactivateTask()
	  {
	      if(LevelCheckPoint.Length > 0 && LevelCheckPoint[currentTask] != null)
	      {
		      if(LevelCheckPoint[currentTask].activeInHierarchy)
		          LevelCheckPoint[currentTask].SetActive(false);
	      }
	  }

	  /// <summary>
	  /// Kill missions ignore arrests here. Counts keep rising past MaxArrests, so every further
	  /// arrest that passes the check invokes the complete callback again.
	  /// </summary>
	  public void IncArrestCount()
	  {
	  	currentArrests++;
	  	if(MissionType == LevelMissionType.Capture)
	  	{
	  		if(currentArrests >= MaxArrests)
				OnLevelComplete();
	  	}
	  	else if(MissionType == LevelMissionType.CheckPointBased)
	  	{
	  		if(currentKills >= MaxKills && currentArrests >= MaxArrests && ObjectiveComplete)
				OnLevelComplete();
	  	}
	  	else if(MissionType == LevelMissionType.Kill_Capture)
	  	{
		    if(currentKills >= MaxKills && currentArrests >= MaxArrests)
				OnLevelComplete();
	  	}
	  }

	  /// <summary>
	  /// Mirrors IncArrestCount: Capture missions ignore kills here.
	  /// </summary>
	  public void IncKillCount()
	  {
	  	currentKills++;
	  	if(MissionType == LevelMissionType.Kill)
	  	{
	  		if(currentKills >= MaxKills)
				OnLevelComplete();
	  	}
	  	else if(MissionType == LevelMissionType.CheckPointBased)
	  	{
	  		if(currentKills >= MaxKills && currentArrests >= MaxArrests && ObjectiveComplete)
				OnLevelComplete();
	  	}
	  	else if(MissionType == LevelMissionType.Kill_Capture)
	  	{
		    if(currentKills >= MaxKills && currentArrests >= MaxArrests)
				OnLevelComplete();
	  	}
	  }

	  /// <summary>
	  /// Its name matches the message Level_CheckPoint sends upwards, so a checkpoint placed under
	  /// this Level reaches it.
	  /// </summary>
	  public void OnCheckPointComplete()
	  {
	      CompleteCheckPoint();
	  }
	  
	  public void OnTaskFailed()
	  {
	      if(LevelFailCallBack != null)
	          LevelFailCallBack.Invoke();
	  }
	  
	  public void OnTimeUp()
	  {
	      // Only stops Update's timer; no fail callback is invoked here.
	      TimeUp = true;
	  }

	  public void OnLevelComplete()
	  {
		  if(LevelCompleteCallBack != null)
		      LevelCompleteCallBack.Invoke();
	  }

		
		public void OnLevelFailed()
		{
			if(LevelFailCallBack != null)
			    LevelFailCallBack.Invoke();
		}

	  /// <summary>
	  /// Called through GameLevels.PlayerDead; a death is handled exactly like a failed level.
	  /// </summary>
	  public void OnDeath()
	  {
	      if(LevelFailCallBack != null)
	          LevelFailCallBack.Invoke();
	  }
	  
	  // Update is called once per frame
	  void Update ()
	  {
            if(TimeUp)
		return;
	      
	      if(LevelTimerType == TimerType.TimeBased && GameConstants.isGameStarted && !GameConstants.isGameOver)
	      {
                  currentTime +=  Time.deltaTime;
                  // Example: LevelTime 90, currentTime 25.3 gives CeilToInt(64.7) = 65, so seconds
                  // 5 and min 1, shown as "1 : 5" without zero padding.
                  remainingTime = Mathf.CeilToInt(LevelTime - (currentTime));
                  seconds = remainingTime % 60;
                  min = (remainingTime/60);
                  TimerValText.text = min + " : " + seconds;
                  
		          // Once elapsed time passes LevelTime, TimeUp makes Update return early, so the
		          // display freezes.
		          if(currentTime > LevelTime)
		              OnTimeUp();
	      }
	  }
    }
}
