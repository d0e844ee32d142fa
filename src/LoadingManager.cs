/*
 * Runs when the loading scene starts and reacts to one-shot PlayerPrefs flags left by other
 * scenes: a level-up panel and sound, a starting roster for a new save, and, after a match, a
 * chance that an owned player asks for a new contract. Each flag is set back to 0 once read, so it
 * fires only once. The renewal player's name and stats are kept in fields for the action panel's
 * buttons. ReNegotiate hands them to the Negotiate scene through PlayerPrefs, and Decline releases
 * the player through Manager.ResetIndividual.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour {

    public GameObject gameManager;
    public GameObject levelUpPanel;
    public GameObject newGamePanel;
    public GameObject startingRosterPanel;
    public GameObject actionPanel;
    /// <summary>
    /// Read once in Start. A missing key reads as 0.
    /// </summary>
    int gamesPlayed;

    /// <summary>
    /// These renewal fields are set only when the renewal panel is shown, so ReNegotiate and
    /// Decline depend on being reached from that panel.
    /// </summary>
    string renewalPlayer;
    int renewalPlayerPotential;
    int renewalPlayerCurrent;
    string renewalPlayerPosition;
    List<string> myRenewals;


    // Use this for initialization
    void Start()
    {
        gamesPlayed = PlayerPrefs.GetInt("GamesPlayed");
        CheckPlayerStatus();
    }

     void CheckPlayerStatus()
    {
        if(PlayerPrefs.GetInt("LevelUP") == 1)
        {
            levelUpPanel.SetActive(true);
            GameObject.Find("Tada").GetComponent<AudioSource>().Play();
            PlayerPrefs.SetInt("LevelUP",0);
        }

        if(PlayerPrefs.GetInt("NewPlayer") == 1)
        {
            newGamePanel.SetActive(true);
            startingRosterPanel.SetActive(true);
            gameManager.GetComponent<Manager>().StartingRoster();
            PlayerPrefs.SetInt("NewPlayer",0);
        }

        myRenewals = gameManager.GetComponent<Manager>().GetAllOwned();

        if(PlayerPrefs.GetInt("MatchPlayed") == 1)
        {
            PlayerPrefs.SetInt("MatchPlayed",0);

            if(myRenewals.Count > 0)
            {
                Debug.Log("my renewals count is: " + myRenewals.Count);
                if(gamesPlayed > 2)
                {
                    Debug.Log("games played is:  " + gamesPlayed);
                    // The int overload's upper bound is exclusive, so this draws 1 to 9 and only 1
                    // passes, which is about a one-in-nine chance.
                    if(Random.Range(1,10) < 2)
                    {
                        Debug.Log("random player will be chosen");

                        renewalPlayer = gameManager.GetComponent<Manager>().ExecuteReturnStringQuery("SELECT Name FROM PlayerList WHERE Owned = 'Y' Order by RANDOM() Limit 1");
                        renewalPlayerPotential = gameManager.GetComponent<Manager>().ExecuteReturnIntQuery("SELECT Potential FROM PlayerList WHERE Name = '" + Manager.EscapeSql(renewalPlayer) + "'");
                        renewalPlayerCurrent = gameManager.GetComponent<Manager>().ExecuteReturnIntQuery("SELECT Current FROM PlayerList WHERE Name = '" + Manager.EscapeSql(renewalPlayer) + "'");
                        renewalPlayerPosition = gameManager.GetComponent<Manager>().ExecuteReturnStringQuery("SELECT Position FROM PlayerList WHERE Name = '" + Manager.EscapeSql(renewalPlayer) + "'");
    
                        actionPanel.SetActive(true);
                        GameObject.Find("ActionPanelImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(renewalPlayer);
                        GameObject.Find("ActionPanelTitle").GetComponent<Text>().text = renewalPlayer;
                        GameObject.Find("ActionPanelText").GetComponent<Text>().text = "Boss, I feel like I deserve a raise, can we renegotiate? (Declining will mean the player will leave the team).";
                    }

                }
            }
        
        }

        
    } 


    public void ReNegotiate()
    {

        // Reuses the same keys that Manager.FindPlayer and GetPotential write for a fresh recruit.
        // "renewal" is set to 1 to mark this negotiation as a contract renewal.
        PlayerPrefs.SetString("currentPlayerToRecruit", renewalPlayer);
        PlayerPrefs.SetInt("CurrentPlayerPotential", renewalPlayerPotential);
        PlayerPrefs.SetInt("CurrentPlayerStarting", renewalPlayerCurrent);
        PlayerPrefs.SetString("currentPlayerToRecruitPosition", renewalPlayerPosition);

        PlayerPrefs.SetInt("renewal", 1);

        gameManager.GetComponent<Manager>().LoadScene("Negotiate");
    }

    public void Decline()
    {
        gameManager.GetComponent<Manager>().ResetIndividual(renewalPlayer);
    }


    /// <summary>
    /// The player name is read from the given object's Text component.
    /// </summary>
    public void ResetPlayerGamesPlayed(GameObject playerName)
    {
        string name = playerName.GetComponent<Text>().text;

        gameManager.GetComponent<Manager>().ResetGamesPlayed(name);
    }
    void Update () {
		
	}
}
