/*
 * Drives a match through the game's UI by sending named commands to Run and reading labels, player
 * rows and PlayerPrefs back. Tap, Round and Match build on one another: Tap repeats the counter
 * command, Round reselects the first roster slot, plays, taps and waits out one round, and Match
 * loads a match with its round roll pinned and plays rounds until the end panel shows. Each test
 * starts from StartNewGame and reshapes the owned players with SQL before loading, so the expected
 * results follow from those rows. Pinned rolls are registered with Fix after the taps and before
 * the wait.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A match, injuries and health boosts, with the rules of a round and of the match's end.</summary>
public class MatchTests : GameTest
{
    /// <summary>
    /// A count of zero or less runs no command, which the tie test relies on when it passes one tap
    /// fewer than a tie.
    /// </summary>
    static void Tap(int taps)
    {
        for (int i = 0; i < taps; i++)
        {
            Run("Matchmanager.IncreaseCounter");
        }
    }

    /// <summary>Picks the first slot of the field position and plays a round; the roll of 0 to 4 comes out 4.</summary>
    static void Round(int taps)
    {
        // The roster panel is reopened and the list reloaded before slot 0 is picked again, the
        // same sequence the injury test uses after changing rows.
        Run("RosterPanel.SetActive true", "RosterManager.GetPlayerList", "RosterManager.SelectPlayer 0", "Matchmanager.Play");
        Tap(taps);
        Fix(() => Random.Range(0, 5), 4);
        // Six units cover one whole round; PlayMatch waits 2, then 3, then 1 for the same steps.
        Run("wait 6");
    }

    /// <summary>A new game's match of five rounds, the fewest.</summary>
    static void Match(int taps)
    {
        // Range(7, 15) yields 7 to 14, and it is pinned to the lowest value.
        Fix(() => Random.Range(7, 15), 7);
        Run("GameManager.LoadMatch");
        // There is no round cap here, so the game's own end condition decides how many rounds run.
        while (!Active("EndGamePanel"))
        {
            Round(taps);
        }
    }

    /// <summary>
    /// Reports whether the second Image found under slot object "0" is enabled.
    /// </summary>
    static bool InjuryMarker => Object("0").GetComponentsInChildren<Image>()[1].enabled;

    [Fact]
    public void PlayMatch()
    {
        StartNewGame();
        Fix(() => Random.Range(7, 15), 7);
        Run("GameManager.LoadMatch");
        // Slot 0 lists the owned midfielder, so selecting slot 0 throughout these tests picks the
        // MID player.
        string mid = Owned("MID");
        Assert.Equal(mid, Text("SlotName"));
        Assert.False(InjuryMarker);

        Run("RosterManager.SelectPlayer 0");
        // The selected player's level label shows its Current value, and the opponent drawn for a
        // midfielder is also a MID.
        Assert.Equal((mid, Player("Current", mid)), (Text("PlayerName"), Text("PlayerLevel")));
        Assert.Equal("MID", Player("Position", Text("PlayerName - Op")));

        Run("Matchmanager.Play");
        Tap(60);
        Run("wait 2");
        // Winning the round with 60 taps raises Current by one over the level shown before it.
        Assert.Equal(int.Parse(Text("PlayerLevel")) + 1, int.Parse(Player("Current", mid)));
        // Stamina drops from a new game's 100 to 90 after one round.
        Assert.Equal(("1", "90"), (Player("RoundsWon", mid), Player("Stamina", mid)));
        Run("wait 3");
        Assert.NotEmpty(Text("Commentary"));
        Run("wait 1");
        Assert.Equal("ATTACK", Text("FieldPosition"));

        while (!Active("EndGamePanel"))
        {
            Round(60);
        }
        // With 60 taps every round, the user wins the match and the midfielder is man of the
        // match.
        Assert.Equal("You Won!", Text("FinalWinner"));
        Assert.Equal(mid, Text("ManoftheMatch"));
        // Gold is the new game's 20,000 plus the 30,000 paid for a win, as in
        // MatchEndPaysGoldByResult.
        Assert.Equal((50000, 1, 1), (PlayerPrefs.GetInt("Gold"), PlayerPrefs.GetInt("GamesPlayed"), PlayerPrefs.GetInt("MatchPlayed")));
        Run("GameManager.QuitGame");
        // Quitting keeps both the gold and the games count.
        Assert.Equal((50000, 1), (PlayerPrefs.GetInt("Gold"), PlayerPrefs.GetInt("GamesPlayed")));
    }

    [Fact]
    public void RosterFillsItsFortySlotsFromALargerRoster()
    {
        StartNewGame();
        // The recursive CTE counts 1 to 40 and inserts forty more owned, healthy MID rows named
        // "Extra 1" to "Extra 40", so the owned list exceeds the forty slots.
        Sql("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 40) INSERT INTO PlayerList SELECT 'Extra ' || i, 'MID', 1, 60, 10, 10, 100, 'Healthy', 'Y', 0, 0 FROM n");
        Run("GameManager.LoadMatch");
        // The last slot, index 39, is filled.
        Assert.Equal("Extra 39", Object("39").GetComponentInChildren<Text>().text);
    }

    [Theory]
    [InlineData("", 60, "Won", 30000)]
    [InlineData("ATT", 60, "Tied", 20000)]
    [InlineData("ATT MID DEF", 0, "Lost", 10000)]
    public void MatchEndPaysGoldByResult(string weakened, int taps, string result, int gold)
    {
        StartNewGame();
        // instr matches the positions named in weakened and sets their Starting to -50; an empty
        // string matches none. With "ATT", only the attacker is weakened and the match ends Tied
        // for 20,000.
        Sql("UPDATE PlayerList SET Starting = -50 WHERE Owned = 'Y' AND instr($value, Position) > 0", weakened);
        Match(taps);
        Assert.Equal("You " + result + "!", Text("FinalWinner"));
        // "n0" adds thousands separators, so 30000 is shown as "30,000".
        Assert.Equal("You got " + gold.ToString("n0") + " from this match", Text("NotableEvents"));
        // A win leaves 20,000 + 30,000 = 50,000 gold, matching PlayMatch.
        Assert.Equal(20000 + gold, PlayerPrefs.GetInt("Gold"));
        // The events panel opens only after a win.
        Assert.Equal(result == "Won", Active("EventsPanel"));
    }

    [Theory]
    [InlineData(8, 1, 0)]
    [InlineData(9, 2, 1)]
    [InlineData(39, 5, 1)]
    public void MatchEndCountsGamesLevelsAndRegainsStamina(int gamesPlayed, int level, int levelUp)
    {
        StartNewGame();
        PlayerPrefs.SetInt("GamesPlayed", gamesPlayed);
        Sql("UPDATE PlayerList SET Stamina = 90 WHERE Position = 'DEF'");
        Match(60);
        // The cases fit one level per ten games: 9 games gives level 1, 10 gives level 2 with a
        // level-up, and 40 gives level 5.
        Assert.Equal((gamesPlayed + 1, level, levelUp), (PlayerPrefs.GetInt("GamesPlayed"), PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("LevelUP")));
        // The midfielder who played ends at 90 stamina, while the defender, set to 90 and never
        // used, ends at 100.
        Assert.Equal(("90", "100"), (Player("Stamina", Owned("MID")), Player("Stamina", Owned("DEF"))));
    }

    [Theory]
    [InlineData(2, "ATTACK")]
    [InlineData(-1, "DEFENSE")]
    public void RoundGoesToTheUserOnATie(int taps, string next)
    {
        StartNewGame();
        // Owned players start at level 0, so the tie depends only on the opponent's level.
        Sql("UPDATE PlayerList SET Starting = 0, Current = 0 WHERE Owned = 'Y'");
        Run("GameManager.LoadMatch", "RosterManager.SelectPlayer 0", "Matchmanager.Play");
        // For an opponent at level 55, the tie is 3 * (55 + 4 - 0) = 177 taps, so the cases tap
        // 179 and 176.
        int tie = 3 * (int.Parse(Text("PlayerLevel - Op")) + 4 - int.Parse(Text("PlayerLevel")));
        Tap(tie + taps);
        Fix(() => Random.Range(0, 5), 4);
        Run("wait 6");
        Assert.Equal(next, Text("FieldPosition"));
    }

    [Fact]
    public void OpponentMirrorsThePositionWithin10PotentialAndGrowsWithTheUser()
    {
        StartNewGame();
        Sql("UPDATE PlayerList SET Current = Starting + 5 WHERE Owned = 'Y'");
        Run("GameManager.LoadMatch");
        MatchManager match = Object("Matchmanager").GetComponent<MatchManager>();
        foreach ((string position, string mirrored) in new[] { ("ATT", "DEF"), ("DEF", "ATT"), ("MID", "MID") })
        {
            for (int i = 0; i < 10; i++)
            {
                // Each call redraws the opponent, so ten calls per position sample the choice
                // repeatedly.
                match.GetOpponentPlayer(Owned(position), position);
                string opponent = Text("PlayerName - Op");
                Assert.Equal(mirrored, Player("Position", opponent));
                Assert.InRange(int.Parse(Player("Potential", opponent)) - int.Parse(Player("Potential", Owned(position))), -10, 10);
            }
        }
        Run("RosterManager.SelectPlayer 0");
        // Once a player is selected, the opponent's shown level is its Starting plus 5, the same
        // gain the user's players were given.
        Assert.Equal(int.Parse(Player("Starting", Text("PlayerName - Op"))) + 5, int.Parse(Text("PlayerLevel - Op")));
    }

    [Fact]
    public void StaminaStopsAtZeroInjuresAndExperienceStopsAtPotential()
    {
        StartNewGame();
        // At 5 stamina a round would go below zero, and with Current equal to Potential a won
        // round cannot add experience.
        Sql("UPDATE PlayerList SET Stamina = 5, Current = Potential WHERE Owned = 'Y'");
        string mid = Owned("MID");
        Run("GameManager.LoadMatch", "RosterManager.SelectPlayer 0", "Matchmanager.Play");
        Tap(60);
        // Fix is given four rolls in sequence, and the last one, a 0-or-1 roll, comes out 1.
        Fix(() => { Random.Range(0, 5); Random.Range(0, 2); Random.Range(0, 3); return Random.Range(0, 2); }, 1);
        Run("wait 2");
        // Stamina stops at 0 rather than -5, and Current stays at Potential.
        Assert.Equal(("0", Player("Potential", mid), "Injured"), (Player("Stamina", mid), Player("Current", mid), Player("Status", mid)));
        Assert.Equal(mid + " is injured!!!", Text("InjuryText"));
    }

    [Fact]
    public void InjuryInMatch()
    {
        StartNewGame();
        Sql("UPDATE PlayerList SET Status = 'Injured', Stamina = 40, Current = Starting + 5 WHERE Owned = 'Y'");
        string mid = Owned("MID");
        Run("GameManager.LoadMatch");
        Assert.True(InjuryMarker);
        Run("RosterManager.SelectPlayer 0");
        // While injured, the player's level reads 10 instead of Starting + 5, the heal costs
        // 10,000, and the opponent shows only its Starting value.
        Assert.Equal(("Heal player for $10,000", "10"), (Text("HealText"), Text("PlayerLevel")));
        Assert.Equal(Player("Starting", Text("PlayerName - Op")), Text("PlayerLevel - Op"));

        Run("Matchmanager.HealPlayer");
        // The heal takes 10,000 of the new game's 20,000 gold and refills stamina to 100.
        Assert.Equal(("Healthy", "100", 10000), (Player("Status", mid), Player("Stamina", mid), PlayerPrefs.GetInt("Gold")));
        Assert.False(Active("InjuryPanel"));
        Assert.Equal(Player("Current", mid), Text("PlayerLevel"));
        // After healing, the opponent's level rises to Starting + 5 again.
        Assert.Equal(int.Parse(Player("Starting", Text("PlayerName - Op"))) + 5, int.Parse(Text("PlayerLevel - Op")));

        // Gold below the 10,000 cost switches the heal to the ad route.
        PlayerPrefs.SetInt("Gold", 5000);
        Sql("UPDATE PlayerList SET Status = 'Injured' WHERE Owned = 'Y'");
        Run("RosterPanel.SetActive true", "RosterManager.GetPlayerList", "RosterManager.SelectPlayer 0");
        Assert.Equal("Not enough gold, watch an ad?", Text("HealText"));
        Run("Matchmanager.HealPlayer");
        // That heal leaves the 5,000 gold untouched.
        Assert.Equal(("Healthy", 5000), (Player("Status", mid), PlayerPrefs.GetInt("Gold")));
    }

    [Fact]
    public void HealthBoost()
    {
        StartNewGame();
        PlayerPrefs.SetInt("HealthBoosts", 1);
        Sql("UPDATE PlayerList SET Status = 'Injured', Stamina = 40 WHERE Owned = 'Y'");
        // ToggleHealth puts the roster into boost mode, so the next selection heals instead of
        // only selecting.
        Run("GameManager.LoadMatch", "RosterManager.ToggleHealth");
        Assert.Equal("Select Player to heal", Text("HealthBoostText"));

        Run("RosterManager.SelectPlayer 0");
        Assert.Equal(("Healthy", "100"), (Player("Status", Owned("MID")), Player("Stamina", Owned("MID"))));
        // Using the single boost brings the count to 0, hides the boost button and the injury
        // marker, and clears the prompt.
        Assert.Equal((0, false, false, ""), (PlayerPrefs.GetInt("HealthBoosts"), Active("HealthBoost"), InjuryMarker, Text("HealthBoostText")));
    }
}
