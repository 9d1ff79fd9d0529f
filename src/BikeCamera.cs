using UnityEngine;

/// <summary>
/// Follows the selected bike; Gamemanager sets the target in Awake.
/// </summary>
public class BikeCamera : MonoBehaviour
{
    public Transform target;

    // LateUpdate, so the bike has already moved this frame.
    void LateUpdate()
    {
        transform.position = target.position;
    }
}
