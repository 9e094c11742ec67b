/*
 * Starts with the dust particle system and the waterfall emitter turned off and caches the sand
 * object. The first collider to enter the trigger applies the brake through UIManager and turns
 * both effects on. It plays the dump truck animation only if GameManager has not recorded it as
 * played, then disables this trigger and releases the brake one second later.
 */
using UnityEngine;
using System.Collections;

public class EnableTruckAnimation : MonoBehaviour {
	public GameObject DumpTruck;
	public GameObject TarParticle;
	GameObject sandInTruck;
	bool isPlayed;
	void Start () {
		GameObject.Find ("Particle Dust").GetComponent<ParticleSystem>().enableEmission = false;
		GameObject.Find("WaterFall").GetComponent<ParticleEmitter>().emit = false;
		sandInTruck=GameObject.Find("Sand");
	}
	void Update () {
	
	}
	void OnTriggerEnter(Collider other)
	{
		GameObject.Find ("UIController").GetComponent<UIManager> ().isBrake (true);
		GameObject.Find ("Particle Dust").GetComponent<ParticleSystem>().enableEmission = true;
		GameObject.Find("WaterFall").GetComponent<ParticleEmitter>().emit = true;
		// The flag is read before it is set, so the truck animation plays only the first time any
		// trigger checking this GameManager field fires.
		if(!GameObject.Find("GameManager").GetComponent<GameManager>().AnimationPlayedTruck)
		{
			DumpTruck.animation.Play ();
		}
		GameObject.Find ("GameManager").GetComponent<GameManager> ().AnimationPlayedTruck = true;
		StartCoroutine ("EnableCarAgain");
		// Turning off this object's box collider makes the trigger run once; without it a second
		// entry would brake again and start another coroutine.
		transform.GetComponent<BoxCollider> ().enabled = false;
	}
	void ChangeScale()
	{
		// Each call shrinks every axis by 0.001, e.g. a scale of (1,1,1) becomes
		// (0.999,0.999,0.999).
		sandInTruck.transform.localScale=new Vector3(sandInTruck.transform.localScale.x-0.001f,sandInTruck.transform.localScale.y-0.001f,sandInTruck.transform.localScale.z-0.001f);
	}
	IEnumerator EnableCarAgain()
	{
		// The brake is released one second of scaled game time after the trigger.
		yield return new WaitForSeconds (1);
		GameObject.Find ("UIController").GetComponent<UIManager> ().isBrake (false);
	}
}
