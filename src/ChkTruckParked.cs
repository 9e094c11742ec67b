/*
 * While a collider stays in this trigger, fills a parking progress image over three seconds, then
 * acts by loaded scene index. In scene 2 it shows the driver, disables two main-camera scripts and
 * pans toward him before fading to the next scene. In scenes 4 and 8 it brakes and freezes the bus
 * and swaps the UI for the joystick. Elsewhere it asks the game manager to check for the end.
 * Update drives each camera pan every frame once its flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChkTruckParked : MonoBehaviour {

    /// <summary>
    /// Seconds accumulated while a collider stays inside; reset to zero when the threshold passes.
    /// </summary>
    private float curr_time;

    public GameObject parkingImage;
    public GameObject UI;
    public GameObject Joystick;
    public GameObject localCamera;
    public bool canMoveCamera=false;



    public GameObject driver;
    private bool isDriver;

	// Use this for initialization
	void Start () {
    }

    void MoveCameraToDriver()
    {
        // Lerp by Time.deltaTime covers a fraction of the remaining distance each frame, so the
        // camera eases in and slows near the target.
        GameObject.Find("Main Camera").transform.position = Vector3.Lerp(GameObject.Find("Main Camera").transform.position, GameObject.Find("CameraPositionEnd").transform.position, Time.deltaTime);
        GameObject.Find("Main Camera").transform.LookAt(driver.transform);
    }
	
	// Update is called once per frame
	void Update () {
        if (canMoveCamera)
            MoveCamera();
        if (isDriver)
            MoveCameraToDriver();
    }

    void OnTriggerStay(Collider other)
    {
        if (curr_time <= 3)
        {
            curr_time += Time.deltaTime;
            // For example, 1.5 seconds gives a fill of 0.5.
            parkingImage.GetComponent<Image>().fillAmount = curr_time / 3;
        }
        else
        {
            curr_time = 0;
            if (Application.loadedLevel == 2)
            {
                parkingImage.SetActive(false);
                driver.SetActive(true);
                MonoBehaviour[] scripts = GameObject.Find("Main Camera").GetComponents<MonoBehaviour>();
                // Relies on GetComponents order and needs at least two MonoBehaviours on the
                // camera.
                scripts[1].enabled = false;
                scripts[0].enabled = false;
                isDriver = true;
                // The eight-second delay leaves time for the camera pan.
                Invoke("ChangeScene" , 8f);
            }
            else if (Application.loadedLevel == 4 || Application.loadedLevel == 8)
            {
                GameObject.Find("UIController").GetComponent<UIManager>().isBrake(true);
                UI.SetActive(false);
                Joystick.SetActive(true);
                GameObject.Find("Bus1").GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                if (parkingImage.activeSelf)
                {
                    MonoBehaviour[] scripts = localCamera.GetComponents<MonoBehaviour>();
                    scripts[1].enabled = false;
                    scripts[0].enabled = false;
                    GameObject.Find("Bus1").transform.position = GameObject.Find("ExcavatorPosition").transform.position;
                    GameObject.Find("Bus1").transform.localEulerAngles = new Vector3(GameObject.Find("Bus1").transform.localEulerAngles.x, 90, GameObject.Find("Bus1").transform.localEulerAngles.z);
                    canMoveCamera = true;                  
                }
                
                parkingImage.SetActive(false);
                transform.GetChild(0).gameObject.SetActive(false);

            }
            else
            {
                parkingImage.SetActive(false);
                GameObject.Find("GameManager").GetComponent<GameManager>().CheckEnd();
            }

        }
    }
    void ChangeScene()
    {
        // Loads the next scene index, with half-second fades out and in.
        AutoFade.LoadLevel(Application.loadedLevel + 1, 0.5f, 0.5f, Color.black);
    }

    void MoveCamera()
    {
        localCamera.transform.position = Vector3.Lerp(localCamera.transform.position, GameObject.Find("CameraPositionForExcavator").transform.position, Time.deltaTime);
        localCamera.transform.LookAt(GameObject.Find("CameraLookAt").transform);
    }
}
