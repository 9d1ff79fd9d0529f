/*
 * Ends a level when the player enters this trigger: it hides the player, enables this object's
 * AudioSource, freezes time, shows the completion panel, requests a rewarded ad and may raise the
 * saved unlocked level.
 */
using UnityEngine;

public class MissionComplete : MonoBehaviour
{
    public GameObject CompletePanel;
    public AudioSource aud;
    public GameObject Player;
    // Start is called before the first frame update
    void Start()
    {
       aud = gameObject.GetComponent<AudioSource>();
        aud.enabled = false;
        // Player is found by tag five seconds after start; before then the Inspector value is
        // used.
        Invoke("findplayer",5);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.CompareTag("Player"))
        {
            Player.SetActive(false);
            aud.enabled = true;
            Time.timeScale = 0;
            CompletePanel.SetActive(true);
            Admanager.instance.ShowRewardedAd();
            // Raises UnlockedLevel by one only when the played level is beyond it, so replaying an
            // earlier level changes nothing.
            if (PlayerPrefs.GetInt("UnlockedLevel") < PlayerPrefs.GetInt("SelectedLevel"))
            {
               
                PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
            }
        }
    }
    void findplayer()
    {
        Player= GameObject.FindGameObjectWithTag("Player");
    }
}
