// The start: it does the engine's part and no more. Level.Build builds the objects of a level as its
// scene would, with the project's scripts on them; Level.Play runs frames and passes the player's
// input lines to the scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TorlaRa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The first command-line argument is the level index; Build loads it and makes its objects, and
// Play then reads acts from standard input until it ends.
Level.Build(int.Parse(args[0]));
Level.Play(Console.In);

public static class Level
{
	/// <summary>
	/// Each frame lasts 1/60 s, so "wait 2" runs 120 frames, and Time.deltaTime in every Update is
	/// this value times Time.timeScale.
	/// </summary>
	const float Frame = 1 / 60f;
	/// <summary>The level's objects by name, inactive ones too.</summary>
	public static Dictionary<string, GameObject> objects;
	// The trigger zones that a collider is in; physics sends them OnTriggerStay every frame.
	static List<(GameObject zone, Collider who)> stays;

	public static void Build(int level)
	{
		// LoadLevel comes first: it empties Application.scene and sets loadedLevel, so the objects
		// that BuildScene makes go into a fresh scene.
		Application.LoadLevel(level);
		BuildScene();
	}

	static void BuildScene()
	{
		// Both collections are made anew on every build, so names and trigger stays from a scene
		// that a script has unloaded are not kept.
		objects = new Dictionary<string, GameObject>();
		stays = new List<(GameObject, Collider)>();
		Make("GameManager").AddComponent<GameManager>();
		var bus = Make("Bus1");
		bus.AddComponent<VehicleControl>();
		bus.AddComponent<Rigidbody>();
		bus.AddComponent<BoxCollider>();
		// The bus's sound plays from the start; the pause and volume handlers are what stop it.
		bus.AddComponent<AudioSource>().Play();
		var camera = Make("Main Camera");
		camera.transform.position = new Vector3(0, 5, -10);
		camera.AddComponent<TweenPosition>();
		camera.AddComponent<TweenRotation>();
		Make("CameraPositionEnd").transform.position = new Vector3(4, 2, 40);
		Make("CameraPositionForExcavator").transform.position = new Vector3(20, 8, 30);
		Make("CameraLookAt").transform.position = new Vector3(30, 0, 40);
		Make("ExcavatorPosition").transform.position = new Vector3(30, 0, 30);
		Make("Particle Dust").AddComponent<ParticleSystem>();
		Make("WaterFall").AddComponent<ParticleEmitter>();
		Make("Sand");

		var ui = Make("UIController").AddComponent<UIManager>();
		ui.gameplayUIPanel = Make("GameplayUI");
		ui.rateDialogue = Make("RateDialogue", active: false);
		ui.LevelPassPanel = Make("LevelPassPanel", active: false);
		ui.LevelFailPanel = Make("LevelFailPanel", active: false);
		ui.PauseUIPanel = Tween<TweenScale>(Make("PausePanel"), new Vector3(0, 0, 0), new Vector3(1, 1, 1));
		// The pause panel starts at scale 0, its tween's from value, so it stays unseen until the
		// tween plays forward to 1.
		ui.PauseUIPanel.transform.localScale = new Vector3(0, 0, 0);
		// Each button that UIManager tests is named after its tag; with it, the panel that it turns
		// and the button that it slides in.
		foreach (var (tag, panel, button) in new[] { ("volume", "Volrotatepanel", (string)null),
			("homePause", "SureHomeRotatePanel", "GoHomeBtn"), ("restartPause", "RestartRotatePanel", "GoRestartBtn"),
			("homePass", "SureHomeSuccessRotatePanel", "GoHomeSuccessBtn"), ("NextPass", "SureNextSuccessRotatePanel", "GoNextLevelSuccessBtn"),
			("homeFail", "SureHomeFailRotatePanel", "GoHomeFailBtn"), ("restartFail", "SureRetryFailRotatePanel", "GoRetryFailBtn") })
		{
			Make(tag).tag = tag;
			// Wire sets the UIManager field named after the panel to that panel, which turns from
			// 0 to 90 degrees about z; the name must be a public field of UIManager, or GetField
			// gives null and the build throws.
			Wire(ui, panel, Tween<TweenRotation>(Make(panel), new Vector3(0, 0, 0), new Vector3(0, 0, 90)));
			// Only the volume entry has no button, so it gets its turning panel and nothing more.
			if (button == null)
				continue;
			// The button starts 100 below its rest place and fully faded (alpha 0, in no time), so
			// playing its tween forward slides it up to 0.
			var slider = Wire(ui, button, Tween<TweenPosition>(Make(button), new Vector3(0, -100, 0), new Vector3(0, 0, 0)));
			slider.transform.localPosition = new Vector3(0, -100, 0);
			slider.AddComponent<Image>().CrossFadeAlpha(0, 0, true);
		}

		var zone = Make("ParkingZone");
		zone.AddComponent<BoxCollider>();
		var parking = zone.AddComponent<ChkTruckParked>();
		parking.parkingImage = Make("ParkingImage");
		parking.parkingImage.AddComponent<Image>().fillAmount = 0;
		parking.UI = ui.gameplayUIPanel;
		// Joystick starts inactive, and both sticks are made under it, so GameObject.Find cannot
		// see them until a script shows the joystick.
		parking.Joystick = Make("Joystick", active: false);
		parking.localCamera = camera;
		parking.driver = Make("Driver", active: false);
		Make("ParkingMarker", zone);

		var dumpZone = Make("DumpZone");
		dumpZone.AddComponent<BoxCollider>();
		var dump = dumpZone.AddComponent<EnableTruckAnimation>();
		dump.DumpTruck = Make("DumpTruck");
		dump.DumpTruck.AddComponent<Animation>();

		var arms = Make("Excavator").AddComponent<ExcavatorArms>();
		// Each part is a child of the one before it (body, long arm, short arm, end arm, bucket);
		// parenting adds no offset here, so each keeps its own position and angles.
		arms.ExcavatorBody = Make("ExcavatorBody", arms.gameObject);
		arms.LongArm = Make("LongArm", arms.ExcavatorBody);
		arms.ShortArm = Make("ShortArm", arms.LongArm);
		arms.EndArm = Make("EndArm", arms.ShortArm);
		// Each of the three arms starts tilted to 340 degrees about x; the setter keeps angles
		// within 0 to 360, so a tilt of -20 would read the same.
		foreach (var arm in new[] { arms.LongArm, arms.ShortArm, arms.EndArm })
			arm.transform.eulerAngles = new Vector3(340, 0, 0);
		var bucket = Make("Bucket", arms.EndArm);
		bucket.AddComponent<BoxCollider>();
		bucket.AddComponent<coll>();
		// ColliderDown has its own collider so that "enter Bucket ColliderDown" can pass it as the
		// collider that enters.
		Make("ColliderDown", bucket).AddComponent<BoxCollider>();
		// A drag is measured from these centres, x 100 and x 500 at y 100, with radius 100: a drag
		// to (600, 100) on the right stick gives a horizontal axis of 1.
		arms.LeftJS = Make("LeftStick", parking.Joystick).AddComponent<TouchController>();
		arms.LeftJS.transform.position = new Vector3(100, 100, 0);
		arms.RiteJS = Make("RightStick", parking.Joystick).AddComponent<TouchController>();
		arms.RiteJS.transform.position = new Vector3(500, 100, 0);

		// SKUs is set right after AddComponent, so it is in place by the first frame, which calls
		// Start.
		Make("InAppPurchases").AddComponent<AndroidInAppPurchases>().SKUs = new[] { "remove_ads" };
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		// A repeated name overwrites its slot in the dictionary, so each name should be made once
		// per scene; the GameObject constructor also adds the object to Application.scene.
		var made = objects[name] = new GameObject(name);
		made.transform.parent = parent?.transform;
		made.SetActive(active);
		return made;
	}

	/// <summary>
	/// Returns the object rather than the tween, so the result can go straight into a GameObject
	/// field or into Wire.
	/// </summary>
	static GameObject Tween<T>(GameObject target, Vector3 from, Vector3 to) where T : Tweener, new()
	{
		var tween = target.AddComponent<T>();
		tween.from = from;
		tween.to = to;
		return target;
	}

	// Sets the script's field of that name, as the scene does.
	static GameObject Wire(Component script, string field, GameObject value)
	{
		// GetField with no binding flags finds public fields only.
		script.GetType().GetField(field).SetValue(script, value);
		return value;
	}

	/// <summary>Reads the player's acts, a line each, and runs a frame before each.</summary>
	public static void Play(TextReader input)
	{
		// Invariant culture makes float.Parse read "0.5" with a point, and numbers print with a
		// point, whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		for (string line; (line = input.ReadLine()) != null;)
		{
			// A frame runs before each act, so the first line's frame calls Start on every script
			// before the act reaches any of them.
			RunFrame();
			try
			{
				// An empty line gives no words, so words[0] throws and the line is reported like
				// any other it can't follow.
				Act(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				// The message is printed and the loop goes on with the next line.
				Console.WriteLine("can't follow '" + line + "': " + e.Message);
			}
		}
	}

	static void RunFrame()
	{
		// A script loaded a level: build its scene, as the engine would.
		if (GameObject.Find("UIController") == null)
			BuildScene();
		// The list is copied before sending; a pair whose zone collider is disabled stays in the
		// list but receives nothing until that collider is enabled again.
		foreach (var (zone, who) in stays.ToArray())
			if (zone.GetComponent<Collider>().enabled)
				zone.SendMessage("OnTriggerStay", who, SendMessageOptions.DontRequireReceiver);
		// Trigger-stay messages go out before the scripts' Update calls of the same frame.
		Application.RunFrame(Frame);
	}

	static void Act(string[] words)
	{
		switch (words[0])
		{
			case "wait":
				// Seconds are rounded to whole frames: 1.5 gives 90, 0.1 gives 6, and 0.005 gives
				// 0, so no frame runs.
				for (int frames = (int)Math.Round(float.Parse(words[1]) / Frame); frames > 0; frames--)
					RunFrame();
				break;
			case "enter":
				var zone = Find(words[1]);
				// The entering collider defaults to Bus1's; an object with no collider is refused.
				var who = Find(words.Length > 2 ? words[2] : "Bus1").GetComponent<Collider>() ?? throw new ArgumentException("it has no collider");
				// A zone whose collider is off gets no enter message and no stay, so a zone that
				// has disabled itself ignores later entries.
				if (!zone.GetComponent<Collider>().enabled)
					break;
				zone.SendMessage("OnTriggerEnter", who, SendMessageOptions.DontRequireReceiver);
				// Entering twice adds a second pair, and the zone then gets OnTriggerStay twice
				// each frame.
				stays.Add((zone, who));
				break;
			case "exit":
				// Removes every pair for that zone name, whatever collider entered.
				stays.RemoveAll(stay => stay.zone.name == words[1]);
				break;
			case "drag":
				// Only an active stick can be found; its handler gets the pointer position from
				// the two numbers that follow.
				Find(words[1]).GetComponent<IDragHandler>().OnDrag(new PointerEventData { position = new Vector2(float.Parse(words[2]), float.Parse(words[3])) });
				break;
			case "release":
				Find(words[1]).GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData());
				break;
			case "buy":
				AndroidInAppPurchases.PurchaseItem(words[1], null);
				break;
			// With no object named, prints the level, the time scale and three PlayerPrefs values;
			// a key never set prints 0.
			case "show" when words.Length == 1:
				Console.WriteLine($"level {Application.loadedLevel} timeScale {Time.timeScale} Sound {PlayerPrefs.GetInt("Sound")} CurrentLevel {PlayerPrefs.GetInt("CurrentLevel")} CurrentScene {PlayerPrefs.GetInt("CurrentScene")}");
				break;
			case "show":
				// Looks the name up in objects rather than with Find, so inactive objects can be
				// shown too.
				Show(objects.TryGetValue(words[1], out var shown) ? shown : throw new ArgumentException("no such object"));
				break;
			default:
				// Any other line reads as "object method [argument-object]"; SendMessage requires
				// a receiver here, so a method that no script has is logged as having none.
				Find(words[0]).SendMessage(words[1], words.Length > 2 ? Find(words[2]) : null);
				break;
		}
	}

	static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no such object shown: " + name);

	static void Show(GameObject shown)
	{
		Console.WriteLine($"{shown.name} active={shown.activeSelf} position={shown.transform.position} angles={shown.transform.eulerAngles}");
		var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		// Transform is skipped because its position and angles are already on the first line.
		foreach (var component in shown.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			// Fields and properties, public or not, are listed, skipping names with '<', the form
			// C# gives the hidden fields behind auto-properties, so each such property prints
			// once; only bool, enum, float and int values print, so a VehicleControl shows
			// topSpeed and speed but no vectors or object references.
			var values = component.GetType().GetFields(flags).Select(f => (f.Name, value: f.GetValue(component)))
				.Concat(component.GetType().GetProperties(flags).Select(p => (p.Name, value: p.GetValue(component))))
				.Where(v => !v.Name.Contains('<') && (v.value is bool || v.value is Enum || v.value is float || v.value is int));
			Console.WriteLine("  " + component.GetType().Name + string.Concat(values.Select(v => $" {v.Name}={v.value}")));
		}
	}
}
