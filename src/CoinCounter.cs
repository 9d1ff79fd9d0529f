using UnityEngine;

public class CoinCounter : MonoBehaviour
{
    AudioSource aud;
    public AudioClip CoinSound;
    // Start is called before the first frame update
    void Start()
    {
        // Needs an AudioSource on this same object, or coin sounds fail.
        aud = this.gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Coin"))
        {
            Destroy(col.gameObject);
            aud.PlayOneShot(CoinSound);
            // Credit persists between sessions; a missing key reads as 0, so the first coin stores
            // 1.
            PlayerPrefs.SetInt("TotalCredit",PlayerPrefs.GetInt("TotalCredit") + 1);
        }
    }
}
