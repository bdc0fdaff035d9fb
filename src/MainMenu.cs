/*
 * Sets up the main menu when it loads: it restores normal frame rate, time scale and audio, and it
 * shows a bottom banner and an interstitial only while the RemoveAds preference is 0. Button
 * handlers log GameAnalytics progression events, load scene 2, open links, start or restore
 * purchases, quit, or show the leaderboard.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class MainMenu : MonoBehaviour {
	[Header("UI Panels")]
	public GameObject RateUs;
	public GameObject ExitDialog;

	private bool ifScene = false;
	private string sceneName = "BusSelection";

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
		// Time scale and listener pause are global, so a paused state left by an earlier scene
		// would otherwise carry into the menu.
		Time.timeScale = 1;
		AudioListener.pause = false;
		ConsoliAds.Instance.HideBanner ();
		// Ads start hidden and are turned back on just below, for players who have not bought ad
		// removal.
		ConsoliAds.Instance.hideAds = true;

		if (Preferences.Instance.RemoveAds == 0) 
		{
			ConsoliAds.Instance.hideAds = false;
			ConsoliAds.Instance.ShowBanner (AdPosition.BOTTOM);
			ConsoliAds.Instance.ShowInterstitial (0);
		}
	}
		
	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.Android)
		{
			// GetKey stays true while Escape is held, so the dialog is reactivated every frame;
			// this has no extra effect.
			if(Input.GetKey(KeyCode.Escape))
			{
				ExitDialog.SetActive (true);
			}
		}
	}



	public void PrivacyPolicy(string url)
	{
		Application.OpenURL (url);
	}

	public void PlayBtn()
	{
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Undefined, "Play Btn Clicked");
		SceneManager.LoadScene (2);
	}

	public void Exit()
	{
		Application.Quit ();
	}

	public void MoreFunBtn()
	{
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Undefined, "More Fun Btn Clicked");
		Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
	}

	public void RemoveAdsUp()
	{
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Undefined, "Remove Ads Btn Clicked");
		PurchaseController.Instance.BuyProduct (0);
	}

	public void RestorePurchases()
	{
		PurchaseController.Instance.RestorePurchases ();
	}

	public void OnShowLeaderBoard()
	{
		Social.ShowLeaderboardUI ();
	}
}
