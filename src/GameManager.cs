using UnityEngine;

public class GameManager : MonoBehaviour {
	// Set once the dump truck's animation has played, so that it plays only the first time.
	public bool AnimationPlayedTruck;

	/// <summary>
	/// The level is passed: the gameplay UI goes off and UIManager's level-passed panel shows.
	/// </summary>
	public void CheckEnd()
	{
		UIManager ui = GameObject.Find ("UIController").GetComponent<UIManager> ();
		ui.DisableGamePlayUI ();
		ui.LevelPassPanel.SetActive (true);
	}
}
