// Stand-in for the outside vehicle controller script. Driving is the player's part: in the host a
// vehicle reaches something by a touch.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public float speed;
}
