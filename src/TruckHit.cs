using UnityEngine;
using UnityEngine.SceneManagement;

public class TruckHit : MonoBehaviour
{
    public GameObject COntainer;        // THIS IS CONTAINER WCICH IS ENABLE TO DESTROY WHEN TRUCK HIT 
    public GameObject WinDialog;       // WIN CONDITION WHEN TRUCK HIT THE FINAL DESTINATION

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    //same as HIT SCRIPT

    void OnCollisionEnter(Collision other)
    {
        Debug.Log("out side the collider");
        if (other.gameObject.tag == "Container")
        {
            Debug.Log("In side the collider");
            // Destroy takes effect at the end of the frame. After that, the container no longer
            // simulates or collides on its own.
            Destroy(COntainer.GetComponent<Rigidbody>());
            COntainer.GetComponent<MeshCollider>().enabled = false;

        }

        if (other.gameObject.tag == "FinalDestination")
        {
            GameObject.Find("Ad Controller").GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();
            WinDialog.SetActive(true);
            gameObject.GetComponent<RCCCarControllerV2>().enabled = false;
            Time.timeScale = 0;
            // Same unlock rule as Hit.IsWinning, and the two should stay in step.
            if (PlayerPrefs.GetInt("OpenLevels") < 16 && PlayerPrefs.GetInt("OpenLevels") <= LevelManager.Instance.currentLevel.LevelNumber)
            {
                PlayerPrefs.SetInt("OpenLevels", (PlayerPrefs.GetInt("OpenLevels") + 1));
            }
        }
    }

}
