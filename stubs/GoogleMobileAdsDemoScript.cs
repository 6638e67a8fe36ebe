// Stand-in for the outside ad service: no ad is shown, the request is only logged.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public void ShowInterstitial()
    {
        Debug.Log("interstitial asked for");
    }
}
