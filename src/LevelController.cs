using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelController : MonoBehaviour
{
    public GameObject[] Locks;// locks for not reachable levels
    public GameObject Loading;

    public LevelManager[] levels;                   //this is for each level settings object

    public AudioSource audio;

    public AudioClip OnButtonClick;                 //it is audio sound for on button clicking 

    static LevelController kept;                    //the copy kept from the last visit of the level list

    private void Start()
    {
        // Kept alive so that CustomController.Next can find it by the name "LevelController" in
        // the gameplay scene. The copy kept from an earlier visit holds locks that are gone, so it goes.
        if (kept != null) Destroy(kept.gameObject);
        kept = this;
        DontDestroyOnLoad(transform.gameObject);    //keep this object when loading other scenes

        // GetInt returns 0 for a key that was never saved, so a first run opens level 1.
        if (PlayerPrefs.GetInt("OpenLevels") == 0)     //check the openlevels is not open yet  
        {
            PlayerPrefs.SetInt("OpenLevels", 1);
        }

        if (PlayerPrefs.GetInt("OpenLevels") >= 21)    // there are at most 20 levels
        {
            PlayerPrefs.SetInt("OpenLevels", 20);
        }

        for (int i = 1; i <= PlayerPrefs.GetInt("OpenLevels"); i++)   //hide the lock of every open level
        {
            Locks[i - 1].SetActive(false);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && Application.loadedLevel > 0)
        {
            // Escape goes to the previous build index; the menu (index 0) has none.
            Application.LoadLevel(Application.loadedLevel - 1);
        }
    }

    //this method is called when a level button is pushed
    public void GamePlay(int levelNum)
    {
        GameObject.Find("Ad Controller").GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial(); // show the interstitial ad

        audio.PlayOneShot(OnButtonClick);  //ON BUTTON CLICKING SOUND

        Loading.SetActive(true);

        // Button numbers start at 1 and the array at 0.
        LevelManager.Instance.currentLevel = levels[levelNum - 1];

        LevelManager.Instance.currentLevel.LevelNumber = levelNum;
        Application.LoadLevel(2);

        Debug.Log("it is here");

    }

    public void Back()
    {
        audio.PlayOneShot(OnButtonClick);
        Application.LoadLevel(Application.loadedLevel-1);
    }
}
