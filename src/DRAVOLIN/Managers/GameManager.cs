using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CoverShooter;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using HeistGame;
namespace DRAVOLIN.Managers
{
	public class GameManager : MonoBehaviour
	{
	  public static GameManager instance;
	  [Header("Player")]
	  public GameObject playerGo;

	  [Header("Mobile Controlls")]
	  [Space(10f)]
	  public GameObject PlayerControls;
	  public GameObject SKIPButton;
	  public ThirdPersonCamera camAim;

	  [Header("Game Dialouges")]
	  [Space(10f)]
	  public GameObject ObjectiveDLG;
	  public GameObject PauseDLG;
	  public GameObject LevelCompleteDLG;
	  public GameObject LevelFailDLG;
	  public GameObject MiniMap;
	  public GameObject RateUSDLG;
	  public GameObject Loading;
	  public GameObject NextButton;
	  public GameObject HomeButton;
	  public GameObject RevivePanel;
	  public GameObject shootButton;
	  
	  public Text headshotCount;
	  public Image FadePanel;

	  public Text ObjectiveText;
	  [Space(10f)]
	  public float WaitBeforeLF;
	  public float WaitBeforeLC;

	  public bool revived = false;
	  public bool directGameply = false;
	  private AudioSource GamePlaySound;

	  FailReason DefaultFailReason;

	  public AudioSource ButtonClickAudioSource;


        public void HideControlls()
	  {
		  if(PlayerControls != null)
		      PlayerControls.SetActive(false);
	  }
	  public void ShowControlls()
	  {
		  if(PlayerControls != null)
		      PlayerControls.SetActive(true);
	  }
	  void ClearCanvas()
	  {
		 LevelCompleteDLG.SetActive(false);
		 LevelFailDLG.SetActive(false);
		 PauseDLG.SetActive(false);
		 RateUSDLG.SetActive(false);
		 RevivePanel.SetActive(false);
		 if(FadePanel != null)
		     FadePanel.gameObject.SetActive(false);
		 if(MiniMap != null)
		     MiniMap.SetActive(false);
		 Loading.SetActive(false);
	  }
	  IEnumerator ObjectiveRoutine(string Obj)
	  {
		  AudioSource TypeAudio = ObjectiveText.GetComponent<AudioSource>();
		  AudioClip typeclip = TypeAudio.clip;

		  ObjectiveText.text = string.Empty;
		  for(int i = 0;i < Obj.Length;i++)
		  {
			  if(!TypeAudio.isPlaying)
			      TypeAudio.PlayOneShot(typeclip);

			  ObjectiveText.text += Obj[i];
			  yield return new WaitForEndOfFrame();
			  yield return new WaitForEndOfFrame();
		  }
		  yield return null;
	  }
	  public void SetObjectiveString(string obj)
	  {
		 if(PlayerPrefs.HasKey(GameConstants.DemoPref))
		     StartCoroutine(ObjectiveRoutine(obj));
		 else
		     ObjectiveText.text = obj;
	  }
	  public void HideObjective()
	  {
		  Time.timeScale = 1;
		  ObjectiveDLG.SetActive(false);
	  }

	  public UnityEvent onComplete;
	  public UnityEvent onFail;
	  public UnityEvent onStart;
	  public UnityEvent onRevive;

	  void Update()
	  {
		  if(Input.GetKeyUp(KeyCode.Escape))
		  {
		      return;
		  }
	  }
	  // Use this for initialization
	  void Start()
	  {
	     #if UNITY_IPHONE || UNITY_ANDROID
	     Handheld.Vibrate();
	     #endif
	     LevelSelectionScript.next = false;
	     instance = this;
	     revived = false;
	     onStart.Invoke();
	     GamePlaySound = GetComponent<AudioSource>();
	     HideControlls();
	     ClearCanvas();
	     GameConstants.isGameOver = false;
	     GameConstants.isGameStarted = false;
	     
	     if(ObjectiveDLG != null)
	     {
		Time.timeScale = 0;
	  	ObjectiveDLG.SetActive(true);
	     }
	     else
		StartGame();

	     GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level" + (GameConstants.LEVELNO+1), 0);
	     
	    if(ConsoliAds.Instance != null)
		    ConsoliAds.Instance.HideBanner();
	  }
	  public void StartGame()
	  {
	    	Time.timeScale = 1;
	  	if(MiniMap != null)
	  	    MiniMap.SetActive(true);
	  	GameConstants.isGameStarted = true;
	  	if(ObjectiveDLG != null)
	  	    ObjectiveDLG.SetActive(false);
	  	ShowControlls();
	  }
	  
	  IEnumerator waitCo(float wait)
	  {
		  yield return new WaitForSeconds(wait);
		  RevivePanel.SetActive(true);
		  Time.timeScale = 0;
	  }
	  /// <summary>
	  /// COR for Fail popup
	  /// </summary>
	  /// <param name="wait"></param>
	  /// <returns></returns>
	  IEnumerator LevelFailedCo(float wait, FailReason reason)
	  {
		  HideControlls();
		  ClearCanvas();
		  yield return new WaitForSeconds(wait);
		  MuteAllAudio();
		  if(GamePlaySound != null)
		      GamePlaySound.Stop();
		  
		  LevelFailDLG.SetActive(true);
		  onFail.Invoke();
		  Time.timeScale = 0;

		  if(!InAppConsoli.Instance.isAdPurchased())
		  {
				ConsoliAds.Instance.ShowBanner(0);
				ConsoliAds.Instance.ShowInterstitial(1);
		  }
		  GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level" + (GameConstants.LEVELNO+1), 0);
	  }

	  void MuteAllAudio()
	  {
		  AudioSource[] audios = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		  foreach(AudioSource a in audios)
		  {
		      if(a.gameObject.name != "ButtonPress")
		          a.mute = true;
		  }
	  }

	  void UnMuteAllAudio()
	  {
		  AudioSource[] audios = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		  foreach(AudioSource a in audios)
		  {
		      a.mute = false;
		  }
	  }

	  public void LevelFailReciever(int val)
	  {
	      	DefaultFailReason = (FailReason)val;
	      	LevelFailed();   
	  }
	  
	  void OnEnable()
	  {
	  	ConsoliAds.onRewardedVideoAdCompletedEvent += CompleteReward;
	  }
	  void OnDisable()
	  {
	  	ConsoliAds.onRewardedVideoAdCompletedEvent -= CompleteReward;
	  }

	  void CompleteReward()
	  {
	  	playerGo.GetComponent<CharacterHealth> ().Health = 100;
		playerGo.GetComponent<CharacterHealth> ().MaxHealth = 100;
		playerGo.GetComponent<CharacterMotor> ().IsAlive = true;
		instance.RevivePanel.SetActive (false);
		instance.LevelFailDLG.SetActive (false);
		Time.timeScale = 1;
	  	revived = true;
	  	executed = false;
	  	GameConstants.isGameOver = false;
	  	UnMuteAllAudio();
	  	if(GamePlaySound != null && !GamePlaySound.isPlaying)
	  	    GamePlaySound.Play();
	  	ShowControlls();
	     	playerGo.GetComponent<CharacterHealth> ().Health = 100;
		playerGo.GetComponent<CharacterHealth> ().MaxHealth = 100;
		playerGo.GetComponent<CharacterMotor> ().IsAlive = true;
		instance.RevivePanel.SetActive (false);
		instance.LevelFailDLG.SetActive (false);
	  	Invoke("revive", 1f);
        onRevive.Invoke ();
      }

	  public void ShowRewaredVideo()
	  {
	  	ConsoliAds.Instance.ShowRewardedVideo(2);
	  }

	  void revive()
	  {
	  	revived = true;
	  }
	  
	  bool executed;
	  // call when player fails the mission
	  public void LevelFailed()
	  {
	  	if(!executed)
	  		executed = true;
	  	else
	  		return;

	      if(GameConstants.isGameOver)
		  	return;

	      if(PlayerStatsManager.instance != null)
	          PlayerStatsManager.instance.playerStats.heistFails += 1;

	      if(!revived)
	      {
		  StartCoroutine(waitCo(WaitBeforeLF));
		  return;
	      }
	      GameConstants.isGameOver = true;
	      StartCoroutine(LevelFailedCo(WaitBeforeLF, DefaultFailReason)); 
	  }

	  public void DontRevive()
	  {
	      RevivePanel.SetActive(false);
	      GameConstants.isGameOver = true;
	      StartCoroutine(LevelFailedCo(0, DefaultFailReason));
	  }
	  IEnumerator LevelCompleteCo(float wait)
	  {
	      HideControlls();
	      ClearCanvas();
	      if(GameConstants.LEVELNO == GameConstants.MAX_MISSIONS)
	      {
		      NextButton.SetActive(false);
		      HomeButton.SetActive(true);
		      PlayerPrefs.SetInt("finalCompleted", GameConstants.MAX_MISSIONS);
	      }
	      GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level" + (GameConstants.LEVELNO+1), 0);
	      yield return new WaitForSeconds(wait);
	      MuteAllAudio();
	      if(GamePlaySound != null)
		      GamePlaySound.Stop();
	      if(headshotCount != null)
			  headshotCount.text = string.Empty;
	      LevelCompleteDLG.SetActive(true);
	      onComplete.Invoke();
	      if(PlayerPrefs.GetInt ("levelCount", 0) == 2)
	      {
		      if(PlayerPrefs.GetInt("rateus") != -1)
		      {
			     yield return new WaitForSeconds(wait);
			     wait = 1.5f;
			     RateUSDLG.SetActive(true);
		      }
		      PlayerPrefs.SetInt ("levelCount", 0);
	      }
	      else
	      {
		      PlayerPrefs.SetInt("levelCount", PlayerPrefs.GetInt("levelCount", 0) + 1);
	      }
	      
	     if(!InAppConsoli.Instance.isAdPurchased())
	     {
			ConsoliAds.Instance.ShowBanner(0);
			ConsoliAds.Instance.ShowInterstitial(1);
	     }
      }

	  public void LevelCompleted()
	  {
	      if(GameConstants.isGameOver)
		  	return;

	      GameConstants.isGameOver = true;
	      if(GameConstants.LEVELNO < GameConstants.MAX_MISSIONS && GameConstants.LEVELNO == PlayerPrefs.GetInt(GameConstants.LevelNoPref, 1))
			  PlayerPrefs.SetInt(GameConstants.LevelNoPref, GameConstants.LEVELNO + 1);

	      StartCoroutine(LevelCompleteCo(WaitBeforeLC));  	

	      if(PlayerStatsManager.instance != null)
	          PlayerStatsManager.instance.playerStats.heistCompletes += 1;

	      if(EXPManager.instance != null)
	      {
	      	EXPManager.instance.AddXP(1050);
	      	EXPManager.instance.SaveXPManager();
	      }
	  }

	  public void Pause()
	  {
	  	ButtonClickAudioSource.Play();
		  MuteAllAudio();
		  if(GamePlaySound != null)
		      GamePlaySound.Pause();
		  Time.timeScale = 0;
		  PauseDLG.SetActive(true);
	  }

	  public void ComboScreenPress()
          {
                MuteAllAudio();
                if(GamePlaySound != null)
                    GamePlaySound.Pause();
                Time.timeScale = 0;
		directGameply = true;

          }

	  public void Restart()
	  {
		  Loading.SetActive(true);
		  ButtonClickAudioSource.Play();
		  Time.timeScale = 1;
		  PlayerStatsManager.instance.playerStats.heistAttempts++;
		  if(!GameConstants.isGameOver && !InAppConsoli.Instance.isAdPurchased())
		  {
			ConsoliAds.Instance.ShowInterstitial(1);
		  }
		  UnMuteAllAudio();

		  if(GameConstants.DemoMissionPlaying)
		  {
		  	PlayerPrefs.SetInt(GameConstants.DemoPref, 1);
		  	GameConstants.DemoMissionPlaying = false;
		  }
		mManagers.mHeadshotManager.headCount = 0;

		ConsoliAds.Instance.HideBanner();

		SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
	  }
	  public void Resume()
	  {
		  UnMuteAllAudio();
		  ButtonClickAudioSource.Play();
		  GamePlaySound.Play();
		  ShowControlls();
		  if(MiniMap != null)
			  MiniMap.SetActive(true);
		  PauseDLG.SetActive(false);
		  Time.timeScale = 1;
	  }
		

	  public void Home()
	  {
		  Loading.SetActive(true);
		  ButtonClickAudioSource.Play();
		  Time.timeScale = 1;
		mManagers.mHeadshotManager.headCount = 0;
		  if(!GameConstants.isGameOver)
		  {
		  	if(PlayerStatsManager.instance != null)
		  	  PlayerStatsManager.instance.playerStats.heistAttempts++;
		  	if (!InAppConsoli.Instance.isAdPurchased())
				{
					ConsoliAds.Instance.ShowInterstitial(1);
				}
		  }
		      SceneManager.LoadScene("safeHouse");
	  }

	  public void RateUs()
	  {
	  	ButtonClickAudioSource.Play();
	  	Application.OpenURL("https://play.google.com/store/apps/details?id="+GameConstants.PACKAGE_NAME+"&hl=en");
	  	PlayerPrefs.SetInt("rateus", -1);
	  	PlayerPrefs.Save();
	  	RateUSDLG.SetActive(false);
	  }

	  public void RateUsLater()
	  {
	  	ButtonClickAudioSource.Play();
	  	RateUSDLG.SetActive(false);
	  }
	  public void Next()
	  {
		  ButtonClickAudioSource.Play();
		  Loading.SetActive(true);
		  GameConstants.LEVELNO++;
		  if(GameConstants.LEVELNO >= GameConstants.MAX_MISSIONS)
		  	GameConstants.LEVELNO =  GameConstants.MAX_MISSIONS;

		mManagers.mHeadshotManager.headCount = 0;

		ConsoliAds.Instance.HideBanner();

		Time.timeScale = 1;
		
		if(GameConstants.LEVELNO <= GameConstants.MAX_MISSIONS)
		    SceneManager.LoadScene("gameplay");
		else
		    SceneManager.LoadScene("safeHouse");
	  }
	  
	  public void Fade(float duration, FadeType fadeType)
	  {
	  	StartCoroutine(FadeInRoutine(duration * 2, fadeType));
	  }

	  public void Fade(float duration)
	  {
	  	StartCoroutine(FadeInRoutine(duration * 2, FadeType.Auto));
	  }

	  public IEnumerator FadeInRoutine(float duration, FadeType type)
	  {
	  	float time = 0f;
	  	switch(type)
	  	{
	  		case FadeType.In :
	  					{
		  					Color tempColor = FadePanel.color;
		  					tempColor.a = 0;
		  					FadePanel.color =tempColor;
		  					FadePanel.gameObject.SetActive(true);
		  					time = 0f;
		  					while(time <= duration)
		  					{
		  						time += Time.deltaTime;
		  					    tempColor.a = (1 / duration) * time;
		  					    FadePanel.color = tempColor;
		  					    yield return new WaitForFixedUpdate();
		  					}
	  					    break;
	  					}
	  		case FadeType.Out: 
	  					{
		  					Color tempColor = FadePanel.color;
		  					tempColor.a = 1;
		  					FadePanel.color =tempColor;
		  					FadePanel.gameObject.SetActive(true);
		  					time = 0f;
		  					while(time <= duration)
		  					{
		  						yield return new WaitForEndOfFrame();
		  						time += Time.deltaTime;
		  					    tempColor.a =1- (1 / duration) * time;
		  					    FadePanel.color = tempColor;
		  					    if(tempColor.a < 0.4f)
		  					       break; 
		  					}
		  					FadePanel.gameObject.SetActive(false);
	  					    break;
	  					}
	  	    case FadeType.Auto:
	  					{
	  						yield return StartCoroutine(FadeInRoutine(duration, FadeType.Out));
	  					    break;
	  					}
	  	}

	  	yield return null;
	  }
	}
}
