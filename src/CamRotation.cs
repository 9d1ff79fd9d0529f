using UnityEngine;

public class CamRotation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns half a degree per frame on Y, so speed follows frame rate and ignores timeScale.
        transform.Rotate(0,0.5f,0);
    }
}
