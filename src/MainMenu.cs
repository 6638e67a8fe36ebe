using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public AudioSource Source;
    public AudioClip clip;
    // Use this for initialization
    void Start()
    {
        PlayerPrefs.GetInt("EarnedAmount");

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickLevel()
    {
        Source.PlayOneShot(clip);
        // Build index 1 is the level list, and LevelController sends gameplay to index 2.
        Application.LoadLevel(1);
    }


}
