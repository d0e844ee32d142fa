/*
 * These are xUnit tests that play the hub scenes through Program.Execute, exactly as typed
 * commands would. They then check the results in PlayerPrefs, in the save's SQLite rows through
 * Sql, and in the texts and active states of the scene objects. Each test begins on a fresh
 * temporary save folder, and PlayerPrefs reloads whenever persistentDataPath changes. The tests
 * share static Host and PlayerPrefs state, which is why GameTest turns off parallel runs. Where
 * the game draws a random number, Fix seeds it beforehand.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Shop, rewarded ad, hub events, navigation and the database demos.</summary>
public class HubTests : GameTest
{
    [Fact]
    public void Shop()
    {
        StartNewGame("Shop");
        Assert.True(Active("UnlockAll"));
        Run("GameManager.AddGold");
        // AddGold adds 50,000, so 70,000 here means the new game started with 20,000.
        Assert.Equal((70000, "You got 50K Gold!"), (PlayerPrefs.GetInt("Gold"), Text("MessageText")));
        Run("ShopManager.AddHealthBoost");
        // One health boost moves the balance from 70,000 to 60,000.
        Assert.Equal((1, 60000), (PlayerPrefs.GetInt("HealthBoosts"), PlayerPrefs.GetInt("Gold")));
        // Three seconds lets the Invoke timer that clears the message fall due.
        Run("wait 3");
        Assert.Equal("", Text("MessageText"));

        // The Shop is reloaded so that its Start reads the new level and hides the unlock offer.
        Run("GameManager.UnlockAllLevels", "GameManager.LoadScene Shop");
        Assert.Equal(5, PlayerPrefs.GetInt("Level"));
        Assert.False(Active("UnlockAll") || Active("UnlockAllText"));
    }

    [Fact]
    public void RewardedAd()
    {
        StartNewGame("Recruit");
        Run("GameManager.FindPlayer ATT", "GameManager.LoadNegotiate 1", "NegotiateManager.WatchAd");
        // The ad stub always reports Finished, and GoldText shows the balance with a thousands
        // separator.
        Assert.Equal((23000, "Gold: 23,000"), (PlayerPrefs.GetInt("Gold"), Text("GoldText")));
    }

    /// <summary>Back to the hub after a match, with the renewal roll of 1 to 9 coming out 1.</summary>
    static void AfterMatch(int gamesPlayed)
    {
        PlayerPrefs.SetInt("MatchPlayed", 1);
        PlayerPrefs.SetInt("GamesPlayed", gamesPlayed);
        // Fix finds a seed whose first Range(1, 10) draw is 1, then reseeds, so the game's next
        // draw repeats that 1.
        Fix(() => Random.Range(1, 10), 1);
        Run("GameManager.LoadScene Loading");
    }

    [Fact]
    public void HubEvents()
    {
        StartNewGame();
        PlayerPrefs.SetInt("LevelUP", 1);
        Run("GameManager.LoadScene Loading");
        Assert.True(Active("LevelUpPanel"));
        // The second load no longer shows the panel, so a single LevelUP flag shows it only once.
        Run("GameManager.LoadScene Loading");
        Assert.False(Active("LevelUpPanel"));

        // With every player at five games, the renewal offer falls on one of the owned players.
        Sql("UPDATE PlayerList SET GamesPlayed = 5");
        AfterMatch(3);
        string name = Text("ActionPanelTitle");
        Assert.Equal("Y", Player("Owned", name));
        // The argument names a GameObject, which Program.Argument turns into the object itself.
        Run("LoadingManager.ResetPlayerGamesPlayed ActionPanelTitle");
        Assert.Equal("0", Player("GamesPlayed", name));

        Run("LoadingManager.ReNegotiate");
        Assert.Equal((name, Player("Current", name)), (Text("PlayerName"), Text("Starting")));
        // Leaving the negotiation without a deal releases the player and returns to Loading.
        Run("NegotiateManager.LoadScene");
        Assert.Equal("N", Player("Owned", name));
        Assert.True(Active("LoadingManager"));
    }

    [Fact]
    public void RenewalNeedsThreeGamesAndDeclineReleasesThePlayer()
    {
        StartNewGame();
        // At two games no renewal offer opens; the next step shows that three games do open one.
        AfterMatch(2);
        Assert.False(Active("ActionPanel"));

        Sql("UPDATE PlayerList SET Current = Potential");
        AfterMatch(3);
        Run("LoadingManager.Decline");
        // After Decline only two owned players remain.
        Assert.Equal(2, Int("SELECT count(*) FROM PlayerList WHERE Owned = 'Y'"));
        Assert.Equal(0, Int("SELECT count(*) FROM PlayerList WHERE Name = $value AND Current <> Starting", Text("ActionPanelTitle")));
    }

    [Fact]
    public void Navigation()
    {
        StartNewGame();
        PlayerPrefs.SetString("currentPlayerToRecruit", "Kai Morrow");
        Run("GameManager.LoadScene Recruit");
        // Loading Recruit clears the saved recruit name.
        Assert.Equal("", PlayerPrefs.GetString("currentPlayerToRecruit"));
        Assert.Contains("[sound] Click", Output(() => Run("GameManager.Click")));

        Run("GameManager.LoadMatch", "GameManager.QuitGame");
        Assert.Equal("You Lost!", Text("FinalWinner"));
        Assert.Equal(0, PlayerPrefs.GetInt("GamesPlayed"));
        Assert.True(Host.quit);
    }

    [Fact]
    public void DatabaseDemoDynamic()
    {
        string log = Output(() => Start("DemoEasySQLiteDynamic"));
        Assert.Contains("Leo Santaner", log);
        Assert.DoesNotContain("can't find table", log);

        Sql("INSERT INTO DynamicItem VALUES (7, 'Ball', 3)");
        SceneManager.LoadScene("DemoEasySQLiteDynamic");
        // The controller's private list field is read through reflection to check that the row
        // inserted by hand was loaded.
        IList list = (IList)typeof(DemoEasySQLiteDynamicController).GetField("list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object("DemoEasySQLiteDynamicController").GetComponent<DemoEasySQLiteDynamicController>());
        Assert.Equal("7 Ball 3", string.Join(" ", list.Cast<object>().SelectMany(item => item.GetType().GetProperties().Select(p => p.GetValue(item)))));
    }

    [Fact]
    public void DatabaseDemoStatic()
    {
        Start("DemoEasySQLiteStatic");
        // show calls the controller's OnGUI, and GUI.Label writes each label on its own line.
        Assert.Contains("1\nFootball\n12\n2\nKit\n30\n3\nBoots\n18\n", Output(() => Run("show")));
    }
}
