/*
 * Sets up the gameplay scene for the level held in LevelManager, then runs its countdown, its
 * pause and camera buttons and its scene changes. Awake places the crane, container, cube and
 * truck, switches on the path objects for the current position, and records in the static
 * SecondVehicle whether the truck must drive after the crane. Start loads the time limit from the
 * current level. Update counts it down each frame, and Timer either draws it as mm : ss or, at
 * zero, shows the lose dialog and stops the vehicle that Hit.choose names. The buttons set
 * Time.timeScale, and the countdown depends on it through Time.deltaTime.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CustomController : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives scene loads; Hit.Containerparent reads it after the crane drops the
    /// container, to choose between winning at once and handing control to the truck.
    /// </summary>
    public static bool SecondVehicle = false;
    public AudioClip OnButtonClick;
    public AudioSource audio;
    public GameObject[] Paths;
    public Text FailedTargetTime;
    public Text WinTargetTime;
    public GameObject MainCamera;
    public GameObject TopCamera;
    public GameObject InSideCamera;
    public GameObject FrontCamera;
    public GameObject FrontCamera1;
    public GameObject FrontCamera2;
    public GameObject loading;
    bool isTotalScore = true;
    /// <summary>
    /// Seconds left as a float. The 900 is a placeholder that Start overwrites with the level's
    /// time.
    /// </summary>
    float timer = 900f; bool stopTimer;
    /// <summary>
    /// Start copies this into timer before the level's time replaces it; afterwards Update rewrites
    /// it each frame with the whole seconds left, e.g. a timer of 12.7 gives 12.
    /// </summary>
    public int TotalSeconds = 70;
    /// <summary>
    /// While true, Update stops lowering timer, but Timer still redraws the same value each frame.
    /// </summary>
    public bool isFinishedLevel;


    public Text timeText;
    public Text MissionText;
    public int min, sec;
    public int score = 0;
    public int levelNum;

    private string minsString;
    private string secString;


    public GameObject[] Stars;   //This is star in levels
    [Space(20)]
    public GameObject loseDialog;
    [Space(20)]
    public GameObject pauseDialog;
    private int ScoreCounter;
    private int RemainingTime;
    /// <summary>
    /// A third of the level's time, from integer division in Start; e.g. a 100 second level gives
    /// 33.
    /// </summary>
    private int timeforStars;

    public GameObject Crane;
    public GameObject Cube;
    public GameObject Truck;
    public GameObject Container;

    /// <summary>
    /// Awake runs before Start, so every object is in place before the first frame. It needs
    /// LevelManager.Instance.currentLevel to be set before this scene loads, which
    /// LevelController.GamePlay and Next do.
    /// </summary>
    void Awake()
    {
        // Positions 1 to 5 are crane-only levels and use Paths[0] to Paths[4]. Positions 6 to 10
        // reuse the same layouts and add Paths[5] to Paths[9], so Paths needs at least 10 entries.
        // If no branch matches, nothing is moved and SecondVehicle keeps its value from the previous
        // scene.
        if (LevelManager.Instance.currentLevel.position == PlayerPosition.Position1)
        {
            SecondVehicle = false;
            Crane.transform.position = new Vector3(279.01f, 0.2254029f, 180.94f);
            // Quaternion.Euler gives an absolute rotation, so whatever rotation the object had in
            // the scene is replaced, not added to.
            Crane.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

            Container.transform.rotation = Quaternion.Euler(new Vector3(6.477008f, 105.7461f, 0.3111032f));
            Container.transform.position = new Vector3(264.0f, 0.27f, 273.11f);

            Cube.transform.position = new Vector3(277.9f, 0.85f, 271.5f);
            Cube.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

            Truck.transform.position = new Vector3(278.0404f, 2.218218f, 286.51f);
            Truck.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            Paths[0].SetActive(true);
        }

        if (LevelManager.Instance.currentLevel.position == PlayerPosition.Position2)
        {
            SecondVehicle = false;
            Crane.transform.position = new Vector3(572.25f, 0.2254031f, 807.9f);
            Crane.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

            Container.transform.position = new Vector3(768.76f, 0.85f, 636.79f);
            Container.transform.rotation = Quaternion.Euler(new Vector3(6.037162e-07f, 15.4f, 3.562221e-13f));

            Cube.transform.position = new Vector3(767.55f, 0.85f, 622.62f);
            Cube.transform.rotation = Quaternion.Euler(new Vector3(0f, 90.00f, 0f));

            Truck.transform.position = new Vector3(782.6801f, 2.218456f, 622.5016f);
            Truck.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            Paths[1].SetActive(true);
        }

        if (LevelManager.Instance.currentLevel.position == PlayerPosition.Position3)
        {
            SecondVehicle = false;
            Crane.transform.position = new Vector3(388.1001f, 0.2254032f, 483.4f);
            Crane.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));

            Container.transform.position = new Vector3(610.56f, 0.08f, 97.12f);
            Container.transform.rotation = Quaternion.Euler(new Vector3(6.477007f, 105.7461f, 0.3111036f));

            Cube.transform.position = new Vector3(596.51f, 0.85f, 98.15f);
            Cube.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

            Truck.transform.position = new Vector3(597.2f, 2.2175f, 83.58f);
            Truck.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            Paths[2].SetActive(true);
        }

        if (LevelManager.Instance.currentLevel.position == PlayerPosition.Position4)
        {
            SecondVehicle = false;
            Crane.transform.position = new Vector3(513.3f, 0.2254031f, 576.9999f);
            Crane.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

            Container.transform.position = new Vector3(724.92f, 0.08f, 425.38f);
            Container.transform.rotation = Quaternion.Euler(new Vector3(6.477007f, 105.7461f, 0.3111036f));

            Cube.transform.position = new Vector3(711.03f, 0.85f, 426.95f);
            Cube.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

            Truck.transform.position = new Vector3(710.18f, 2.218456f, 412.6103f);
            Truck.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            Paths[3].SetActive(true);
        }

        if (LevelManager.Instance.currentLevel.position == PlayerPosition.Position5)
        {
            SecondVehicle = false;
            Crane.transform.position = new Vector3(647.0001f, 0.2254032f, 621.8f);
            Crane.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));

            Container.transform.position = new Vector3(295.57f, 0.08f, 217.73f);
            Container.transform.rotation = Quaternion.Euler(new Vector3(6.477007f, 105.7461f, 0.3111036f));

            Cube.transform.position = new Vector3(281.62f, 0.85f, 219.00f);
            Cube.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

            Truck.transform.position = new Vector3(282.3f, 2.218456f, 203.9706f);
            Truck.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            Paths[4].SetActive(true);
        }

        //***********************************************************VShapeLevels****************************************************************//

        if (LevelManager.Instance.currentLevel.position == PlayerPosition.Position6)
        {
            // From here on, the branches repeat the layouts of positions 1 to 5 with this flag set
            // true. Hit then enables the truck and its camera instead of calling IsWinning.
            SecondVehicle = true;

            Crane.transform.position = new Vector3(279.01f, 0.2254029f, 180.94f);
            Crane.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

            Container.transform.rotation = Quaternion.Euler(new Vector3(6.477008f, 105.7461f, 0.3111032f));
            Container.transform.position = new Vector3(264.0f, 0.27f, 273.11f);

            Cube.transform.position = new Vector3(277.9f, 0.85f, 271.5f);
            Cube.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

            Truck.transform.position = new Vector3(278.0404f, 2.218218f, 286.51f);
            Truck.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            Paths[0].SetActive(true);
            Paths[5].SetActive(true);
        }

        if (LevelManager.Instance.currentLevel.position == PlayerPosition.Position7)
        {
            SecondVehicle = true;
            Crane.transform.position = new Vector3(572.25f, 0.2254031f, 807.9f);
            Crane.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

            Container.transform.position = new Vector3(768.76f, 0.85f, 636.79f);
            Container.transform.rotation = Quaternion.Euler(new Vector3(6.037162e-07f, 15.4f, 3.562221e-13f));

            Cube.transform.position = new Vector3(767.55f, 0.85f, 622.62f);
            Cube.transform.rotation = Quaternion.Euler(new Vector3(0f, 90.00f, 0f));

            Truck.transform.position = new Vector3(782.6801f, 2.218456f, 622.5016f);
            Truck.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            Paths[1].SetActive(true);
            Paths[6].SetActive(true);
        }

        if (LevelManager.Instance.currentLevel.position == PlayerPosition.Position8)
        {
            SecondVehicle = true;
            Crane.transform.position = new Vector3(388.1001f, 0.2254032f, 483.4f);
            Crane.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));

            Container.transform.position = new Vector3(610.56f, 0.08f, 97.12f);
            Container.transform.rotation = Quaternion.Euler(new Vector3(6.477007f, 105.7461f, 0.3111036f));

            Cube.transform.position = new Vector3(596.51f, 0.85f, 98.15f);
            Cube.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

            Truck.transform.position = new Vector3(596.53f, 2.2175f, 83.58f);
            Truck.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            Paths[2].SetActive(true);
            Paths[7].SetActive(true);
        }

        if (LevelManager.Instance.currentLevel.position == PlayerPosition.Position9)
        {
            SecondVehicle = true;
            Crane.transform.position = new Vector3(513.3f, 0.2254031f, 576.9999f);
            Crane.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

            Container.transform.position = new Vector3(724.92f, 0.08f, 425.38f);
            Container.transform.rotation = Quaternion.Euler(new Vector3(6.477007f, 105.7461f, 0.3111036f));

            Cube.transform.position = new Vector3(711.03f, 0.85f, 426.95f);
            Cube.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

            Truck.transform.position = new Vector3(711.08f, 2.218456f, 412.6103f);
            Truck.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            Paths[3].SetActive(true);
            Paths[8].SetActive(true);
        }

        if (LevelManager.Instance.currentLevel.position == PlayerPosition.Position10)
        {
            SecondVehicle = true;
            Crane.transform.position = new Vector3(647.0001f, 0.2254032f, 621.8f);
            Crane.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));

            Container.transform.position = new Vector3(295.57f, 0.08f, 217.73f);
            Container.transform.rotation = Quaternion.Euler(new Vector3(6.477007f, 105.7461f, 0.3111036f));

            Cube.transform.position = new Vector3(281.62f, 0.85f, 219.00f);
            Cube.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

            Truck.transform.position = new Vector3(281.31f, 2.218456f, 203.9706f);
            Truck.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            Paths[4].SetActive(true);
            Paths[9].SetActive(true);
        }
    }

    void Start()
    {
        timer = TotalSeconds;
        // Time.timeScale survives scene loads, so this undoes a zero left by a pause, win or loss
        // dialog in the previous scene.
        Time.timeScale = 1;
        // Level time replaces the inspector value set just above. It is an int, as the integer
        // division below needs.
        timer = LevelManager.Instance.currentLevel.Time;
        timeforStars = LevelManager.Instance.currentLevel.Time / 3;
        // Kept so that Next can number the following level as this one plus one.
        levelNum = LevelManager.Instance.currentLevel.LevelNumber;
    }

    //Game UI Controller in Pause state or Restart and main menu button controller

    public void paused()
    {
        audio.PlayOneShot(OnButtonClick);
        // Hit sets choose to 1 at start and to 2 once the container is on the truck, so only the
        // vehicle being driven loses its controller.
        if (Hit.choose == 1)
        {
            Crane.GetComponent<RCCCarControllerV2>().enabled = false;
        }
        if (Hit.choose == 2)
        {
            Truck.GetComponent<RCCCarControllerV2>().enabled = false;
        }
        pauseDialog.SetActive(true);
        // Time.deltaTime becomes zero, so Update's countdown freezes until Resume sets the scale
        // back to 1.
        Time.timeScale = 0f;
    }

    public void Resume()
    {
        audio.PlayOneShot(OnButtonClick);
        if (Hit.choose == 1)
        {
            Crane.GetComponent<RCCCarControllerV2>().enabled = true;
        }
        if (Hit.choose == 2)
        {
            Truck.GetComponent<RCCCarControllerV2>().enabled = true;
        }
        Time.timeScale = 1f;
        pauseDialog.SetActive(false);

    }

    public void Restart()
    {
        audio.PlayOneShot(OnButtonClick);
        Time.timeScale = 1f;
        // Reloads the current build index; Awake places everything again and Start reloads the
        // level time.
        Application.LoadLevel(Application.loadedLevel);

    }

    public void MainMenu()
    {
        audio.PlayOneShot(OnButtonClick);
        Time.timeScale = 1f;
        // Build index 0 is the main menu, as LevelController's Escape handling also assumes.
        Application.LoadLevel(0);
    }

    public void Exit()
    {
        // Same as MainMenu but without the click sound.
        Time.timeScale = 1f;
        Application.LoadLevel(0);
    }

    public void Next()
    {
        audio.PlayOneShot(OnButtonClick);
        Time.timeScale = 1f;

        // LevelNumber is 1-based while levels is 0-based, so indexing with it picks the next
        // level; e.g. from level 3, levels[3] is the fourth entry, which becomes number 4 below.
        // The LevelController object is found here because it was kept alive with
        // DontDestroyOnLoad.
        LevelManager.Instance.currentLevel = GameObject.Find("LevelController").GetComponent<LevelController>().levels[LevelManager.Instance.currentLevel.LevelNumber];

        LevelManager.Instance.currentLevel.LevelNumber = levelNum + 1;
        Debug.Log("Level Number : " + LevelManager.Instance.currentLevel.LevelNumber);

        // Build index 2 is the gameplay scene, the same one LevelController.GamePlay loads.
        Application.LoadLevel(2);

    }

    public void FrontCameraView()
    {
        audio.PlayOneShot(OnButtonClick);
        MainCamera.SetActive(false);
        // The stored CarFollow value picks one of three front cameras. With any other value,
        // MainCamera is still turned off and no front camera is turned on.
        if (PlayerPrefs.GetInt("CarFollow") == 1)
        {
            FrontCamera.SetActive(true);
        }

        if (PlayerPrefs.GetInt("CarFollow") == 2)
        {
            FrontCamera1.SetActive(true);
        }

        if (PlayerPrefs.GetInt("CarFollow") == 3)
        {
            FrontCamera2.SetActive(true);
        }
    }

    public void BackCameraView()
    {
        audio.PlayOneShot(OnButtonClick);
        // All three are turned off, so this works whichever one FrontCameraView enabled.
        FrontCamera.SetActive(false);
        FrontCamera1.SetActive(false);
        FrontCamera2.SetActive(false);
        MainCamera.SetActive(true);
    }

    //This is main Timer
    void Update()
    {
        if (!isFinishedLevel)
        {
            // Time.deltaTime is scaled by Time.timeScale, so pausing or a dialog that sets the
            // scale to 0 stops the countdown.
            timer -= Time.deltaTime;
            TotalSeconds = (int)timer;
        }

        if (!stopTimer)
        {
            // Runs every frame. Once time is out, the scale is 0 and timer stays at or below zero,
            // so the loss branch repeats each frame.
            Timer();
        }
    }

    public void ShowLossDialog()
    {
        loseDialog.SetActive(true);
        Time.timeScale = 0f;
    }

    void Timer()
    {
        if (timer > 0)
        {
            // The float is truncated before dividing; e.g. 75.4 gives 75, so min is 1 and sec is
            // 15, shown as "01 : 15".
            min = (int)timer / 60;
            sec = (int)timer % 60;
            minsString = min.ToString();
            secString = sec.ToString();

            // Only the last ten seconds turn red; e.g. 9.8 shows "00 : 09" in red, while 70
            // seconds has min 1 and stays unchanged.
            if (sec < 10 && min == 0)
            {
                timeText.color = Color.red;
            }
            if (min < 10)
            {
                minsString = "0" + minsString;
            }
            if (sec < 10)
            {
                secString = "0" + secString;
            }
            timeText.text = minsString + " : " + secString;
        }
        else
        {
            // Reached when timer is zero or below, which includes overshooting past zero by a
            // frame's deltaTime.
            ShowLossDialog();
            if (Hit.choose == 1)
            {
                Crane.GetComponent<RCCCarControllerV2>().enabled = false;
            }
            if (Hit.choose == 2)
            {
                Truck.GetComponent<RCCCarControllerV2>().enabled = false;
            }
        }
    }
}
