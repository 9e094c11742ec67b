using UnityEngine;

public class coll : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Logs every trigger entry, and again for "ColliderDown".
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		print (col.name);
		if(col.name == "ColliderDown")
		{
			print("COLLISION " +col.name);	
		}
	}
}
