/*
 * Runs a front-end menu that switches between main, level, garage and settings panels, keeps level
 * locks, sound and store ownership in PlayerPrefs, and loads the chosen level scene
 * asynchronously. Start resets panel visibility and reads the saved credit, unlocked level and
 * volume, while Update keeps the store arrows in step with currentitem. changeitem moves
 * currentitem through StoreItems and ItemPrices, which are indexed in parallel, and Buy spends
 * TotalCredit to record a "BoughtItem" key. LoadLevel saves currentitem as "SelectedBike" and
 * loads the level stored by SetLevelNo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class MainMenuScript : MonoBehaviour
{
    public GameObject LoadingPanel;
    public GameObject LevelsPanel;
    public GameObject SettingPanel;
    public GameObject MainMenuPanel;
    public GameObject GaragePanel;
    public GameObject BuyBtn;
    public GameObject LockImg;
    public GameObject selectbtn;
    public GameObject StoreNextBtn;
    public GameObject StorePreBtn;
    public GameObject soundbtn;
    public GameObject LowQualitybtn;
    public GameObject normalQualitybtn;
    public GameObject HighQualitybtn;
    public GameObject[] StoreItems;
    public GameObject[] LevelLocks;
    public Sprite OffSound;
    public Sprite OnSound;
    public Sprite ONQuality;
    public Sprite OffQuality;
    public int[] ItemPrices;
    public Text CurrentItemPrice;
    public Text TotalCredit;
    /// <summary>
    /// Index into StoreItems and ItemPrices of the item shown in the garage, and the suffix of its
    /// "BoughtItem" key.
    /// </summary>
    public int currentitem;
    public Image LoadingImage;
    // Start is called before the first frame update
    void Start()
    {
        // MissionComplete sets timeScale to 0 when a level ends, and timeScale persists across
        // scene loads, so it is reset here.
        Time.timeScale = 1;
        // Item 0 is always owned, and "SelectedLevel" returns to 1 each time the menu starts.
        PlayerPrefs.SetInt("BoughtItem0", 1);
        PlayerPrefs.SetInt("SelectedLevel",1);
        MainMenuPanel.SetActive(true);
        LevelsPanel.SetActive(false);
        GaragePanel.SetActive(false);
        SettingPanel.SetActive(false);
        TotalCredit.text = PlayerPrefs.GetInt("TotalCredit").ToString();
        // Ownership is tested only by whether the key exists; the stored value is not read.
        if (PlayerPrefs.HasKey("BoughtItem" +currentitem))
        {
            BuyBtn.SetActive(false);
            LockImg.SetActive(false);
        }
        else
        {
            BuyBtn.SetActive(true);
            LockImg.SetActive(true);
        }
        // Index i is unlocked when i <= "UnlockedLevel", which reads as 0 when unsaved, so only
        // LevelLocks[0] opens at first; UnlockedLevel 2 opens indices 0, 1 and 2.
        for (int i = 0; i < LevelLocks.Length; i++)
        {
            if (i <= PlayerPrefs.GetInt("UnlockedLevel"))
            {
                LevelLocks[i].SetActive(false);
            }
            else
            {
                LevelLocks[i].SetActive(true);
            }
        }
        // "volume" holds 0 for sound on and 1 for muted; a missing key reads as 0, so sound starts
        // on.
        if (PlayerPrefs.GetInt("volume")==0)
        {
            soundbtn.GetComponent<Image>().sprite = OnSound;
            AudioListener.volume = 1;
        }
        else if(PlayerPrefs.GetInt("volume") == 1)
        {
            soundbtn.GetComponent<Image>().sprite = OffSound;
            AudioListener.volume = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame: Next is disabled on the last item and Previous on the first, which
        // keeps button-driven changeitem calls inside the arrays.
        if (currentitem== StoreItems.Length-1)
        {
            StoreNextBtn.GetComponent<Button>().interactable = false;

        }
        else
        {
            StoreNextBtn.GetComponent<Button>().interactable = true;

        }
        if (currentitem == 0)
        {
            StorePreBtn.GetComponent<Button>().interactable = false;

        }
        else
        {
            StorePreBtn.GetComponent<Button>().interactable = true;

        }
    }
    public void play()
    {
      
        LevelsPanel.SetActive(true);
      
    }
    public void quit()
    {
       
        Application.Quit();
        
    }
    /// <summary>
    /// The stored number is later passed to LoadSceneAsync as a build index, so LevelNo must match
    /// a scene's index in the build.
    /// </summary>
    public void SetLevelNo(int LevelNo)
    {
        PlayerPrefs.SetInt("SelectedLevel", LevelNo);
    }
    /// <summary>
    /// Opens the garage once a level is chosen.
    /// </summary>
    public void LevelSelection()
    {
        GaragePanel.SetActive(true);
        LevelsPanel.SetActive(false);
        MainMenuPanel.SetActive(false);
    }
    public void settings()
    {
        SettingPanel.SetActive(true);
        GaragePanel.SetActive(false);
        LevelsPanel.SetActive(false);
        MainMenuPanel.SetActive(false);
    }
    /// <summary>
    /// The level comes from "SelectedLevel", set by SetLevelNo or reset to 1 by Start.
    /// </summary>
    public void LoadLevel()
    {

        GaragePanel.SetActive(false);
        PlayerPrefs.SetInt("SelectedBike", currentitem);
        StartCoroutine(loading(PlayerPrefs.GetInt("SelectedLevel")));

    }
    /// <summary>
    /// Flips the "volume" flag and updates the sprite and AudioListener volume together, so the
    /// saved value matches what is heard.
    /// </summary>
    public void sounds()
    {
        if (PlayerPrefs.GetInt("volume") == 0)
        {
            soundbtn.GetComponent<Image>().sprite = OffSound;
            AudioListener.volume = 0;
            PlayerPrefs.SetInt("volume", 1);

        }
        else
        {
            soundbtn.GetComponent<Image>().sprite = OnSound;
            AudioListener.volume = 1;
            PlayerPrefs.SetInt("volume", 0);
        }
    }
    /// <summary>
    /// Maps "low", "normal" and "high" to QualitySettings indices 2, 3 and 5, applying expensive
    /// changes at once; any other string does nothing.
    /// </summary>
    public void quality(string action)
    {
        if(action=="low")
        {
            LowQualitybtn.GetComponent<Image>().sprite = ONQuality;
            normalQualitybtn.GetComponent<Image>().sprite = OffQuality;
            HighQualitybtn.GetComponent<Image>().sprite = OffQuality;
            QualitySettings.SetQualityLevel(2,true);
            print("1");
        }
       else if (action == "normal")
       {
            LowQualitybtn.GetComponent<Image>().sprite = OffQuality;
            normalQualitybtn.GetComponent<Image>().sprite = ONQuality;
            HighQualitybtn.GetComponent<Image>().sprite = OffQuality;
            QualitySettings.SetQualityLevel(3, true);
            print("2");
        }
        else if (action == "high")
        {
            LowQualitybtn.GetComponent<Image>().sprite = OffQuality;
            normalQualitybtn.GetComponent<Image>().sprite = OffQuality;
            HighQualitybtn.GetComponent<Image>().sprite = ONQuality;
            QualitySettings.SetQualityLevel(5, true);
            print("3");
        }

    }
    /// <summary>
    /// "MainMenu" hides every other panel; "LevelMenu" returns from the garage but leaves
    /// SettingPanel as it is.
    /// </summary>
    public void back(string action)
    {
        if(action == "MainMenu")
        {
            MainMenuPanel.SetActive(true);
            LevelsPanel.SetActive(false);
            GaragePanel.SetActive(false);
            SettingPanel.SetActive(false);
        }
        if (action == "LevelMenu")
        {
            MainMenuPanel.SetActive(false);
            LevelsPanel.SetActive(true);
            GaragePanel.SetActive(false);
        }
    }
    
    /// <summary>
    /// Steps currentitem by one, shows only the matching StoreItems entry and its price, then sets
    /// the buy, lock and select buttons from the "BoughtItem" key. Other Action strings are
    /// ignored.
    /// </summary>
    public void changeitem(string Action)
    {
        if (Action == "nextitem")
        {
            currentitem += 1;
            for (int i=0; i < StoreItems.Length; i++)
            {
                if (i==currentitem)
                {

                    StoreItems[i].SetActive(true);
                   
                    CurrentItemPrice.text = ItemPrices[i].ToString();
                }
                else
                {
                  
                    StoreItems[i].SetActive(false);
                }
            }
            if (PlayerPrefs.HasKey("BoughtItem" + currentitem))
            {
                BuyBtn.SetActive(false);
                LockImg.SetActive(false);
                selectbtn.SetActive(true);
               
                
            }
            else
            {
                BuyBtn.SetActive(true);
                LockImg.SetActive(true);
                selectbtn.SetActive(false) ;


            }
        }
        else if (Action == "previousitem")
        {
            currentitem -= 1;
            for (int i = 0; i < StoreItems.Length; i++)
            {
                if (i == currentitem)
                {

                    StoreItems[i].SetActive(true);
                    
                    CurrentItemPrice.text = ItemPrices[i].ToString();
                    print(i);
                }
                else
                {
                    print(i);

                    StoreItems[i].SetActive(false);
                }
            }
            if (PlayerPrefs.HasKey("BoughtItem" + currentitem))
            {
                BuyBtn.SetActive(false);
                LockImg.SetActive(false);
                selectbtn.SetActive(true);


            }
            else
            {
                BuyBtn.SetActive(true);
                LockImg.SetActive(true);
                selectbtn.SetActive(false);

            }
            print(currentitem);

        }
    }
    /// <summary>
    /// Buys currentitem only when saved credit covers its price; credit 500 and price 300 leaves
    /// 200, stored and shown.
    /// </summary>
    public void Buy()
    {
        if(PlayerPrefs.GetInt("TotalCredit")>=ItemPrices[currentitem])
        {
            PlayerPrefs.SetInt("TotalCredit", PlayerPrefs.GetInt("TotalCredit")-ItemPrices[currentitem]);
            TotalCredit.text = PlayerPrefs.GetInt("TotalCredit").ToString();
            print(ItemPrices[currentitem]);
            // Only indices 0 to 3 have a branch that records the purchase and swaps the buttons.
            if (currentitem == 0)
            {
                PlayerPrefs.SetInt("BoughtItem0",1);
                BuyBtn.SetActive(false);
                LockImg.SetActive(false);
                selectbtn.SetActive(true);
                
            }
            else if(currentitem==1)
            {
                PlayerPrefs.SetInt("BoughtItem1",1);
                BuyBtn.SetActive(false);
                LockImg.SetActive(false);
                selectbtn.SetActive(true);
                
            }
            else if (currentitem == 2)
            {
                PlayerPrefs.SetInt("BoughtItem2", 1);
                BuyBtn.SetActive(false);
                LockImg.SetActive(false);
                selectbtn.SetActive(true);
                
            }
            else if (currentitem == 3)
            {
                PlayerPrefs.SetInt("BoughtItem3", 1);
                BuyBtn.SetActive(false);
                LockImg.SetActive(false);
                selectbtn.SetActive(true);
                
            }
        }
    }
    
    /// <summary>
    /// Resets timeScale, starts loading build index levelno, shows the loading panel and refreshes
    /// LoadingImage each frame until the load finishes.
    /// </summary>
    IEnumerator loading(int levelno)
    {
        Time.timeScale = 1;
        AsyncOperation operation = SceneManager.LoadSceneAsync(levelno);
        LoadingPanel.SetActive(true);
        // Progress 0.45 divided by 0.9 gives a fill of 0.5; the loop ends when isDone becomes
        // true.
        while (!operation.isDone)
        {
            // the progress var go from 0.1 - 0.9
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            // appily progess to fill ammount
            LoadingImage.fillAmount = progress;
            // Waits one frame so the bar redraws while loading continues.
            yield return null;
        }
    }
}
