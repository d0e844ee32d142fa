/*
 * Covers the steps before a match: resetting to a new game, the reset prompt, scouting by
 * position, negotiating a price, and the check that gates starting a match. Tests set rows and
 * PlayerPrefs directly, then run scene and manager commands and read labels back. Scouting stores
 * the found player's name, potential and starting value in PlayerPrefs, which negotiation then
 * uses, so FindPlayer must run before LoadNegotiate.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>New game, reset prompt, scouting, negotiation and the start of a match.</summary>
public class ScoutingTests : GameTest
{
    [Fact]
    public void NewGame()
    {
        Start();
        // Every row is made owned and worn down, so the reset has to restore all of them.
        Sql("UPDATE PlayerList SET Owned = 'Y', Current = Potential, Stamina = 0, Status = 'Injured', GamesPlayed = 7");
        Run("GameManager.ResetUserData");

        Assert.Equal(0, Int("SELECT count(*) FROM PlayerList WHERE Current <> Starting OR Stamina <> 100 OR Status <> 'Healthy' OR GamesPlayed <> 0"));
        // The reset leaves exactly three owned players, one per position, none above level 1.
        Assert.Equal(3, Int("SELECT count(DISTINCT Position) FROM PlayerList WHERE Owned = 'Y' AND Level <= 1"));
        Assert.Equal(3, Int("SELECT count(*) FROM PlayerList WHERE Owned = 'Y'"));
        Assert.True(Active("NewGamePanel") && Active("StartingRosterPanel"));
        Assert.Equal(Owned("MID"), Text("MidfielderPlayerName"));
        Assert.Equal(Owned("MID"), Object("MidfielderCardImage").GetComponent<Image>().sprite.name);
        Assert.Equal(Int("SELECT Potential FROM PlayerList WHERE Owned = 'Y' AND Position = 'DEF'").ToString(), Text("DefenderPlayerPotential"));
        Assert.Equal("ATT", Text("AttackerPlayerPosition"));
        Assert.Equal((20000, 1, 0, 0, 0), (PlayerPrefs.GetInt("Gold"), PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("HealthBoosts"), PlayerPrefs.GetInt("GamesPlayed"), PlayerPrefs.GetInt("NewPlayer")));
    }

    [Fact]
    public void ResetPrompt()
    {
        Start();
        // Before a new game exists the reset prompt stays hidden; afterwards it opens.
        Run("GameManager.ActivateSure");
        Assert.False(Active("Sure"));

        StartNewGame();
        Run("GameManager.ActivateSure");
        Assert.True(Active("Sure"));
    }

    [Fact]
    public void Scout()
    {
        StartNewGame();
        Sql("UPDATE PlayerList SET Owned = 'N' WHERE Position = 'DEF'");
        Run("GameManager.LoadScene Recruit");
        Assert.Equal("You need a defender", Text("Advice"));
        Assert.True(Active("DefenseClick") && !Active("NegotiateClick"));

        Run("GameManager.FindPlayer DEF");
        string name = Text("PlayerName");
        // The scouted name belongs to exactly one unowned DEF row at level 1 or below.
        Assert.Equal(1, Int("SELECT count(*) FROM PlayerList WHERE Name = $value AND Position = 'DEF' AND Owned = 'N' AND Level <= 1", name));
        int potential = Int("SELECT Potential FROM PlayerList WHERE Name = $value", name);
        // The stored starting value is potential minus 50.
        Assert.Equal((potential, potential - 50), (PlayerPrefs.GetInt("CurrentPlayerPotential"), PlayerPrefs.GetInt("CurrentPlayerStarting")));
        Assert.True(Active("NegotiateClick") && !Active("DefenseClick"));
    }

    [Theory]
    [InlineData("", "You need one of each position")]
    [InlineData("DEF", "You need an attacker and a midfielder")]
    [InlineData("MID", "You need an attacker and a defender")]
    [InlineData("ATT", "You need a midfielder and a defender")]
    [InlineData("ATT DEF", "You need a midfielder")]
    [InlineData("ATT MID", "You need a defender")]
    [InlineData("MID DEF", "You need an attacker")]
    [InlineData("ATT MID DEF", "")]
    public void ScoutAdviceNamesTheMissingPositions(string owned, string advice)
    {
        StartNewGame();
        // instr = 0 un-owns every position not listed, so "" leaves nothing owned. The advice
        // names missing positions in the order attacker, midfielder, defender.
        Sql("UPDATE PlayerList SET Owned = 'N' WHERE instr($value, Position) = 0", owned);
        Run("GameManager.LoadScene Recruit");
        Assert.Equal(advice, Text("Advice"));
    }

    [Fact]
    public void OpenNegotiation()
    {
        StartNewGame("Recruit");
        // Without a scouted player, negotiation shows scouting advice instead.
        Run("GameManager.LoadNegotiate 1");
        Assert.Equal("Select a position to scout", Text("Advice"));

        PlayerPrefs.SetInt("NegotiateBoosts", 2);
        Run("GameManager.FindPlayer MID", "GameManager.LoadNegotiate 1");
        Assert.Equal(PlayerPrefs.GetString("currentPlayerToRecruit"), Text("PlayerName"));
        // Opening negotiation uses one boost, leaving 1 of 2, and the boost factor reads 0.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("NegotiateBoosts"), PlayerPrefs.GetInt("NegotiateBoostFactor")));
    }

    /// <summary>
    /// Removes the thousands separators, so "12,000" becomes 12000.
    /// </summary>
    static int Cost => int.Parse(Text("Cost").Replace(",", ""));

    [Fact]
    public void Negotiate()
    {
        StartNewGame("Recruit");
        Run("GameManager.FindPlayer ATT", "GameManager.LoadNegotiate 1");
        string name = Text("PlayerName");
        Assert.Equal("Gold: 20,000", Text("GoldText"));
        Assert.Equal(Text("Cost"), Text("OfferText"));

        Run("NegotiateManager.ChangeOffer 100000");
        Assert.Equal("Not Enough Gold", Text("AcceptText"));
        // An offer above the player's gold disables Accept.
        Assert.False(Object("Accept").GetComponent<Button>().enabled);

        int offer = Cost;
        Run("NegotiateManager.ChangeOffer -100000", "NegotiateManager.Negotiate");
        Assert.Equal("Y", Player("Owned", name));
        // After the offer is lowered by 100,000, the purchase still charges the listed cost.
        Assert.Equal(20000 - offer, PlayerPrefs.GetInt("Gold"));
        Assert.True(Active("Panel"));

        Run("NegotiateManager.LoadScene");
        Assert.True(Active("FindPlayerManager"));
    }

    [Fact]
    public void NegotiateAcceptsFrom95PercentAndRaisesThePriceOtherwise()
    {
        StartNewGame("Recruit");
        Run("GameManager.FindPlayer MID", "GameManager.LoadNegotiate 1");
        int cost = Cost, starting = int.Parse(Text("Starting"));
        // The offer falls 1 below 95 percent; for a cost of 12000, the change is -601.
        Run("NegotiateManager.ChangeOffer " + (-cost * 5 / 100 - 1), "NegotiateManager.Negotiate");
        Assert.StartsWith(Text("PlayerName") + ": ", Text("PlayerDialog"));
        // The rejected offer raises the price: the new cost in thousands lands within -2 to +4 of
        // max(old cost / 1000, starting) + 2.
        Assert.InRange(Cost / 1000 - (System.Math.Max(cost / 1000, starting) + 2), -2, 4);

        // Exactly 5 percent under the new price is accepted.
        Run("NegotiateManager.ChangeOffer " + (-Cost * 5 / 100), "NegotiateManager.Negotiate");
        Assert.Equal("Congrats you got the player!", Text("PanelText"));
    }

    [Theory]
    [InlineData(1, -5, 1)]
    [InlineData(0, -2, 4)]
    public void NegotiateBoostLowersThePriceRange(int boost, int lowest, int highest)
    {
        StartNewGame("Recruit");
        Run("GameManager.FindPlayer MID");
        int starting = PlayerPrefs.GetInt("CurrentPlayerStarting"), min = int.MaxValue, max = int.MinValue;
        for (int seed = 0; seed < 40; seed++)
        {
            PlayerPrefs.SetInt("NegotiateBoostFactor", boost);
            // Seeding each of the 40 passes makes the sampled prices reproducible.
            Random.InitState(seed);
            Run("GameManager.LoadScene Negotiate");
            min = System.Math.Min(min, Cost / 1000 - starting);
            max = System.Math.Max(max, Cost / 1000 - starting);
        }
        // Boost factor 1 spans -5 to 1 thousand around starting, three below the unboosted span of
        // -2 to 4.
        Assert.Equal((lowest, highest), (min, max));
    }

    [Fact]
    public void StartMatch()
    {
        StartNewGame();
        Sql("UPDATE PlayerList SET Owned = 'N' WHERE Position = 'MID'");
        Run("GameManager.LoadMatch");
        // A roster missing any position blocks the match with this message.
        Assert.Equal("You need atleast one of each position to play a match", Text("Message"));

        StartNewGame();
        Run("GameManager.LoadMatch");
        Assert.True(Active("Matchmanager"));
    }
}
