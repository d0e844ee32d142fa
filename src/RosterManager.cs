/*
 * Fills a grid of 40 roster slots with the players that Manager.GetRoster returns for the match
 * manager's current field position, and lets the user pick one. Picking a slot normally loads that
 * player's position, levels, status and stamina from PlayerList into the CurrentMatchPlayer
 * PlayerPrefs keys, notifies MatchManager and hides the roster panel. When heal mode is switched
 * on through ToggleHealth, picking an injured player instead spends one stored health boost to
 * restore full stamina and Healthy status. currentPlayer links the steps: SelectPlayer sets it and
 * SetCurrentPlayer reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RosterManager : MonoBehaviour
{
    public GameObject gameManager;
    public GameObject matchManager;
    public GameObject healthBoost;
    private bool healthToggle;
    private int healthBoosts;

    private List<string> roster;
    private int rosterCount;
    private string currentPlayer;
    private string currentPlayerPosition;
    private int currentPlayerLevel;
    private int currentPlayerPotential;
    private int currentPlayerStamina;
    private string currentPlayerStatus;
    private int currentPlayerStarting;

    // Start is called before the first frame update
    void Start()
    {
        CheckHealthBoost();
        healthToggle = false;
        // Start clears only five of the CurrentMatchPlayer keys. Status and Starting keep their
        // old values until SetCurrentPlayer writes them.
        ResetRoster();
        PlayerPrefs.SetString("CurrentMatchPlayer", null);
        PlayerPrefs.SetInt("CurrentMatchPlayerLevel", 0);
        PlayerPrefs.SetInt("CurrentMatchPlayerPotential", 0);
        PlayerPrefs.SetString("CurrentMatchPlayerPosition", null);
        PlayerPrefs.SetInt("CurrentMatchPlayerStamina", 0);

        GetPlayerList(string.Empty);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The heal button is shown only while at least one boost is stored.
    /// </summary>
    private void CheckHealthBoost()
    {
        healthBoosts = PlayerPrefs.GetInt("HealthBoosts");
        if(healthBoosts >= 1)
        {
            healthBoost.SetActive(true);
        } else
        {
            healthBoost.SetActive(false);
        }
    }

    /// <summary>
    /// The position parameter is overwritten at once, so the roster always follows
    /// MatchManager.positionInField whatever the caller passes.
    /// </summary>
    public void GetPlayerList(string position)
    {
        position = matchManager.GetComponent<MatchManager>().positionInField;
        // Clearing every slot first stops entries from a longer previous roster from staying
        // visible.
        ResetRoster();
        roster = gameManager.GetComponent<Manager>().GetRoster(position);
        rosterCount = roster.Count;
        // Slots are scene objects named "0" to "39", and each roster entry takes the slot with its
        // index. Entries beyond 40 have no slot, so only the first 40 are shown.
        for (int i = 0; i < roster.Count && i < 40; i++)
        {
            GameObject.Find(i.ToString()).GetComponent<Image>().enabled = true;
            GameObject.Find(i.ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(roster[i]);
            GameObject.Find(i.ToString()).GetComponentInChildren<Text>().enabled = true;
            GameObject.Find(i.ToString()).GetComponentInChildren<Text>().text = roster[i];
            // Each slot's PlayerStatus sets that slot's injury marker from the database.
            GameObject.Find(i.ToString()).GetComponent<PlayerStatus>().CheckStatus(roster[i]);
        }
        Debug.Log("My roster has " + roster.Count + " players");
    }

    /// <summary>
    /// Expects currentPlayer to be set, which SelectPlayer does before calling this. Each field
    /// comes from a separate query keyed on the escaped name.
    /// </summary>
    public void SetCurrentPlayer()
    {
        currentPlayerPosition = gameManager.GetComponent<Manager>().ExecuteReturnStringQuery("SELECT Position FROM PlayerList WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");
        currentPlayerLevel = gameManager.GetComponent<Manager>().ExecuteReturnIntQuery("SELECT Current FROM PlayerList WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");
        currentPlayerPotential = gameManager.GetComponent<Manager>().ExecuteReturnIntQuery("SELECT Potential FROM PlayerList WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");
        currentPlayerStatus = gameManager.GetComponent<Manager>().ExecuteReturnStringQuery("SELECT Status FROM PlayerList WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");
        currentPlayerStarting = gameManager.GetComponent<Manager>().ExecuteReturnIntQuery("SELECT Starting FROM PlayerList WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");
        currentPlayerStamina = gameManager.GetComponent<Manager>().ExecuteReturnIntQuery("SELECT Stamina FROM PlayerList WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");
        // The PlayerPrefs keys are written before MatchManager.CurrentPlayer and GetOpponentPlayer
        // run.
        PlayerPrefs.SetString("CurrentMatchPlayer", currentPlayer);
        PlayerPrefs.SetString("CurrentMatchPlayerStatus", currentPlayerStatus);
        PlayerPrefs.SetInt("CurrentMatchPlayerLevel", currentPlayerLevel);
        PlayerPrefs.SetInt("CurrentMatchPlayerPotential", currentPlayerPotential);
        PlayerPrefs.SetInt("CurrentMatchPlayerStarting", currentPlayerStarting);
        PlayerPrefs.SetString("CurrentMatchPlayerPosition", currentPlayerPosition);
        PlayerPrefs.SetInt("CurrentMatchPlayerStamina", currentPlayerStamina);
        matchManager.GetComponent<MatchManager>().CurrentPlayer();
        matchManager.GetComponent<MatchManager>().GetOpponentPlayer(currentPlayer, currentPlayerPosition);
        // GameObject.Find returns only active objects, so this line finds the panel only while it
        // is shown.
        GameObject.Find("RosterPanel").SetActive(false);
    }

    public void ResetRoster()
    {
        currentPlayerLevel = 0;
        currentPlayerPotential = 0;
        currentPlayerStatus = null;
        currentPlayerStarting = 0;
        // Every slot named 0 to 39 must exist as an active object with at least two Images in its
        // hierarchy, or the lookups and the [1] index fail.
        for (int i = 0; i < 40; i++)
        {
            GameObject.Find(i.ToString()).GetComponent<Image>().enabled = false;
            GameObject.Find(i.ToString()).GetComponent<Image>().sprite = null;
            GameObject.Find(i.ToString()).GetComponentInChildren<Text>().enabled = false;
            GameObject.Find(i.ToString()).GetComponentInChildren<Text>().text = null;
            GameObject.Find(i.ToString()).GetComponentsInChildren<Image>()[1].enabled = false;
        }
    }

    /// <summary>
    /// Flips heal mode and shows or clears the prompt label. SelectPlayer reads healthToggle to
    /// choose between healing and picking a player.
    /// </summary>
    public void ToggleHealth()
    {
        if (healthToggle)
        {
            healthToggle = false;
            GameObject.Find("HealthBoostText").GetComponent<Text>().text = string.Empty;
        }
        else
        {
            healthToggle = true;
            GameObject.Find("HealthBoostText").GetComponent<Text>().text = "Select Player to heal";
        }
    }

    public void SelectPlayer(GameObject player)
    {
        // The player's name comes from the slot's label text, which GetPlayerList set from the
        // roster.
        currentPlayer = player.GetComponentInChildren<Text>().text;
        currentPlayerStatus = gameManager.GetComponent<Manager>().ExecuteReturnStringQuery("SELECT Status FROM PlayerList WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");
        Debug.Log("CurrentPlayer is :" + currentPlayer);
        if (healthToggle)
        {
            // Only an Injured player uses up a boost. Selecting anyone else just leaves heal mode.
            if (currentPlayerStatus == "Injured")
            {
                currentPlayerStamina = 100;
                gameManager.GetComponent<Manager>().UpdateDB("UPDATE PlayerList SET Stamina = 100 WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");
                gameManager.GetComponent<Manager>().UpdateDB("UPDATE PlayerList SET Status = 'Healthy' WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");
                player.GetComponentsInChildren<Image>()[1].enabled = false;
                Debug.Log(currentPlayer + " is healed");
                // CheckHealthBoost then hides the boost button when the count reaches 0.
                healthBoosts--;
                PlayerPrefs.SetInt("HealthBoosts", healthBoosts);
                CheckHealthBoost();
                ToggleHealth();
            } else
            {
                ToggleHealth();
            }
        } else
        {
            SetCurrentPlayer();
        }
        
            
    }
}
