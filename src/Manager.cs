/*
 * Central game service that holds the player database and runs SQL reads and writes on the
 * PlayerList table, alongside gold and level bookkeeping in PlayerPrefs, rewarded ads, shop
 * rewards and scene loading. Other managers reach it through a GameObject reference and call its
 * methods. It pushes results into named scene objects such as "Advice", "PlayerName" and card
 * images, and calls back into FindPlayerManager, NegotiateManager, MatchManager and ShopManager.
 * Per-player state lives in the table's Owned, Stamina, Status, Current, GamesPlayed and RoundsWon
 * columns, while save-wide values such as Gold, Level and boost counts live in PlayerPrefs.
 * Queries are built by string concatenation, with names passed through EscapeSql.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Manager : MonoBehaviour
{

    /// <summary>
    /// Set only by FindPlayer. LoadNegotiate treats null as no player scouted yet.
    /// </summary>
    private string currentPlayerToRecruit;

    /// <summary>
    /// Row shape for QueryRecord's typed select. The id is marked as the primary key for
    /// EasySQLiteManager.
    /// </summary>
    private class DynamicItem
    {
        [EasySQLiteManager.PrimaryKey]
        public int id { get; set; }
        public string Name { get; set; }
        public int count { get; set; }
    }

    public EasySQLiteManager dynamicDB;
    string UserName;
    int Level;
    int gold;
    string zoneid;    
    /// <summary>
    /// Count of positions, from 0 to 3, that have at least one owned player. Recomputed by
    /// CheckRoster.
    /// </summary>
    int numberOfPositions;
    List<DynamicItem> test;

    // Use this for initialization
    void Start ()
    {
        numberOfPositions = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {

	}

    /// <summary>
    /// Doubles single quotes so a name can sit inside a quoted SQL literal, e.g. O'Neil becomes
    /// O''Neil. Null passes through as null.
    /// </summary>
    public static string EscapeSql(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    public void Click()
    {
        GameObject.Find("Click").GetComponent<AudioSource>().Play();
    }

    // Ads
     public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // Both rewarded ads use the same placement and differ only in which handler receives
            // the result.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            Debug.Log("showing ad");
        }
        else
        {
            Debug.Log("ad is not ready"); 

        }
        
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
            Debug.Log("The ad was successfully shown.");
            // Reads the saved gold fresh rather than trusting the field, adds 3000 and saves it.
            // It then refreshes the negotiate screen's gold display if that screen's manager
            // object is present.
            gold = PlayerPrefs.GetInt("Gold");
            gold += 3000;
            PlayerPrefs.SetInt("Gold", gold);  

            if(GameObject.Find("NegotiateManager"))
            {
                GameObject.Find("NegotiateManager").GetComponent<NegotiateManager>().UpdateGold();
            }


            break;
            case ShowResult.Skipped:
            Debug.Log("The ad was skipped before reaching the end.");
            break;
            case ShowResult.Failed:
            Debug.LogError("The ad failed to be shown.");
            break;
        }
    }
     public void ShowInjuredAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleInjuredShowResult };
            Advertisement.Show("rewardedVideo", options);
            Debug.Log("showing ad");
        }
        else
        {
            Debug.Log("ad is not ready"); 

        }
        
    }

    void HandleInjuredShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
            Debug.Log("The ad was successfully shown.");

            // Healing is applied only when an object named "Matchmanager" exists. Skipped or
            // failed ads grant nothing.
            if(GameObject.Find("Matchmanager"))
            {
                GameObject.Find("Matchmanager").GetComponent<MatchManager>().Healing();
            }

            break;
            case ShowResult.Skipped:
            Debug.Log("The ad was skipped before reaching the end.");
            break;
            case ShowResult.Failed:
            Debug.LogError("The ad failed to be shown.");
            break;
        }
    }

    // Shop
    public void AddGold()
    {
        // Shop reward: 50000 is added to the saved gold, e.g. 20000 becomes 70000.
        gold = PlayerPrefs.GetInt("Gold");
        gold += 50000;
        PlayerPrefs.SetInt("Gold", gold);  

        GameObject.Find("ShopManager").GetComponent<ShopManager>().DisplayMessage("You got 50K Gold!");

    }
    // Shop
    public void UnlockAllLevels()
    {
        // Level 5 stands for every level unlocked.
        PlayerPrefs.SetInt("Level", 5);

        GameObject.Find("ShopManager").GetComponent<ShopManager>().DisplayMessage("You've unlocked All Levels!");

    }

    public void ActivateSure()
    {
        // PlayerPrefs returns 0 for a missing Level key, so a save with no level hides the "Sure"
        // object. Level 1 or more leaves it as it is.
        int level = PlayerPrefs.GetInt("Level");
        
        if(level >= 1)
        {
        }
        else
        {
            GameObject.Find("Sure").SetActive(false);
        }
    }
    //State
    public void FindPlayer(string playerPosition)
    {
        // Draws one random unowned player of the given position whose Level is at or below the
        // player's level.
        int level = PlayerPrefs.GetInt("Level");

        string findPlayer = "SELECT Name FROM PlayerList WHERE Level <= '" + level + "' AND Owned = 'N' AND Position ='" + EscapeSql(playerPosition) + "'  Order by RANDOM() Limit 1";
        currentPlayerToRecruit =  dynamicDB.SelectString(findPlayer);
        // Name and position go to PlayerPrefs so the Negotiate scene can read them after the scene
        // change.
        PlayerPrefs.SetString("currentPlayerToRecruit", currentPlayerToRecruit);
        PlayerPrefs.SetString("currentPlayerToRecruitPosition", playerPosition);
        GameObject.Find("CardImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(currentPlayerToRecruit);
        // Filling PlayerName is what makes the ActivateClicks call below switch from the position
        // buttons to the negotiate button.
        GameObject.Find("PlayerName").GetComponent<Text>().text = currentPlayerToRecruit;

        Debug.Log(PlayerPrefs.GetString("currentPlayerToRecruit"));

        GameObject.Find("Advice").GetComponent<Text>().text = currentPlayerToRecruit;

        GetPotential(currentPlayerToRecruit);
        GameObject.Find("FindPlayerManager").GetComponent<FindPlayerManager>().ActivateClicks();
    }

    public void StartingRoster()
    {


        // Each pick is marked owned right away. The three picks are for different positions, so
        // they cannot select the same row.
        int level = PlayerPrefs.GetInt("Level");

        string attackerName = dynamicDB.SelectString("SELECT Name FROM PlayerList WHERE Level <= '" + level + "' AND Owned = 'N' AND Position ='ATT'  Order by RANDOM() Limit 1");
        OwnPlayer(attackerName);
        int attackerPotential = ReturnPotential(attackerName);

        string midName = dynamicDB.SelectString("SELECT Name FROM PlayerList WHERE Level <= '" + level + "' AND Owned = 'N' AND Position ='MID'  Order by RANDOM() Limit 1");
        OwnPlayer(midName);
        int midPotential = ReturnPotential(midName);


        string defName = dynamicDB.SelectString("SELECT Name FROM PlayerList WHERE Level <= '" + level + "' AND Owned = 'N' AND Position ='DEF'  Order by RANDOM() Limit 1");
        OwnPlayer(defName);
        int defPotential = ReturnPotential(defName);

       

        // Card sprites are loaded from Resources under the player's name.
        GameObject.Find("AttackerCardImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(attackerName);
        GameObject.Find("AttackerPlayerName").GetComponent<Text>().text = attackerName;
        GameObject.Find("AttackerPlayerPotential").GetComponent<Text>().text = attackerPotential.ToString();
        GameObject.Find("AttackerPlayerPosition").GetComponent<Text>().text = "ATT";


        GameObject.Find("MidfielderCardImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(midName);
        GameObject.Find("MidfielderPlayerName").GetComponent<Text>().text = midName;
        GameObject.Find("MidfielderPlayerPotential").GetComponent<Text>().text = midPotential.ToString();
        GameObject.Find("MidfielderPlayerPosition").GetComponent<Text>().text = "MID";


        GameObject.Find("DefenderCardImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(defName);
        GameObject.Find("DefenderPlayerName").GetComponent<Text>().text = defName;
        GameObject.Find("DefenderPlayerPotential").GetComponent<Text>().text = defPotential.ToString();
        GameObject.Find("DefenderPlayerPosition").GetComponent<Text>().text = "DEF";

       
    }

    private int ReturnPotential(string name)
    {
        return dynamicDB.SelectInt("SELECT Potential FROM PlayerList WHERE Name = '" + EscapeSql(name) + "'");
    }

    /// <summary>
    /// Stores the potential and a starting value 50 below it, e.g. potential 80 gives a starting
    /// value of 30.
    /// </summary>
    private void GetPotential(string name)
    {
        string findPotential = "SELECT Potential FROM PlayerList WHERE Name = '" + EscapeSql(name) + "'";
        
        int potential = dynamicDB.SelectInt(findPotential);
        PlayerPrefs.SetInt("CurrentPlayerPotential", potential);
        
        PlayerPrefs.SetInt("CurrentPlayerStarting", potential - 50);
    }

    public List<string> GetRoster(string position)
    {

        return dynamicDB.ExecuteSelectString("SELECT * FROM PlayerList WHERE Owned = 'Y' AND Position = '" + EscapeSql(position) + "' ");
    }

        public List<string> GetRenewalList()
    {

        // Owned players whose GamesPlayed is a multiple of 5, which includes 0.
        return dynamicDB.ExecuteSelectString("SELECT * FROM PlayerList WHERE Owned = 'Y' AND GamesPlayed % 5 = 0");
    }

    public List<string> AllDB()
    {
        return dynamicDB.ExecuteSelectString("SELECT * FROM PlayerList");
    }

        public List<string> GetAllOwned()
    {
        return dynamicDB.ExecuteSelectString("SELECT * FROM PlayerList WHERE Owned = 'Y'");
    }

    public void CheckRoster()
    {
        // Reset first so repeated calls do not accumulate. LoadMatch only proceeds when this
        // reaches 3.
        numberOfPositions = 0;

        List <string>attackers =  GetRoster("ATT");
        if(attackers.Count > 0)
        {
            numberOfPositions++;
        }

        List <string>midfielders =  GetRoster("MID");
        if(midfielders.Count > 0)
        {
            numberOfPositions++;
        }

        List <string>defenders =  GetRoster("DEF");
        if(defenders.Count > 0)
        {
            numberOfPositions++;
        }

        


    }

        /// <summary>
        /// Each of these three checks runs the roster query for one position and reports whether it
        /// returned anything.
        /// </summary>
        public bool CheckAttackers()
    {

        List <string>attackers =  GetRoster("ATT");
        if(attackers.Count > 0)
        {
            return true;
        }

        return false;

    }
    public bool CheckMidfielders()
    {

        List <string>midfielders =  GetRoster("MID");
        if(midfielders.Count > 0)
        {
            return true;
        }

        return false;

    }
    public bool CheckDefenders()
    {

        List <string>defenders =  GetRoster("DEF");
        if(defenders.Count > 0)
        {
            return true;
        }

        return false;

    }

      public void LoadMatch()
    {
        CheckRoster();

        if(numberOfPositions == 3)
        {
            LoadScene("SquadSelect");    
        }
        else
        {
            GameObject.Find("Message").GetComponent<Text>().text = "You need atleast one of each position to play a match";
        }
        
    }

    private void ResetStamina()
    {
        UpdateDB("UPDATE PlayerList SET Stamina = 100");
    }


    public void ResetRoundsWon()
    {
        UpdateDB("UPDATE PlayerList SET RoundsWon = 0");
    }

    public void AddRoundWon(string playerName)
    {
        // Read, add one, write back: e.g. 2 rounds won becomes 3.
        int currentWon = ExecuteReturnIntQuery("SELECT RoundsWon FROM PlayerList WHERE Name = '" + EscapeSql(playerName) + "'");
        currentWon += 1;
        UpdateDB("UPDATE PlayerList SET RoundsWon = " + currentWon + " WHERE Name = '" + EscapeSql(playerName) + "'");
    }

    public string ReturnMotm()
    {
        // Picks the owned player with the most rounds won, counting only players above zero.
        return ExecuteReturnStringQuery("SELECT Name FROM PlayerList WHERE RoundsWon > '0' AND Owned = 'Y'Order by RoundsWon DESC Limit 1");
    }

        private void ResetGamesPlayedAll()
    {
        UpdateDB("UPDATE PlayerList SET GamesPlayed = 0");
    }


    public void ResetGamesPlayed(string name)
    {
        UpdateDB("UPDATE PlayerList SET GamesPlayed = 0 WHERE Name = '" + EscapeSql(name) + "'");
    }

    public string ExecuteReturnStringQuery(string query)
    {
        return dynamicDB.SelectString(query);
    }

     public int ExecuteReturnIntQuery(string query)
    {
        return dynamicDB.SelectInt(query);
    }


     private List<DynamicItem> QueryRecord(string query)
    {
        return dynamicDB.Select<DynamicItem>(query);

    }

    public void OwnPlayer(string playerName)
    {
        dynamicDB.ExecuteNonQuery("UPDATE PlayerList SET Owned = 'Y' WHERE Name = '" + EscapeSql(playerName) + "'");
    }

    public void UpdateDB(string query)
    {
        dynamicDB.ExecuteNonQuery(query);
    }

    public void ResetIndividual(string playerName)
    {
        // Releases a player: current attributes go back to the stored Starting value, ownership is
        // cleared, stamina is refilled to 100 and status is set to Healthy.
        int startingAttributes = ExecuteReturnIntQuery("SELECT Starting FROM PlayerList WHERE Name = '" + EscapeSql(playerName) + "'");

        UpdateDB("UPDATE PlayerList SET Current = " + startingAttributes + " WHERE Name = '" + EscapeSql(playerName) + "'");
        UpdateDB("UPDATE PlayerList SET Owned = 'N' WHERE Name = '" + EscapeSql(playerName) + "'");
        UpdateDB("UPDATE PlayerList SET Stamina = 100 WHERE Name = '" + EscapeSql(playerName) + "'");
        UpdateDB("UPDATE PlayerList SET Status = 'Healthy' WHERE Name = '" + EscapeSql(playerName) + "'");
        
    }

    private void ResetOwned()
    {
        dynamicDB.ExecuteNonQuery("UPDATE PlayerList SET Owned = 'N'"); 
    }
    private void ResetStatus()
    {
        dynamicDB.ExecuteNonQuery("UPDATE PlayerList SET Status = 'Healthy'"); 
    }

    private void ResetCurrent()
    {
        // Each entry from AllDB is used as a player name to look up its Starting value and copy it
        // into Current, with one read and one write per entry.
        List<string> all = AllDB();
        for(int i = 0; i < all.Count; i++)
        {
            int startingAttributes = ExecuteReturnIntQuery("SELECT Starting FROM PlayerList WHERE Name = '" + EscapeSql(all[i]) + "'");
            UpdateDB("UPDATE PlayerList SET Current = " + startingAttributes + " WHERE Name = '" + EscapeSql(all[i]) + "'");
        }
    }

    public void ResetUserData()
    {
        // Wipes the table state first, then the saved prefs. NewPlayer = 1 makes LoadingManager
        // build a new starting roster when the Loading scene opens.
        ResetOwned();
        ResetStamina();
        ResetGamesPlayedAll();
        ResetCurrent();
        ResetStatus();
        PlayerPrefs.SetInt("Gold", 20000);
        PlayerPrefs.SetInt("Level", 1);
        PlayerPrefs.SetInt("HealthBoosts", 0);
        PlayerPrefs.SetInt("StaminaBoosts", 0);
        PlayerPrefs.SetInt("LuckBoosts", 0);
        PlayerPrefs.SetInt("SkillBoosts", 0);
        PlayerPrefs.SetInt("NegotiateBoosts", 0);
        PlayerPrefs.SetInt("GamesPlayed", 0);
        PlayerPrefs.SetInt("NewPlayer",1);
        LoadScene("Loading");
    }


    public void LoadScene(string Scene)
    {
        // Entering the Recruit scene clears the stored recruit name so the previous pick does not
        // carry over.
        if(Scene == "Recruit")
        {
            PlayerPrefs.SetString("currentPlayerToRecruit", null); 
        }

        SceneManager.LoadScene(Scene);
    }

    public void LoadNegotiate(int negotiateBoostAmt)
    {
        if(currentPlayerToRecruit != null)
        {
            int negotiateBoost = PlayerPrefs.GetInt("NegotiateBoosts");
            // With boosts held, the given amount is subtracted and NegotiateBoostFactor is set to
            // 1 for the Negotiate scene. Either way, the same scene loads.
            if(negotiateBoost > 0)
            {
                PlayerPrefs.SetInt("NegotiateBoosts", (negotiateBoost - negotiateBoostAmt));
                PlayerPrefs.SetInt("NegotiateBoostFactor", 1);
                LoadScene("Negotiate"); 
            }
            else
            {
                LoadScene("Negotiate");
            }
        }
        else
        {
            GameObject.Find("Advice").GetComponent<Text>().text = "Select a position to scout";
        }
        
        
    }

    public void QuitGame() 
    {
        // Quit the application
        Application.Quit();

        Debug.Log("Exit application");
    }
}
