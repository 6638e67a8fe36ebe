using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the crane hook. Touching the cube starts a timed sequence: the container is swapped onto
/// the crane, then dropped onto the truck's flatbed, then the level is won or control passes to the
/// truck.
/// </summary>
public class Hit : MonoBehaviour
{
    public GameObject animation;
    public GameObject Truck;
    int framesSinceHook;
    public GameObject CranCamera;                //WHEN CRANE PUT CUBE INSIDE WE USE THIS CAMERA
    public GameObject TruckCamera;               //WHEN TRUCK  HIT CONTAINER WE USE IT
    public GameObject Container;                //THIS IS REAL CONTAINER WHICH YOU HAVE DELIVERED
    public GameObject CraneContainer;              //THIS IS FAKE CONTAINER WHICH CRANE HAS DELIVERED IT IS DISABLE
    public GameObject mainCamera;              // THIS IS FROM THE RCC OPTION WE USE FOR CAR FOLLOW 
    public GameObject Windialog;
    public GameObject LoseDialog;
    /// <summary>
    /// 1 means the crane is driven and 2 means the truck is. CustomController reads this to pause
    /// or disable the right vehicle.
    /// </summary>
    public static int choose;

    private bool cubeHooked;

    void Start()
    {

        // The truck stays inert until the crane has delivered the container.
        Truck.GetComponent<RCCCarControllerV2>().enabled = false;   //DISABLE THE TRUCKCONTROLLER
        TruckCamera.SetActive(false);           //DISABLE THE TRUCK CAMERA AT START
        choose = 1;
    }


    // Update is called once per frame
    void Update()
    {
        framesSinceHook++;
    }
    public void HideContainer()
    {
        Container.SetActive(false);
    }

    public void CrnContainer()
    {
        CraneContainer.SetActive(true);
    }

    public void IsWinning()
    {
        GameObject.Find("Ad Controller").GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();
        Windialog.SetActive(true);
        GetComponent<RCCCarControllerV2>().enabled = false;       //DISABLE THE CRANE CONTROLLER
        Time.timeScale = 0;
        // OpenLevels only rises when the player beats the highest open level, and this path never
        // raises it above 16. For example, OpenLevels 3 and level 3 gives 4, while replaying level
        // 2 leaves 3.
        if (PlayerPrefs.GetInt("OpenLevels") < 16 && PlayerPrefs.GetInt("OpenLevels") <= LevelManager.Instance.currentLevel.LevelNumber)
        {
            PlayerPrefs.SetInt("OpenLevels", (PlayerPrefs.GetInt("OpenLevels") + 1));
        }
    }

    //THIS FUNCTION PUTS THE FAKE CONTAINER ON THE FLATBED AND LETS IT FALL INTO PLACE
    public void Containerparent()
    {
        choose = 2;
        // The scene must contain an object named "Flatbed".
        CraneContainer.transform.SetParent(GameObject.Find("Flatbed").transform);
        CraneContainer.GetComponent<Rigidbody>().isKinematic = false;
        CraneContainer.GetComponent<Rigidbody>().useGravity = true;

        // cubeHooked was set in OnCollisionEnter before this invoke fires.
        if (cubeHooked && !CustomController.SecondVehicle)//SINGLE VEHICLE LEVEL: YOU WIN THE LEVEL
        {
            Invoke("IsWinning", 1);
        }

        if (cubeHooked && CustomController.SecondVehicle)//SECOND VEHICLE LEVEL: SWITCH CONTROL TO THE TRUCK
        {
            mainCamera.SetActive(false);
            TruckCamera.SetActive(true);

            Truck.GetComponent<RCCCarControllerV2>().enabled = true;
            Container.GetComponent<Rigidbody>().useGravity = true;
            Container.GetComponent<Rigidbody>().isKinematic = false;
        }
    }

    //IT IS NECCESSERY FOR CRANE CONTROLLER BECZ IF CRANE HITS CUBE IT HAS TO PICK AND MOVE TO TRUCK
    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "cube")
        {
            other.gameObject.SetActive(false);
            // The hook is made kinematic and stopped so that physics does not move it while it
            // snaps to the cube's pose and the animation plays.
            gameObject.GetComponent<Rigidbody>().isKinematic = true;
            gameObject.GetComponent<RCCCarControllerV2>().enabled = false;
            gameObject.GetComponent<RCCCarControllerV2>().speed = 0;

            //moving(cube,crane_hook) FROM  ONE POINT TO OTHER POINT BOTH HAVE LOCATION OR POSITION
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;

            // Invoke uses scaled time, so pausing delays these steps. The container swap happens
            // at 1.5 seconds, before the drop at 4.5 seconds.
            Invoke("HideContainer", 1.5f);          //HIDE THE REAL CONTAINER
            Invoke("CrnContainer", 1.5f);           //SHOW THE FAKE CONTAINER ON THE CRANE
            Invoke("Containerparent", 4.5f);        //PUT THE CONTAINER ON THE TRUCK
            cubeHooked = true;
            framesSinceHook = 0;
            animation.GetComponent<Animation>().Play();                     //PLAY THE CRANE ANIMATION
            CranCamera.SetActive(false);                                    //OFF THE CRANE_HOOK CAMERA 
            mainCamera.SetActive(true);                                     //ON THE MAIN CAMERA (RCC-CONTROLLER MAIN CAMERA USE HERE)

        }

        if (other.gameObject.tag == "Player")
        {
            // Touching a Player-tagged object ends the level as a loss.
            LoseDialog.SetActive(true);
            gameObject.GetComponent<RCCCarControllerV2>().enabled = false;
            Time.timeScale = 0;

        }
    }
}
