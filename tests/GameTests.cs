/*
 * Drives the game through the example's Level builder and its text acts, then checks object state,
 * PlayerPrefs values and printed output. Play routes Console to a fresh StringWriter, sets
 * timeScale to 1 and builds a level; More feeds further lines to the same level and returns
 * everything printed so far. Because the engine and billing classes keep static state, tests run
 * one at a time, and PlayerPrefs is never cleared, so each test that depends on a value sets it
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OnePF;
using TorlaRa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Kept static so that a test calling the purchase code outside Play can still read what was
	/// printed.
	/// </summary>
	static StringWriter output;

	// Builds the level with the example's builder and plays the input lines; returns what was printed.
	static string Play(int level, string lines)
	{
		output = new StringWriter();
		Console.SetOut(output);
		// Time.timeScale is static and a pause leaves it at 0, so each build sets it back to 1.
		Time.timeScale = 1;
		Level.Build(level);
		return More(lines);
	}

	// Plays more lines in the level that is running.
	static string More(string lines)
	{
		Level.Play(new StringReader(lines));
		return output.ToString();
	}

	static GameObject Get(string name) => Level.objects[name];
	static float Speed() => Get("Bus1").GetComponent<VehicleControl>().speed;
	static float Z() => Get("Bus1").transform.position.z;

	[Fact]
	public void StartFollowsInputAndAnswersLinesItCannotFollow()
	{
		// "wait 2" runs 120 frames of accelerating; the pattern takes any z from 10 to just under
		// 20 at x and y 0, and "Nowhere Idle" fails because no object has that name.
		string output = Play(1, "UIController Accelerate\nwait 2\nshow Bus1\nNowhere Idle\n");
		Assert.Contains("ACCELERATE", output);
		Assert.Matches(@"Bus1 active=True position=\(0, 0, 1\d\.\d+\)", output);
		Assert.Contains("can't follow 'Nowhere Idle': no such object shown: Nowhere", output);
	}

	[Fact]
	public void HomeLoadsLevelZeroAndSetsTimeScaleBack()
	{
		Play(3, "UIController PauseButtonPressed\nUIController HomeButtonPressed\nwait 0.1\n");
		// Home loads level 0 and puts timeScale back at 1, although pausing had set it to 0.
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void RestartLoadsTheSameLevelAnew()
	{
		Play(3, "UIController Accelerate\nwait 1\nUIController RestartButtonPressed\nwait 0.1\n");
		Assert.Equal(3, Application.loadedLevel);
		// The restart removes UIController, so the next frame builds the scene anew and the fresh
		// bus stands at z 0 again.
		Assert.Equal(0, Z());
	}

	[Fact]
	public void GameplayUIGoesOffAndOn()
	{
		Play(1, "UIController DisableGamePlayUI\n");
		Assert.False(Get("GameplayUI").activeSelf);
		More("UIController EnableGameplayUI\n");
		Assert.True(Get("GameplayUI").activeSelf);
	}

	[Fact]
	public void BusAcceleratesRollsBrakesAndStops()
	{
		Play(1, "UIController Accelerate\nwait 2\n");
		float cruise = Speed();
		// Acceleration 6 less rolling drag 1 is a net gain of about 5 per second, so 2 s give a
		// speed near 10 and a z near 10, both above 5.
		Assert.True(cruise > 5 && Z() > 5);
		More("UIController Idle\nwait 1\n");
		// Idling for 1 s takes off about 1 at rolling drag 1, so the speed stays between 1 and
		// cruise minus 0.5.
		Assert.InRange(Speed(), 1, cruise - 0.5f);
		More("UIController Brake\nwait 2\n");
		// Braking at 12 per second for 2 s removes up to 24, more than the cruise speed, and the
		// speed is clamped at 0.
		Assert.Equal(0, Speed());
		More("UIController Idle\nUIController NOS\nUIController Accelerate\nwait 2\n");
		// NOS raises acceleration to 9 and top speed to 30, so 2 s from rest reach about 16, above
		// cruise plus 2.
		Assert.True(Speed() > cruise + 2);
		More("UIController Idle\nUIController HandBrake\nwait 0.1\n");
		// The hand brake sets speed to 0 in each Update until Idle releases it.
		Assert.Equal(0, Speed());
	}

	[Fact]
	public void DumpZoneHoldsTheBusForOneSecond()
	{
		Play(5, "UIController Accelerate\nwait 1\nenter DumpZone\nUIController Accelerate\nwait 0.5\n");
		// held is z after 0.5 s in the zone; at 0.9 s it is unchanged, and after 1.1 s
		// accelerating moves the bus again.
		float held = Z();
		More("wait 0.4\n");
		Assert.Equal(held, Z());
		More("wait 0.2\nUIController Accelerate\nwait 0.5\n");
		Assert.True(Z() > held);
	}

	[Fact]
	public void ParkingFillsTheImageThenEndsAsTheLevelSays()
	{
		Play(1, "enter ParkingZone\nwait 1.5\n");
		// After 1.5 s in the zone the fill is about half, so a full fill takes about 3 s, which is
		// why the other cases wait 3.1.
		Assert.InRange(Get("ParkingImage").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
		Assert.False(Get("LevelPassPanel").activeSelf);

		// In level 2 a full fill shows the driver, switches off the camera's scripts and does not
		// pass the level; the camera then moves on, and after a further 8.5 s level 3 is loaded.
		Play(2, "enter ParkingZone\nwait 3.1\n");
		Assert.True(Get("Driver").activeSelf);
		Assert.False(Get("LevelPassPanel").activeSelf);
		Assert.All(Get("Main Camera").GetComponents<MonoBehaviour>(), script => Assert.False(script.enabled));
		More("wait 1\n");
		Assert.True(Get("Main Camera").transform.position.z > -9);
		More("wait 7.5\n");
		Assert.Equal(3, Application.loadedLevel);

		// In level 4 a full fill changes to the excavator: joystick on, gameplay UI and marker
		// off, and the bus frozen at ExcavatorPosition facing 90 degrees.
		Play(4, "enter ParkingZone\nwait 3.1\n");
		Assert.True(Get("Joystick").activeSelf);
		Assert.False(Get("GameplayUI").activeSelf);
		Assert.False(Get("ParkingMarker").activeSelf);
		Assert.False(Get("LevelPassPanel").activeSelf);
		var bus = Get("Bus1");
		Assert.Equal(RigidbodyConstraints.FreezeAll, bus.GetComponent<Rigidbody>().constraints);
		Assert.Equal(new Vector3(30, 0, 30), bus.transform.position);
		Assert.Equal(90, bus.transform.eulerAngles.y);
		More("UIController Accelerate\nwait 1\n");
		// Accelerate no longer moves the bus, because VehicleControl skips moving a body frozen
		// with FreezeAll.
		Assert.Equal(new Vector3(30, 0, 30), bus.transform.position);
		Assert.True(Get("Main Camera").transform.position.x > 1);
	}

	[Fact]
	public void ParkingInAnOrdinaryLevelPassesIt()
	{
		Play(1, "enter ParkingZone\nwait 3.1\n");
		Assert.False(Get("GameplayUI").activeSelf);
		Assert.True(Get("LevelPassPanel").activeSelf);
		Assert.False(Get("ParkingImage").activeSelf);
	}

	[Fact]
	public void NextLevelCountsProgressThenFadesIn()
	{
		// From level 1 with CurrentLevel 6 and CurrentScene 2, CurrentLevel stays 6, CurrentScene
		// rises to 3 and level 2 loads after the wait.
		PlayerPrefs.SetInt("CurrentLevel", 6);
		PlayerPrefs.SetInt("CurrentScene", 2);
		string output = Play(1, "UIController NextLevel\nwait 1.6\n");
		Assert.Contains("Interstitial ad: LevelSelection", output);
		Assert.Equal(6, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(3, PlayerPrefs.GetInt("CurrentScene"));
		Assert.Equal(2, Application.loadedLevel);

		PlayerPrefs.SetInt("CurrentLevel", 2);
		// From level 11 with CurrentLevel 2, CurrentLevel becomes 3 and level 0 is loaded.
		Play(11, "UIController NextLevel\nwait 1.1\n");
		Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(0, Application.loadedLevel);

		// A second tap before the wait ends counts and loads nothing more.
		Play(1, "UIController NextLevel\nwait 0.2\nUIController NextLevel\nwait 1.6\n");
		// CurrentLevel was 3 after the case before, so 4 shows a single count for the two taps.
		Assert.Equal(4, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void RatingDialogueShowsInLevelTenOnceThirdLevelIsReached()
	{
		PlayerPrefs.SetInt("CurrentLevel", 2);
		// With CurrentLevel 2 the dialogue stays hidden in level 10; with 3 it shows.
		Play(10, "wait 0.1\n");
		Assert.False(Get("RateDialogue").activeSelf);
		PlayerPrefs.SetInt("CurrentLevel", 3);
		Play(10, "wait 0.1\n");
		Assert.True(Get("RateDialogue").activeSelf);
		string output = More("UIController BtnFeedBackClicked\nUIController BtnNotnowClicked\n");
		// Feedback goes through OpenURL, which only prints the address; Not now then hides the
		// dialogue.
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.cranesimulator", output);
		Assert.False(Get("RateDialogue").activeSelf);
	}

	[Fact]
	public void ConfirmationPanelTurnsAndItsButtonSlidesAndFadesInThenBack()
	{
		// Half a second of unscaled time is more than the tweens' 0.3 s, so each ends exactly at
		// its to value: 90 degrees and position 0.
		Play(1, "UIController UpButtonPressed homePause\nwait 0.5\n");
		Assert.Equal(90, Get("SureHomeRotatePanel").transform.localEulerAngles.z);
		Assert.Equal(new Vector3(0, 0, 0), Get("GoHomeBtn").transform.localPosition);
		Assert.Equal(1, Get("GoHomeBtn").GetComponent<Image>().alpha);
		More("UIController DownButtonPressed homePause\nwait 0.5\n");
		Assert.Equal(0, Get("SureHomeRotatePanel").transform.localEulerAngles.z);
		Assert.Equal(new Vector3(0, -100, 0), Get("GoHomeBtn").transform.localPosition);
		Assert.Equal(0, Get("GoHomeBtn").GetComponent<Image>().alpha);

		// GameplayUI is none of the tags in the builder's table, so no panel turns and nothing
		// throws.
		string output = More("UIController UpButtonPressed GameplayUI\nwait 0.5\n");
		Assert.Equal(0, Get("SureHomeRotatePanel").transform.localEulerAngles.z);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void VolumeButtonMutesAndUnmutes()
	{
		Play(1, "UIController UpButtonPressed volume\nwait 0.5\n");
		// Up on volume stores Sound 0 and stops the bus's sound; down stores 1.
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
		Assert.False(Get("Bus1").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(90, Get("Volrotatepanel").transform.localEulerAngles.z);
		More("UIController DownButtonPressed volume\nwait 0.5\n");
		Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
		Assert.Equal(0, Get("Volrotatepanel").transform.localEulerAngles.z);
	}

	[Fact]
	public void PauseStopsTheGameWhileThePanelScalesInAndResumeGoesOn()
	{
		PlayerPrefs.SetInt("Sound", 0);
		// Sound 0 is set first so that resuming leaves the sound off; with Sound 1 the last step
		// expects it playing again.
		string output = Play(1, "UIController Accelerate\nwait 1\nUIController PauseButtonPressed\nwait 0.1\n");
		float paused = Z();
		More("wait 0.5\n");
		Assert.Contains("Interstitial ad: Pause", output);
		Assert.Equal(0, Time.timeScale);
		// With timeScale 0, deltaTime is 0 and the bus stays put, while the panel's tween runs on
		// unscaled time and still reaches scale 1.
		Assert.Equal(paused, Z());
		Assert.Equal(new Vector3(1, 1, 1), Get("PausePanel").transform.localScale);
		Assert.False(Get("GameplayUI").activeSelf);
		Assert.False(Get("Bus1").GetComponent<AudioSource>().isPlaying);

		More("UIController ResumeButtonPressed\nwait 0.5\n");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Get("GameplayUI").activeSelf);
		Assert.Equal(new Vector3(0, 0, 0), Get("PausePanel").transform.localScale);
		Assert.False(Get("Bus1").GetComponent<AudioSource>().isPlaying);
		Assert.True(Z() > paused);

		PlayerPrefs.SetInt("Sound", 1);
		More("UIController PauseButtonPressed\nUIController ResumeButtonPressed\n");
		Assert.True(Get("Bus1").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void SticksTurnTheArmsUpToTheirWindowsAndNotInsideTheDeadZone()
	{
		string output = Play(4, "drag RightStick 600 100\nenter ParkingZone\nwait 3.1\ndrag RightStick 530 100\nwait 0.5\n");
		// The first drag comes before parking, while the sticks' parent is inactive, so Find
		// cannot reach RightStick.
		Assert.Contains("no such object shown: RightStick", output);
		// A drag to 530 is 0.3 of the radius from the centre at 500, and the body does not turn.
		Assert.Equal(0, Get("ExcavatorBody").transform.eulerAngles.y);
		// A drag to 600 gives an axis of 1; half a second turns the body to about 32 degrees, and
		// the release stops it there.
		More("drag RightStick 600 100\nwait 0.5\nrelease RightStick\nwait 0.5\n");
		Assert.InRange(Get("ExcavatorBody").transform.eulerAngles.y, 31, 33);

		More("drag LeftStick 200 100\nwait 1\n");
		// The left stick at 200 is a full radius from its centre at 100; after 1 s the short arm,
		// which started at 340, reads between 0.5 and 1.5.
		Assert.InRange(Get("ShortArm").transform.eulerAngles.x, 0.5f, 1.5f);
	}

	[Fact]
	public void DumpZoneRunsOnceWithDustWaterAndTheTruck()
	{
		Play(5, "wait 0.1\n");
		// Before entry, dust and water are off; one entry turns both on, plays the truck's
		// animation, sets the GameManager flag and disables the zone's collider.
		Assert.False(Get("Particle Dust").GetComponent<ParticleSystem>().enableEmission);
		Assert.False(Get("WaterFall").GetComponent<ParticleEmitter>().emit);
		More("enter DumpZone\n");
		Assert.True(Get("Particle Dust").GetComponent<ParticleSystem>().enableEmission);
		Assert.True(Get("WaterFall").GetComponent<ParticleEmitter>().emit);
		Assert.True(Get("DumpTruck").animation.isPlaying);
		Assert.True(Get("GameManager").GetComponent<GameManager>().AnimationPlayedTruck);
		Assert.False(Get("DumpZone").GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void BucketLogsWhatEntersAndColliderDownOnceMore()
	{
		string output = Play(4, "enter Bucket Bus1\nenter Bucket ColliderDown\n");
		// Each entering name is printed; only ColliderDown also prints a COLLISION line.
		Assert.Contains("Bus1" + Environment.NewLine + "ColliderDown" + Environment.NewLine + "COLLISION ColliderDown", output);
		Assert.DoesNotContain("COLLISION Bus1", output);
	}

	/// <summary>
	/// Receives purchase callbacks and records each SKU.
	/// </summary>
	class Shop : MonoBehaviour, IinAppPurchaseEvents
	{
		public List<string> bought = new List<string>();
		public void PurchaseSuccessful(string sku) => bought.Add(sku);
	}

	[Fact]
	public void UnpaidPurchaseCallsNothingBack()
	{
		var shop = new GameObject("Shop").AddComponent<Shop>();
		Play(1, "wait 0.1\n");
		AndroidInAppPurchases.PurchaseItem("remove_ads", shop);
		Assert.Empty(shop.bought);
		// The store's failure reason is printed, and nothing is added to bought.
		Assert.Contains("purchaseFailedEvent Failed. With Error::unpaid", output.ToString());
	}

	[Fact]
	public void PaidPurchaseIsConsumedAndCalledBackOnce()
	{
		var consumed = new List<string>();
		Action<Purchase> onConsumed = purchase => consumed.Add(purchase.Sku);
		Play(1, "wait 0.1\n");
		var shop = new GameObject("Shop").AddComponent<Shop>();
		// storePays and the event are static, so both are undone in finally, even if the purchase
		// throws.
		OpenIABEventManager.consumePurchaseSucceededEvent += onConsumed;
		OpenIAB.storePays = true;
		try
		{
			AndroidInAppPurchases.PurchaseItem("remove_ads", shop);
		}
		finally
		{
			OpenIAB.storePays = false;
			OpenIABEventManager.consumePurchaseSucceededEvent -= onConsumed;
		}
		// The single purchase gives exactly one callback and one consume.
		Assert.Equal(new[] { "remove_ads" }, shop.bought);
		Assert.Equal(new[] { "remove_ads" }, consumed);
	}
}
