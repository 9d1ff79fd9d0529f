/*
 * Runs one play scene. It points the camera at the bike picked by the SelectedBike preference,
 * shows only that bike, and refreshes the credit text from TotalCredit every frame. When
 * BikeAnimation.OnceOver is raised, it schedules Complete three seconds later, which freezes time,
 * shows the failed panel and asks Admanager for a rewarded ad. Every scene change goes through
 * loading, which fills the loading bar as the scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Gamemanager : MonoBehaviour
{
    public GameObject FailedPanel,PausePanel,CompletePanel,LoadingPanel;
    public GameObject[] Bikes;
    public Text Score;
    public Image loadingimage;
    void Awake()
    {
        // Awake runs before Start, so the camera target is set before the bikes are switched on or
        // off; a SelectedBike index outside Bikes throws here.
        FindObjectOfType<BikeCamera>().target = Bikes[PlayerPrefs.GetInt("SelectedBike")].transform;
    }

    void Start()
    {
        Time.timeScale = 1f;
        FailedPanel.SetActive(false);
        PausePanel.SetActive(false);
        CompletePanel.SetActive(false);

        Score.text = PlayerPrefs.GetInt("TotalCredit").ToString();


        for(int i = 0;i<Bikes.Length;i++)
        {
            if(i == PlayerPrefs.GetInt("SelectedBike"))
            {
                Bikes[i].SetActive(true);
            }
            else
            {
                Bikes[i].SetActive(false);
            }
        }
    }

    
    void LateUpdate()
    {
        if(BikeAnimation.OnceOver)
        {
            // Cleared here, so one crash schedules one Complete.
            BikeAnimation.OnceOver = false;
            // Invoke counts scaled time, so pausing during these three seconds also holds back
            // Complete.
            Invoke("Complete",3f);
        }
        Score.text = PlayerPrefs.GetInt("TotalCredit").ToString();
    }

    public void Complete()
    {
        Time.timeScale = 0f;
        FailedPanel.SetActive(true);
        Admanager.instance.ShowRewardedAd();
    }

    public void pause()
    {
        Time.timeScale = 0f;
        PausePanel.SetActive(true);
        Admanager.instance.ShowInterstitialAd();
    }

    public void resume()
    {
        Time.timeScale = 1f;
        PausePanel.SetActive(false);
    }

    public void MainMenu()
    {
        StartCoroutine(loading(0));
    }

    public void NextLevel()
    {
        StartCoroutine(loading(Application.loadedLevel + 1));
        // MissionComplete unlocks by SelectedLevel, so it must follow the level loaded.
        PlayerPrefs.SetInt("SelectedLevel", Application.loadedLevel + 1);
    }

    public void restart()
    {
        StartCoroutine(loading(Application.loadedLevel));
    }

    IEnumerator loading(int levelno)
    {
        // The panel buttons can be pressed while time is frozen at zero, so time is restored
        // before the new scene starts.
        Time.timeScale = 1;
        AsyncOperation operation = SceneManager.LoadSceneAsync(levelno);
        LoadingPanel.SetActive(true);

        while(!operation.isDone)
        {
            // LoadSceneAsync reports at most 0.9 until the scene activates, so dividing by 0.9
            // lets the bar reach full; for example, 0.45 becomes 0.5.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            loadingimage.fillAmount = progress;
            yield return null;
        }
    }
}
