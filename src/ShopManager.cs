/*
 * Runs a shop screen that sells health boosts for 10,000 gold each, keeping both counts in
 * PlayerPrefs, and shows short status messages. It hides the unlock-all objects once the stored
 * Level is 5 or more.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public GameObject gameManager;
    public GameObject unlockAll;
    public GameObject unloackAllText;
    private int healthBoosts;
    private int gold;
    private int level;
    
    // Start is called before the first frame update
    void Start()
    {
        healthBoosts = PlayerPrefs.GetInt("HealthBoosts");
        gold = PlayerPrefs.GetInt("Gold");
        level = PlayerPrefs.GetInt("Level");
        if (level >= 5)
        {
            unlockAll.SetActive(false);
            unloackAllText.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AddHealthBoost()
    {
        healthBoosts++;
        PlayerPrefs.SetInt("HealthBoosts", healthBoosts);
        // Gold is re-read from PlayerPrefs instead of using the value loaded in Start, so changes
        // made since Start are included.
        gold = (PlayerPrefs.GetInt("Gold") - 10000);
        PlayerPrefs.SetInt("Gold", gold);
        DisplayMessage("You bought a health boost, go heal someone!");
    }

    public void DisplayMessage(string message)
    {
        GameObject.Find("MessageText").GetComponent<Text>().text = message;
        // Invoke calls ResetMessage by name after three seconds, which blanks the label.
        Invoke("ResetMessage", 3f);
    }

    private void ResetMessage()
    {
        GameObject.Find("MessageText").GetComponent<Text>().text = string.Empty;
    }


}
