/*
 * Each frame, reads two on-screen joysticks and rotates excavator parts by adding the raw axis
 * value to Euler angles. Left horizontal tilts ShortArm on x, left vertical tilts EndArm on x,
 * right vertical tilts LongArm on x, and right horizontal turns the body on y. Axis values between
 * -0.5 and 0.5 are ignored. Limits are bands of x where a push in one direction is refused. Unity
 * reports eulerAngles in 0–360, so a band such as 270–300 means -90 to -60 degrees.
 */
using UnityEngine;

public class ExcavatorArms : MonoBehaviour {
	public TouchController LeftJS;
	public TouchController RiteJS;
	public GameObject ExcavatorBody;
	public GameObject LongArm;
	public GameObject ShortArm;
	public GameObject EndArm;
	float lastVal;
	private Vector3 valueLongArm;
	void Start () {
		valueLongArm = LongArm.transform.eulerAngles;
	}
	void moveLeftJoyStickControls()
	{
		// A positive push is refused while ShortArm's x is strictly between 0 and 10. For example,
		// at 5 the method returns, which also skips the EndArm checks below for this frame.
		if(LeftJS.GetAxis("Horizontal") > 0.5){
			if(ShortArm.transform.eulerAngles.x<10.0f)
			{
				if(ShortArm.transform.eulerAngles.x>0.0f)
				{
					return;
				}
			}	
			// The axis value is added as degrees per frame, so a push of 0.8 turns 0.8 degrees
			// each frame and the speed depends on frame rate.
			ShortArm.transform.eulerAngles = new Vector3( ShortArm.transform.eulerAngles.x+LeftJS.GetAxis("Horizontal"), ShortArm.transform.eulerAngles.y, ShortArm.transform.eulerAngles.z);
		}
		// A negative push is refused while x is strictly between 270 and 300, which is -90 to -60
		// degrees.
		if(LeftJS.GetAxis("Horizontal")<-0.5){
			if(ShortArm.transform.eulerAngles.x<300.0f)
			{
				if(ShortArm.transform.eulerAngles.x>270.0f)
				{
					return;
				}	
			}
			ShortArm.transform.eulerAngles = new Vector3( ShortArm.transform.eulerAngles.x+LeftJS.GetAxis("Horizontal"), ShortArm.transform.eulerAngles.y, ShortArm.transform.eulerAngles.z);
		}
		if(LeftJS.GetAxis("Vertical") > 0.5){
			// EndArm's upward push is refused in the 50–70 band. Its downward push below is
			// refused in the same 270–300 band as ShortArm.
			if(EndArm.transform.eulerAngles.x<70.0f)
			{
				if(EndArm.transform.eulerAngles.x>50.0f)
				{
					return;
				}
			}
			EndArm.transform.eulerAngles = new Vector3( EndArm.transform.eulerAngles.x+LeftJS.GetAxis("Vertical"), EndArm.transform.eulerAngles.y, EndArm.transform.eulerAngles.z);
		}
		if(LeftJS.GetAxis("Vertical") < -0.5){
			if(EndArm.transform.eulerAngles.x<300.0f)
			{
				if(EndArm.transform.eulerAngles.x>270.0f)
				{
					return;
				}
			}
			EndArm.transform.eulerAngles = new Vector3( EndArm.transform.eulerAngles.x+LeftJS.GetAxis("Vertical"), EndArm.transform.eulerAngles.y, EndArm.transform.eulerAngles.z);
		}
	}
	void moveRightJoyStickControls()
	{
		if(RiteJS.GetAxis("Vertical") > 0.5){print ("33");
			// An upward push on LongArm is refused anywhere in (40, 300), so it can only move
			// while x is in 0–40 or 300–360.
			if(LongArm.transform.eulerAngles.x<300.0f)
			{
				if(LongArm.transform.eulerAngles.x>40.0f)
				{
					return;
				}
			}
			LongArm.transform.eulerAngles = new Vector3( LongArm.transform.eulerAngles.x+RiteJS.GetAxis("Vertical"), LongArm.transform.eulerAngles.y, LongArm.transform.eulerAngles.z);
		}
		if(RiteJS.GetAxis("Vertical") < -0.5){print ("22");
			// A downward push is refused in (0, 14). For example, at x = 10 the method returns and
			// the body rotation checks below are skipped.
			if(LongArm.transform.eulerAngles.x<14.0f)
			{
				if(LongArm.transform.eulerAngles.x>0.0f)
				{
					return;
				}
			}
			LongArm.transform.eulerAngles = new Vector3( LongArm.transform.eulerAngles.x+RiteJS.GetAxis("Vertical"), LongArm.transform.eulerAngles.y, LongArm.transform.eulerAngles.z);
		}
		// Body yaw has no limit in either direction.
		if(RiteJS.GetAxis("Horizontal")<-0.5){ ExcavatorBody.transform.eulerAngles = new Vector3( ExcavatorBody.transform.eulerAngles.x, ExcavatorBody.transform.eulerAngles.y+RiteJS.GetAxis("Horizontal"), ExcavatorBody.transform.eulerAngles.z); }
		if(RiteJS.GetAxis("Horizontal") > 0.5){ExcavatorBody.transform.eulerAngles = new Vector3( ExcavatorBody.transform.eulerAngles.x, ExcavatorBody.transform.eulerAngles.y+RiteJS.GetAxis("Horizontal"), ExcavatorBody.transform.eulerAngles.z); 
		}
	}
	void Update()
	{
			// Early returns only leave the current method, so a blocked left-stick move never
			// stops the right stick from being read.
			moveLeftJoyStickControls();
			moveRightJoyStickControls();
	}
}
