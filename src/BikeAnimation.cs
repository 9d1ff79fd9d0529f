using UnityEngine;

/// <summary>
/// The rider's fall: OnceOver turns true when the bike runs into an obstacle, and Gamemanager then
/// fails the level.
/// </summary>
public class BikeAnimation : MonoBehaviour
{
    public static bool OnceOver;

    void Start()
    {
        // Static, so it outlives the scene; each level starts with the rider up.
        OnceOver = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Obstacle"))
        {
            OnceOver = true;
        }
    }
}
