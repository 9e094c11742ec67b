/*
 * Drives the in-game HUD and menu panels of a Unity scene and passes touch controls to the
 * vehicle's VehicleControl component. Start finds GameManager and the object named "Bus1" by name,
 * so every driving call depends on Start having run and on that object existing. Acceleration is
 * latched: Accelerate sets canAccel, and Update then calls MoveForward every frame until Idle or
 * isBrake clears it. Confirmation buttons slide in and out with paired tweens chosen by the
 * clicked button's tag. Pause, resume, home, restart and next-level handlers set Time.timeScale
 * and load scenes, and NextLevel advances saved progress in a delayed coroutine before loading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class UIManager : MonoBehaviour {
	private GameManager gm; 
	GameObject Car;
	public GameObject rateDialogue;
	
	public GameObject carrr;
	public GameObject gameplayUIPanel;
	public GameObject PauseUIPanel;
	public GameObject LevelFailPanel;
	public GameObject LevelPassPanel;
	
	public GameObject Volrotatepanel;
	public GameObject SureHomeRotatePanel;
	public GameObject RestartRotatePanel;
	public GameObject GoHomeBtn;
	public GameObject GoRestartBtn;
	public GameObject GoHomeSuccessBtn;
	public GameObject GoNextLevelSuccessBtn;
	public GameObject GoHomeFailBtn;
	public GameObject GoRetryFailBtn;
	/// <summary>
	/// Guards wait() so that a second run, after a load has started, neither advances saved
	/// progress again nor starts another load.
	/// </summary>
	private bool isLoading;
	
	public GameObject SureHomeSuccessRotatePanel;
	public GameObject SureNextSuccessRotatePanel;
	public GameObject SureHomeFailRotatePanel;
	public GameObject SureRetryFailRotatePanel;
	/// <summary>
	/// Set by Accelerate and cleared by Idle and isBrake; because Update reads it every frame,
	/// forward drive lasts as long as the button is held rather than once per press.
	/// </summary>
	private bool canAccel;
	// Use this for initialization
	void Start () {
		gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		// The car is found by the exact name "Bus1"; if no object has that name, Car is null and
		// every driving, volume and pause call fails at GetComponent.
		Car = GameObject.Find("Bus1");
		FeedBackDialogue ();
	}
	
	// Update is called once per frame
	void Update () {
		if (canAccel)
		{
			// Runs once per frame while the flag is set, so forward drive is applied continuously
			// rather than once per press.
			Car.GetComponent<VehicleControl>().MoveForward();
		}
	}
	
	public void Accelerate()
	{
		print ("ACCELERATE");
		canAccel = true;
		
	}
	
	public void Idle()
	{
		canAccel = false;
		Car.GetComponent<VehicleControl>().Idle();
	}
	
	public void Brake()
	{
		Car.GetComponent<VehicleControl>().Brake();
	}
	
	public void HandBrake()
	{
		Car.GetComponent<VehicleControl>().HandBrake();
	}
	
	/// <summary>
	/// true stops accelerating and holds the car with the hand brake; false lets it go.
	/// </summary>
	public void isBrake(bool hold)
	{
		// Clearing the flag first stops Update from driving forward in the same frame that the
		// brake or idle is applied.
		canAccel = false;
		if (hold)
			HandBrake();
		else
			Idle();
	}
	
	public void NOS()
	{
		Car.GetComponent<VehicleControl>().NOS();
	}
	
	public void NOSOff()
	{
		Car.GetComponent<VehicleControl>().NOSOff();
	}
	
	/// <summary>
	/// Does nothing for an unknown tag. For each known tag it plays that panel's rotation tween
	/// forward, slides its confirmation button in, and fades the button to full alpha over 0.2
	/// seconds. DownButtonPressed reverses each branch.
	/// </summary>
	public void UpButtonPressed(GameObject clickedButton)
	{
		if(clickedButton.tag=="volume")
		{
			Volrotatepanel.GetComponent<TweenRotation>().PlayForward();
			// Sound 0 means muted; ResumeButtonPressed restarts the engine audio only when Sound
			// is 1.
			PlayerPrefs.SetInt("Sound",0);
			Car.GetComponent<AudioSource>().Stop();
		}
		else if(clickedButton.tag=="homePause")
		{
			SureHomeRotatePanel.GetComponent<TweenRotation>().PlayForward();
			GoHomeBtn.GetComponent<TweenPosition>().PlayForward();
			GoHomeBtn.GetComponent<Image>().CrossFadeAlpha(1,0.2f,true);
		}
		else if(clickedButton.tag=="restartPause")
		{
			RestartRotatePanel.GetComponent<TweenRotation>().PlayForward();
			GoRestartBtn.GetComponent<TweenPosition>().PlayForward();
			GoRestartBtn.GetComponent<Image>().CrossFadeAlpha(1,0.2f,true);
		}
		else if(clickedButton.tag=="homePass")
		{
			SureHomeSuccessRotatePanel.GetComponent<TweenRotation>().PlayForward();
			GoHomeSuccessBtn.GetComponent<TweenPosition>().PlayForward();
			GoHomeSuccessBtn.GetComponent<Image>().CrossFadeAlpha(1,0.2f,true);
		}
		else if(clickedButton.tag=="NextPass")
		{
			SureNextSuccessRotatePanel.GetComponent<TweenRotation>().PlayForward();
			GoNextLevelSuccessBtn.GetComponent<TweenPosition>().PlayForward();
			GoNextLevelSuccessBtn.GetComponent<Image>().CrossFadeAlpha(1,0.2f,true);
		}
		else if(clickedButton.tag=="homeFail")
		{
			SureHomeFailRotatePanel.GetComponent<TweenRotation>().PlayForward();
			GoHomeFailBtn.GetComponent<TweenPosition>().PlayForward();
			GoHomeFailBtn.GetComponent<Image>().CrossFadeAlpha(1,0.2f,true);
		}
		else if(clickedButton.tag=="restartFail")
		{
			SureRetryFailRotatePanel.GetComponent<TweenRotation>().PlayForward();
			GoRetryFailBtn.GetComponent<TweenPosition>().PlayForward();
			GoRetryFailBtn.GetComponent<Image>().CrossFadeAlpha(1,0.2f,true);
		}
		
	}
	
	public void DownButtonPressed(GameObject clickedButton)
	{
		if(clickedButton.tag=="volume")
		{
			Volrotatepanel.GetComponent<TweenRotation>().PlayReverse();
			// Unmuting stores 1 but does not restart the car's audio here; playback returns only
			// on the next ResumeButtonPressed.
			PlayerPrefs.SetInt("Sound",1);
		}
		else if(clickedButton.tag=="homePause")
		{
			SureHomeRotatePanel.GetComponent<TweenRotation>().PlayReverse();
			GoHomeBtn.GetComponent<TweenPosition>().PlayReverse();
			GoHomeBtn.GetComponent<Image>().CrossFadeAlpha(0,0.2f,true);
		}
		else if(clickedButton.tag=="restartPause")
		{
			RestartRotatePanel.GetComponent<TweenRotation>().PlayReverse();
			GoRestartBtn.GetComponent<TweenPosition>().PlayReverse();
			GoRestartBtn.GetComponent<Image>().CrossFadeAlpha(0,0.2f,true);
		}
		else if(clickedButton.tag=="homePass")
		{
			SureHomeSuccessRotatePanel.GetComponent<TweenRotation>().PlayReverse();
			GoHomeSuccessBtn.GetComponent<TweenPosition>().PlayReverse();
			GoHomeSuccessBtn.GetComponent<Image>().CrossFadeAlpha(0,0.2f,true);
		}
		else if(clickedButton.tag=="NextPass")
		{
			SureNextSuccessRotatePanel.GetComponent<TweenRotation>().PlayReverse();
			GoNextLevelSuccessBtn.GetComponent<TweenPosition>().PlayReverse();
			GoNextLevelSuccessBtn.GetComponent<Image>().CrossFadeAlpha(0,0.2f,true);
		}
		else if(clickedButton.tag=="homeFail")
		{
			SureHomeFailRotatePanel.GetComponent<TweenRotation>().PlayReverse();
			GoHomeFailBtn.GetComponent<TweenPosition>().PlayReverse();
			GoHomeFailBtn.GetComponent<Image>().CrossFadeAlpha(0,0.2f,true);
		}
		else if(clickedButton.tag=="restartFail")
		{
			SureRetryFailRotatePanel.GetComponent<TweenRotation>().PlayReverse();
			GoRetryFailBtn.GetComponent<TweenPosition>().PlayReverse();
			GoRetryFailBtn.GetComponent<Image>().CrossFadeAlpha(0,0.2f,true);
		}	
	}
	
	public void PauseButtonPressed()
	{
		gameplayUIPanel.SetActive(false);
		PauseUIPanel.GetComponent<TweenScale>().PlayForward();
		Car.GetComponent<AudioSource>().Stop();
		// A timeScale of 0 freezes physics and time-based motion. The resume, home, restart and
		// next-level paths each set it back to 1, so a new scene does not start frozen.
		Time.timeScale = 0;
		//call the interstitial ad
		AlternateAdCall.CallInterstitialAd("Pause");
		
	}
	
	public void ResumeButtonPressed()
	{
		gameplayUIPanel.SetActive(true);
		PauseUIPanel.GetComponent<TweenScale>().PlayReverse();
		// PlayerPrefs.GetInt returns 0 for a key that was never set, so audio stays off after
		// resume until the player has unmuted once.
		if (PlayerPrefs.GetInt("Sound") == 1) {
			Car.GetComponent<AudioSource>().Play();
		}
		Time.timeScale = 1;
	}
	
	public void HomeButtonPressed()
	{
		Time.timeScale = 1;
		print ("Home Button ");
		Application.LoadLevel (0);
	}
	
	
	public void RestartButtonPressed()
	{
		Time.timeScale = 1;
		Application.LoadLevel (Application.loadedLevel);
	}
	
	public void NextLevel()
	{
		
		Time.timeScale = 1;
		print ("level ?? " + (PlayerPrefs.GetInt ("CurrentLevel")+1));	
		
		AlternateAdCall.CallInterstitialAd("LevelSelection");
		
		// Progress and loading wait in the coroutine, so the interstitial call happens first.
		StartCoroutine(wait());
	}
	
	IEnumerator wait()
	{
		// WaitForSeconds counts scaled time, so it would never finish at timeScale 0; NextLevel
		// sets timeScale to 1 before starting this coroutine.
		yield return new WaitForSeconds(1);
		if(isLoading)
			yield break;
		// CurrentLevel counts up to 6. For example, 5 becomes 6, but at 6 it stays and
		// CurrentScene advances instead. CurrentScene is capped at 5: 4 becomes 5, and 5 stays
		// unchanged.
		if (PlayerPrefs.GetInt ("CurrentLevel") + 1 <= 6) {
			PlayerPrefs.SetInt ("CurrentLevel", PlayerPrefs.GetInt ("CurrentLevel") + 1);
		} 
		else{
			if(PlayerPrefs.GetInt ("CurrentScene")+1 < 6)
				PlayerPrefs.SetInt("CurrentScene",PlayerPrefs.GetInt("CurrentScene")+1);
		}
		if(!isLoading)
		{
			isLoading = true;
			// Scene indexes 11 and above return to scene 0 instead of fading into loadedLevel+1.
			if(Application.loadedLevel >=11)
			{
				Application.LoadLevel (0);
			}else{
			AutoFade.LoadLevel (Application.loadedLevel+1, 0.5f, 0.5f, Color.black);
			}
		}
 	}
	
	void FeedBackDialogue()
	{
		// The rate dialogue appears only in scene index 10, once saved CurrentLevel is at least 3.
		if (Application.loadedLevel==10 && PlayerPrefs.GetInt ("CurrentLevel") >= 3)
		{
			rateDialogue.SetActive(true);
			
		}
	}
	
	public void BtnNotnowClicked()
	{
		rateDialogue.SetActive(false);
	}
	
	public void BtnFeedBackClicked()
	{	
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.cranesimulator");
		
	}
	
	/// <summary>
	/// Hides the driving controls without pausing time or audio.
	/// </summary>
	public void DisableGamePlayUI()
	{
		gameplayUIPanel.SetActive(false);
	}
	
	public void EnableGameplayUI()
	{
		gameplayUIPanel.SetActive(true);
	}
}
