using System;
using UnityEngine;

/// <summary>
/// The bus's own controller. UIManager calls MoveForward every frame while accelerate is held;
/// Update moves the bus along its forward direction by its speed.
/// </summary>
public class VehicleControl : MonoBehaviour {
	public float topSpeed = 20;
	public float acceleration = 6;
	public float rollingDrag = 1;
	public float brakeForce = 12;
	// NOS raises both the acceleration and the top speed by this factor.
	public float nosBoost = 1.5f;
	public float speed;
	bool nos;
	bool braking;
	bool handBrake;

	public void MoveForward()
	{
		float boost = nos ? nosBoost : 1;
		speed = Math.Min (speed + acceleration * boost * Time.deltaTime, topSpeed * boost);
	}

	public void Idle()
	{
		braking = false;
		handBrake = false;
	}

	public void Brake()
	{
		braking = true;
	}

	// Holds the bus still until Idle lets it go.
	public void HandBrake()
	{
		handBrake = true;
	}

	public void NOS()
	{
		nos = true;
	}

	public void NOSOff()
	{
		nos = false;
	}

	void Update () {
		if (handBrake)
			speed = 0;
		speed = Math.Max (0, speed - (braking ? brakeForce : rollingDrag) * Time.deltaTime);
		// A frozen rigidbody, as in excavator mode, keeps the bus where it is.
		if (GetComponent<Rigidbody> ().constraints != RigidbodyConstraints.FreezeAll)
			transform.position = transform.position + transform.forward * (speed * Time.deltaTime);
	}
}
