/*
 * Runs one level round: Awake picks the level number, Start shows or hides the timer, places the
 * player at that level's spawn point, activates its object, loads its objective count and time,
 * and on timed levels starts GameTimer once per second. Win and loss both go through OnLevelCheck,
 * which silences the scene, plays a jingle and starts OnLevelStatus; two seconds later that stops
 * all invokes, shows the complete or failed panel, unlocks the next level on a win, shows an
 * interstitial and freezes time. Loss is marked by the GameStatus string "Loose", held on
 * GameManager, and a rewarded video clears it. Pause, instruction and cinematic methods toggle
 * timeScale, audio, UI and cameras, while Retry, Next and MainMenu load scenes.
 */
using GameAnalyticsSDK;
using System.Collections;
using System.Collections.Generic;
using BravoBex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : SingletonPattern<LevelManager>{

	public AudioClip flyingSound;
	public AudioClip groundMoveSound;
	public bool usingBusSelection = false; //Changes in inspector

	[Header("Main Player", order = 1)]
	public GameObject PlayerMain;
	public RenderTexture rt;



	[Header("Game Dialogues")]
	public Game_Dialogues Game_Elements;

	[Header("SFX Objects")]
	public SFX_Objects SFX_Elements;

	[Header("Game Levels")]
	public Level_Data[] Levels;

	//Hidden
	[HideInInspector]
	public int Current;
	bool isTimerEnabled;
	GameObject player;
	public float LevelTime;
	/// <summary>
	/// OnLevelCheck treats zero or less as a win, and GameTimer stops counting down once it gets
	/// there.
	/// </summary>
	public  int Objectives;
	AudioSource[] allAudioSource;

	[Header("Debug Values")]
	[Range(1,10)] //Only For Debug Purpose
	public int StartLevel = 1; //Only For Debug Purpose
	public delegate void  Revive ();

	public static event Revive OnRevive;

	void OnEnable()
	{
		// Subscribed and unsubscribed in pairs, so a disabled manager gets no revive callbacks.
		ConsoliAds.onRewardedVideoAdShownEvent += onRewardedVideoAdShown;
	}

	void OnDisable()
	{
		ConsoliAds.onRewardedVideoAdShownEvent -= onRewardedVideoAdShown;
	}

	void onRewardedVideoAdShown()
	{
		// A rewarded revive adds 120 s, unfreezes time, clears the loss status and, on a timed
		// level, starts the countdown that OnLevelStatus stopped. OnLevelCheck then runs again
		// before listeners are told.
		LevelTime += 120;
		Time.timeScale = 1;
		Game_Elements.LevelFailed.SetActive (false);
		GameManager.Instance.GameStatus = string.Empty;
		if(isTimerEnabled) InvokeRepeating ("GameTimer", 0, 1);
		OnLevelCheck ();
		OnRevive ();
		Debug.Log("Sample: onRewardedVideoAdShown called");
	}

	public void showRewardedVideo()
	{
		ConsoliAds.Instance.ShowRewardedVideo(3);
	}


	void Awake()
	{
		// NextLevel sets SessionStatus to 1, so the incremented CurrentLevel survives the reload;
		// any other value replaces it with StartLevel.
		if (GameManager.Instance.SessionStatus != 1) 
			GameManager.Instance.CurrentLevel = StartLevel;

		Current = GameManager.Instance.CurrentLevel;
	}

	// Use this for initialization
	void Start () {

		GameManager.Instance.GameStatus = null;
	
		rt.DiscardContents ();

		if (Levels [Current - 1].isTimeBased)
		{
			isTimerEnabled = true;
			Game_Elements.Timer.SetActive (true);
		}
		else
		{
			isTimerEnabled = false;
			Game_Elements.Timer.SetActive (false);
		}

		Time.timeScale = 1;

		SpawnPlayer ();
				
		ActivateLevel ();

		// With zero delay the first tick comes at once and takes a second off, so a 90-second
		// level first shows 01:29.
		if(isTimerEnabled)
			InvokeRepeating ("GameTimer", 0, 1);

		ConsoliAds.Instance.HideBanner ();
		ConsoliAds.Instance.HideNativeAd ();

	}
	
	// Update is called once per frame
	void Update () {

		// Refreshed every frame, while SpawnPlayer in Start uses the inspector value.
		PlayerMain = Character.Instance.currentController;

		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKey (KeyCode.Escape))
			{
			}
		}
	}

	void SpawnPlayer(){

		if (usingBusSelection) {

			// vehcileNumber is one-based: vehicle 1 enables child 0.
			PlayerMain.transform.GetChild (BusSelection.vehcileNumber - 1).gameObject.SetActive (true);
			PlayerMain.transform.position = Levels [Current - 1].SpawnPoint.position; 
			PlayerMain.transform.rotation = Levels [Current - 1].SpawnPoint.rotation;
		
		} else {
			PlayerMain.transform.position = Levels [Current - 1].SpawnPoint.position; 
			PlayerMain.transform.rotation = Levels [Current - 1].SpawnPoint.rotation;
		}
	}
		

	void ActivateLevel()
	{
		Levels [Current-1].LevelObject.SetActive (true);
		Objectives = Levels [Current - 1].Objective;
		LevelTime = Levels [Current - 1].LevelTime;
	}


	//Show Instruction Panel
	public void ShowInstruction()
	{
			AudioListener.pause = true;

			Game_Elements.InstructionText.text = Levels [Current-1].Instruction;
			Game_Elements.Instruction_Panel.SetActive (true);

			Time.timeScale = 0;
	}

	public void ShowInstruction(string discription)
	{
		AudioListener.pause = true;

		Game_Elements.InstructionText.text = discription;
		Game_Elements.Instruction_Panel.SetActive (true);

		Time.timeScale = 0;

	}

	//Hide Instruction Panel
	public void HideInstruction(){

		AudioListener.pause = false;
		Time.timeScale = 1;

		Game_Elements.Instruction_Panel.SetActive (false);
	}

	//Timer Function
	void GameTimer()
	{
		// Counts down only while time is left, the level is not lost and objectives remain; 75
		// seconds shows as 01:15.
		if(LevelTime >= 0 &&  GameManager.Instance.GameStatus != "Loose" && Objectives > 0)
			LevelTime--;

		int minutes =(int) LevelTime / 60;  
		int seconds =(int) LevelTime % 60; 
		
		Game_Elements.Timer_txt.text = string.Format("{0:00}:{1:00}", minutes, seconds);

		// From 15 down to 1 second the text turns red and the countdown sound plays.
		if(LevelTime <= 15 && LevelTime > 0)
		{
			Game_Elements.Timer_txt.color = Color.red;
			SFX_Elements.CoundDownSFX.SetActive(true);
		}
		else if(LevelTime==0 && GameManager.Instance.GameStatus != "Loose" && Objectives>0)
		{
			GameManager.Instance.GameStatus = "Loose";
			SFX_Elements.CoundDownSFX.SetActive(false);
			OnLevelCheck();
		}
	}

	public void OnLevelCheck()
	{
		// The win is checked before the loss, so finishing the objectives wins even if the status
		// is "Loose".
		if(Objectives <= 0){
			
			SFX_Elements.Background_SFX.SetActive(false);
			StopAllSounds();
			SFX_Elements.FXAudioSource.PlayOneShot(SFX_Elements.LevelCompleteSFX);
			StartCoroutine(OnLevelStatus());

		}
		else if(GameManager.Instance.GameStatus == "Loose") {
			SFX_Elements.Background_SFX.SetActive(false);
			StopAllSounds();
			SFX_Elements.FXAudioSource.PlayOneShot(SFX_Elements.LevelFailedSFX);
			StartCoroutine(OnLevelStatus());

		}
	}

	IEnumerator OnLevelStatus()
	{
		
		// WaitForSeconds runs on scaled time, so a pause at timeScale 0 holds the result screen
		// back.
		yield return new WaitForSeconds (2);

		// Stops every invoke on this component, which includes GameTimer.
		CancelInvoke ();
		SFX_Elements.CoundDownSFX.SetActive (false);
		
		if(GameManager.Instance.GameStatus == "Loose") {
			Character.Instance.map.transform.parent.gameObject.SetActive (false);
			Game_Elements.LevelFailed.SetActive (true); 
			ShowAds(3);
		}
		else{
			
			UpdateLevel ();
			Character.Instance.map.transform.parent.gameObject.SetActive (false);
			// On the last level the final panel is shown in place of the normal complete panel.
			if(Current == Levels.Length)
				Game_Elements.FinalComplete.SetActive (true);
			else
				Game_Elements.LevelComplete.SetActive (true); 
			ShowAds(4);
		}
		
		Time.timeScale = 0;
	}

	void UpdateLevel()
	{
		// Unlocks the next level only when the current level is the highest unlocked one and not
		// the last; replaying level 2 with Level at 5 leaves it at 5.
		if (Current == Preferences.Instance.Level && Current < Levels.Length)
			Preferences.Instance.Level++;
	}

	void ShowAds(int sequence)
	{
			// Interstitials show only while RemoveAds is 0.
			if(Preferences.Instance.RemoveAds == 0)
			ConsoliAds.Instance.ShowInterstitial (sequence);
	}

	public void PauseGame()
	{
		ShowAds (2);

			Time.timeScale = 0;
			Character.Instance.map.transform.parent.gameObject.SetActive (false);
			AudioListener.pause = true;
			GameAnalytics.NewProgressionEvent (GAProgressionStatus.Undefined,"Pause Btn Clicked");
	}

	public void ResumeGame()
	{
		Time.timeScale = 1;
		Character.Instance.map.transform.parent.gameObject.SetActive (true);
		AudioListener.pause = false;
	}

	public void RetryLevel()
	{	
		Game_Elements.LoadingScreen.SetActive (true);
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Undefined,"Retry Btn Clicked");
		Application.LoadLevel (Application.loadedLevel);
	}

	public void NextLevel(){

		// Does nothing on the last level.
		if (Current != Levels.Length) {
			GameManager.Instance.CurrentLevel++;
			GameManager.Instance.SessionStatus = 1;
			Game_Elements.LoadingScreen.SetActive (true);
			Application.LoadLevel (Application.loadedLevel);
		}
	}

	public void MainMenu()
	{
		Game_Elements.LoadingScreen.SetActive (true);
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Undefined,"Menu Btn Clicked");

		// Loads the scene at build index 1.
		Application.LoadLevel (1);
	}



	void StopAllSounds()
	{
		// Every AudioSource is disabled, including FXAudioSource, which is then turned back on so
		// the jingle can play.
		allAudioSource = FindObjectsOfType<AudioSource> ();

		for (int i = 0; i < allAudioSource.Length; i++) {
			allAudioSource [i].enabled = false;
		}

		SFX_Elements.FXAudioSource.enabled = true;
	}

	public void OnShowLeaderBoard(){
		Social.ShowLeaderboardUI ();

	}
	
	public void OnAddScoreToLeaderBorad(){

		// The score is reported only when online and signed in, and a failed report is only
		// logged.
		if (Application.internetReachability != NetworkReachability.NotReachable && Social.localUser.authenticated) {
			Social.ReportScore(Preferences.Instance.Score, GameManager.Instance.leaderBoardID,(bool success) => {
				if (success) {
					
				} else {
					Debug.Log ("Update Score Fail");
				}
				
			});
		}

	}

	/// <summary>
	/// StartGamePlay below undoes this: it turns the UIs and cameras back on and hides the
	/// cinematics object.
	/// </summary>
	public void StopGamePlay()
	{
		for (int i = 0; i < Game_Elements.UIs.Length; i++) {
			Game_Elements.UIs [i].enabled = false;
		}

		for (int i = 0; i < Game_Elements.cameras.Length; i++) {
			Game_Elements.cameras [i].SetActive (false);
		}
			
		Game_Elements.cinematics.SetActive (true);

	}

	public void StartGamePlay()
	{
		for (int i = 0; i < Game_Elements.UIs.Length; i++) {
			Game_Elements.UIs [i].enabled = true;
		}

		for (int i = 0; i < Game_Elements.cameras.Length; i++) {
			Game_Elements.cameras [i].SetActive (true);
		}

		Game_Elements.cinematics.SetActive (false);

	}
}
