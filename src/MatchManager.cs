/*
 * Runs a single card-based football match as a series of rounds, reading the chosen card from
 * PlayerPrefs and card stats from a PlayerList table through the Manager component on gameManager.
 * In each round CurrentPlayer loads the user's card, GetOpponentPlayer picks a rival and
 * IncreaseCounter raises a power counter. Play then drives timed Invoke calls through MatchEngine,
 * CalcOutcome and ChangePosition, and finally UpdatePositionText, where ResetPlayers wipes the
 * per-card state. The ball position, the score pair and the round counter carry over between
 * rounds. When the round counter reaches a random limit, EndGame pays gold, updates games played,
 * level and stamina, and shows the result panels.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions.Must;
using UnityEngine.Advertisements;

/// <summary>
/// Unity calls Start when the scene holding this component loads and OnApplicationQuit when the
/// application closes.
/// </summary>
public class MatchManager : MonoBehaviour
{
    /// <summary>
    /// Several of these are toggled per round: rosterPick and rosterClick while a card is being
    /// chosen, playButton and playClick once a card is loaded, and booster and powerBar while a
    /// round is being played.
    /// </summary>
    public GameObject playerImage, playersParent, gameManager, endGamePanel, eventsPanel, injuryPanel, commentaryText, commentaryPanel, rosterPick, rosterClick, playClick, booster, powerBar, playButton, good, bad, close, goal;
    /// <summary>
    /// Player level, loaded from the "Level" pref in Start, shown in ActivateEventsPanel and
    /// recomputed from games played in EndGame.
    /// </summary>
    private int userLevel;
    AudioSource[] allAudioSources;
    /// <summary>
    /// Holds the line that Commentary queued. DisplayTextCommentary shows whatever it holds when
    /// its delayed call fires, so a newer Commentary call inside the three-second wait replaces the
    /// older text.
    /// </summary>
    public string textToDisplay;

    /// <summary>
    /// Per-round card data, loaded in CurrentPlayer and GetOpponentPlayer and cleared by
    /// ResetPlayers. The two injury fields survive the reset.
    /// </summary>
    private string currentPlayer, currentInjuredPlayer, currentInjuredPlayerStatus, currentPlayerStatus, currentPlayerPosition, opponentPlayer, opponentPlayerPosition;
    /// <summary>
    /// counter is the power counter for the current round and is divided by three in CalcOutcome.
    /// All of these except myGold, goldToAdd and maxRound are zeroed by ResetPlayers.
    /// </summary>
    private int currentPlayerPotential, currentPlayerLevel, currentPlayerStamina, currentPlayerStarting, counter, myGold, goldToAdd, maxRound, opponentPlayerLevel;
    /// <summary>
    /// Games-played thresholds. EndGame moves to a level once the count is above its value, so 10
    /// games gives level 2 and 40 gives level 5.
    /// </summary>
    private int level2 = 9, level3 = 19, level4 = 29, level5 = 39;
    /// <summary>
    /// Holds "MID", "ATT" or "DEF". ChangePosition sets it from the round result, and
    /// UpdatePositionText draws it.
    /// </summary>
    public string positionInField;
    /// <summary>
    /// Match score, shown by ChangeScore and the end panel and compared in EndGame.
    /// </summary>
    private int ScoreYou, ScoreOp;
    /// <summary>
    /// Set to "user" or "opponent" by CalcOutcome and read by ChangePosition. ResetPlayers sets it
    /// back to null.
    /// </summary>
    private string roundWinner;
    /// <summary>
    /// Holds "win", "loss" or "draw", chosen in EndGame from the score.
    /// </summary>
    private string matchStatus;

    /// <summary>
    /// Animation state pairs indexed by the 0 or 1 chosen in ChangePosition. The defense lists
    /// repeat one name, so both picks play the same clip.
    /// </summary>
    string[] midAnimGood = { "Passing", "Midfield1" };
    string[] attAnimGood = { "AttackSuccess", "Attack1" };
    string[] defAnimGood = { "DefendSuccess", "DefendSuccess" };

    string[] midAnimBad = { "MidfieldTackled", "Midfield1fail" };
    string[] attAnimBad = { "AttackFail", "Attack1fail" };
    string[] defAnimBad = { "DefendFail", "DefendFail" };

    /// <summary>
    /// Commentary openers. ChangePosition picks one at random and appends the current card name,
    /// e.g. "Nice dribbling by " followed by the name.
    /// </summary>
    string[] midfieldGood = {"That was a great pass by ", "Nice dribbling by ",
    "It now moves to the opposition third, via a great through ball by "};

    string[] midfieldBad = {"Ooh, that looks like a tough tackle on ", "sloppy play by ",
    "lost posession by "};

    string[] attackGood = {"GOOOOOAAAAALLLL!!!! What a strike into the top corner by ", "WOW! Where did that come from!?! A belter from ",
    "GOOAL! A nicely placed shot by "};

    string[] attackBad = {"Oh no! That was close but not good enough by ", "How did he miss that? Not good by ",
    "It was a tough shot to make but a good effort from "};

    string[] defenseGood = {"Wow! That was a well-timed tackle from ", "Ball moves to midfield, nicely done by ", "Good discipline shown by "};

    string[] defenseBad = {"GOOOOOAAAAALLLL!!!! Not good defending by ", "What was he thinking?! Not good concentration from  ", "GOAAAL! Oh dear, horrible defending by "};

    /// <summary>
    /// Starts at 1, but Start calls UpdatePositionText, which raises it to 2 before any round is
    /// played. Each finished round adds one more.
    /// </summary>
    private int round = 1;

    /// <summary>
    /// Puts the scene into the card-picking state for the first round. maxRound is drawn before
    /// UpdatePositionText runs, because that call ends the match when maxRound is not above round.
    /// The int form of Random.Range gives a limit of 7 to 14. With round at 2 after setup, a limit
    /// of 7 gives five played rounds before EndGame.
    /// </summary>
    void Start()
    {
        playersParent.SetActive(false);
        myGold = 0;
        goldToAdd = 0;
        commentaryPanel.SetActive(false);
        // "MatchPlayed" stays 0 until EndGame finishes a match that reached its round limit.
        PlayerPrefs.SetInt("MatchPlayed", 0);
        // Clears the per-match tally of rounds won, which ChangePosition adds to through
        // AddRoundWon.
        gameManager.GetComponent<Manager>().ResetRoundsWon();

        booster.SetActive(false);
        powerBar.SetActive(false);
        playButton.SetActive(false);

        userLevel = PlayerPrefs.GetInt("Level");
        maxRound = Random.Range(7,15);

        // Every match begins in midfield. UpdatePositionText also runs ResetPlayers here, which
        // re-enables the roster controls and blanks both cards.
        positionInField = "MID";
        UpdatePositionText();

        counter = 0;
        ScoreYou = ScoreOp = 0;

        rosterClick.SetActive(true);
        rosterPick.SetActive(true);
        rosterClick.GetComponent<Animator>().Play("Flashing");
        playClick.SetActive(false);
    }
    /// <summary>
    /// Ends a round: stops all sounds, draws the field for the new positionInField, counts the
    /// round and resets the cards. ChangePosition calls it four seconds after an outcome, so the
    /// animation, sound and commentary (shown after three seconds) come first. The round-limit
    /// check comes after the reset.
    /// </summary>
    void UpdatePositionText()
    {
        // Stops every playing AudioSource so the previous round's sound does not run into the next
        // round.
        ClearAudio();
        if (positionInField == "MID")
        {
            GameObject.Find("FieldPosition").GetComponent<Text>().text = "MIDFIELD";
            GameObject.Find("Field").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("centerfield");
        }
        else if (positionInField == "ATT")
        {
            GameObject.Find("Field").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("goal1");
            GameObject.Find("FieldPosition").GetComponent<Text>().text = "ATTACK";
        }
        else if (positionInField == "DEF")
        {
            GameObject.Find("Field").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("goal2");
            GameObject.Find("FieldPosition").GetComponent<Text>().text = "DEFENSE";
        }
        round++;
        ResetPlayers();
        // The match ends once round reaches maxRound.
        if (maxRound <= round)
        {
            EndGame();
        }
    }

    void Update()
    {

    }
    /// <summary>
    /// Loads the card chosen on the roster and shows it, moving the prompt from the roster to the
    /// play button. GetOpponentLevel reads the status and level set here, so the rival's strength
    /// depends on this having run first.
    /// </summary>
    public void CurrentPlayer()
    {
        rosterClick.SetActive(false);
        playButton.SetActive(true);
        playClick.SetActive(true);
        playClick.GetComponent<Animator>().Play("Flashing");
        // A missing pref key reads as an empty string or 0.
        currentPlayer = PlayerPrefs.GetString("CurrentMatchPlayer");
        currentPlayerStatus = PlayerPrefs.GetString("CurrentMatchPlayerStatus");
        currentPlayerPosition = PlayerPrefs.GetString("CurrentMatchPlayerPosition");
        currentPlayerLevel = PlayerPrefs.GetInt("CurrentMatchPlayerLevel");
        currentPlayerPotential = PlayerPrefs.GetInt("CurrentMatchPlayerPotential");
        currentPlayerStarting = PlayerPrefs.GetInt("CurrentMatchPlayerStarting");
        currentPlayerStamina = PlayerPrefs.GetInt("CurrentMatchPlayerStamina");

        Debug.Log("my current match player: " + currentPlayer);
        GameObject.Find("CardImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(currentPlayer);
        GameObject.Find("PlayerName").GetComponent<Text>().text = currentPlayer;
        if (currentPlayerStatus == "Injured")
        {
            // Kept so Healing can update this card's row even after currentPlayer is cleared at
            // the end of the round.
            currentInjuredPlayer = currentPlayer;
            ActivateInjuryPanel();
            // An injured card plays at a fixed level of 10. The stored level stays in the pref, so
            // Healing can restore it.
            currentPlayerLevel = 10;
            GameObject.Find("PlayerLevel").GetComponent<Text>().text = currentPlayerLevel.ToString();
        }
        else
        {
            GameObject.Find("PlayerLevel").GetComponent<Text>().text = currentPlayerLevel.ToString();
        }
        ClearCommentary();
    }
    /// <summary>
    /// Picks a random rival whose potential is within 10 of the user's card and who plays the
    /// facing position: MID meets MID, DEF meets ATT and ATT meets DEF. For a card with potential
    /// 70 the query looks between 60 and 80. Names go through Manager.EscapeSql before being placed
    /// inside the quoted SQL literals.
    /// </summary>
    public void GetOpponentPlayer(string currentPlayer, string currentPlayerPosition)
    {
        ClearCommentary();
        if (currentPlayerPosition == "MID") { opponentPlayerPosition = "MID"; }
        else if (currentPlayerPosition == "DEF") { opponentPlayerPosition = "ATT"; }
        else if (currentPlayerPosition == "ATT") { opponentPlayerPosition = "DEF"; }
        int player1Potential = gameManager.GetComponent<Manager>().ExecuteReturnIntQuery("SELECT Potential from PlayerList WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");

        opponentPlayer = gameManager.GetComponent<Manager>().ExecuteReturnStringQuery("SELECT Name from PlayerList " +
            "WHERE Potential BETWEEN '" + (player1Potential - 10) + "' AND '" + (player1Potential + 10) + "' AND " +
            "Position = '" + Manager.EscapeSql(opponentPlayerPosition) + "' Order by RANDOM() Limit 1");
        GetOpponentLevel();
    }
    /// <summary>
    /// Sets the rival's shown level from its Starting value, shifted by how far the user's card has
    /// grown past its own start. Example: a rival with Starting 20 against a user card at level 25
    /// with Starting 22 gives 20 + (25 − 22) = 23. For an injured card the shift is skipped, so the
    /// rival plays at its Starting value against a level of 10.
    /// </summary>
    void GetOpponentLevel()
    {
        opponentPlayerLevel = gameManager.GetComponent<Manager>().ExecuteReturnIntQuery("SELECT Starting from PlayerList WHERE Name = '" + Manager.EscapeSql(opponentPlayer) + "'");
        if (currentPlayerStatus != "Injured")
        {
            Debug.Log("opponentPlayerLevel = " + opponentPlayerLevel);
            Debug.Log("currentPlayerLevel = " + currentPlayerLevel);
            Debug.Log("currentPlayerStarting = " + currentPlayerStarting);
            opponentPlayerLevel = opponentPlayerLevel + (currentPlayerLevel - currentPlayerStarting);
        }
        Debug.Log("Opponent match player: " + opponentPlayer);
        GameObject.Find("CardImage - Op").GetComponent<Image>().sprite = Resources.Load<Sprite>(opponentPlayer);
        GameObject.Find("PlayerName - Op").GetComponent<Text>().text = opponentPlayer;
        GameObject.Find("PlayerLevel - Op").GetComponent<Text>().text = opponentPlayerLevel.ToString();
    }
    /// <summary>
    /// Adds one to the power counter and shows it on the bar. Values 1 to 9 load the sprite with
    /// that number. From 10 upward the bar stays on sprite "9" while the counter keeps rising, and
    /// the higher value still counts in CalcOutcome.
    /// </summary>
    public void IncreaseCounter()
    {
        counter++;
        if (counter < 10)
        {
            powerBar.GetComponent<Image>().sprite = Resources.Load<Sprite>(counter.ToString());
        }
        else if (counter > 9 || counter < 13)
        {
            powerBar.GetComponent<Image>().sprite = Resources.Load<Sprite>("9");
        }
        else
        {
            powerBar.GetComponent<Image>().sprite = Resources.Load<Sprite>(counter.ToString());
        }
    }
    /// <summary>
    /// Hides the selection controls and shows the booster and an empty power bar. MatchEngine
    /// settles the round two seconds later, using whatever counter value has been reached by then.
    /// </summary>
    public void Play()
    {
        playButton.SetActive(false);
        playClick.SetActive(false);
        rosterPick.SetActive(false);
        booster.SetActive(true);
        powerBar.SetActive(true);
        powerBar.GetComponent<Image>().sprite = Resources.Load<Sprite>("emptybar");
        playersParent.SetActive(true);
        Invoke("MatchEngine", 2f);

    }
    /// <summary>
    /// Without a loaded card it only writes a prompt to the commentary and leaves the round
    /// unresolved. Otherwise CalcOutcome decides and plays the round.
    /// </summary>
    void MatchEngine()
    {
        if (currentPlayer == null)
        {
            GameObject.Find("Commentary").GetComponent<Text>().text = "Select a player from your roster first.";
            return;
        }
        CalcOutcome();
        commentaryPanel.SetActive(true);
        playersParent.SetActive(true);
    }

    /// <summary>
    /// Heals for 10,000 gold taken from the "Gold" pref. With less gold it calls the Manager's
    /// ShowInjuredAd instead and does not call Healing itself.
    /// </summary>
    public void HealPlayer()
    {
        myGold = PlayerPrefs.GetInt("Gold");
        if (myGold >= 10000)
        {
            myGold -= 10000;
            PlayerPrefs.SetInt("Gold", myGold);
            Healing();
        }
        else
        {
            gameManager.GetComponent<Manager>().ShowInjuredAd();
        }

    }

    /// <summary>
    /// Marks currentInjuredPlayer healthy with stamina 100 in the table and closes the injury
    /// panel. The in-match card is restored only while the play button is showing (between loading
    /// a card and pressing Play) and only when the displayed level is below 34. In that case the
    /// level is reread from the pref, replacing the 10 set for an injured card, and the rival's
    /// level is recomputed against it.
    /// </summary>
    public void Healing()
    {
        if (playButton.activeInHierarchy && currentPlayerLevel < 34) {
            Debug.Log(currentPlayerLevel);
            currentPlayerLevel = PlayerPrefs.GetInt("CurrentMatchPlayerLevel");
            Debug.Log(currentPlayerLevel);
           GameObject.Find("PlayerLevel").GetComponent<Text>().text = currentPlayerLevel.ToString();
            currentPlayerStatus = "Healthy";
            GetOpponentLevel();
        }
        Debug.Log("Healed player is: " + currentInjuredPlayer);
        // These updates use currentInjuredPlayer, set when the card was loaded injured or became
        // injured, rather than currentPlayer, which may already be null.
        gameManager.GetComponent<Manager>().UpdateDB("UPDATE PlayerList SET Status ='Healthy' WHERE Name = '" + Manager.EscapeSql(currentInjuredPlayer) + "'");
        Debug.Log("Stamina: " + currentInjuredPlayer);
        gameManager.GetComponent<Manager>().UpdateDB("UPDATE PlayerList SET Stamina = 100 WHERE Name = '" + Manager.EscapeSql(currentInjuredPlayer) + "'");//Reset stamina after healing
        currentPlayerStamina = 100;
        currentInjuredPlayerStatus = "Healthy";
        injuryPanel.SetActive(false);
        Debug.Log("Playerhealed");
    }
    /// <summary>
    /// Shows the injury panel with a heal prompt chosen by current gold: 10,000 or more offers a
    /// paid heal, and less offers an ad. Both buttons are enabled in either case, and HealPlayer
    /// repeats the gold check when pressed.
    /// </summary>
    public void ActivateInjuryPanel()
    {
        injuryPanel.SetActive(true);
        myGold = PlayerPrefs.GetInt("Gold");
        if (myGold >= 10000)
        {
            GameObject.Find("HealText").GetComponent<Text>().text = "Heal player for $10,000";
            GameObject.Find("HealText").GetComponent<Button>().enabled = true;
            GameObject.Find("HealImage").GetComponent<Button>().enabled = true;
        }
        else
        {
            GameObject.Find("HealText").GetComponent<Text>().text = "Not enough gold, watch an ad?";
            GameObject.Find("HealText").GetComponent<Button>().enabled = true;
            GameObject.Find("HealImage").GetComponent<Button>().enabled = true;
        }
        GameObject.Find("InjuryText").GetComponent<Text>().text = currentPlayer + " is injured!!!";
    }
    /// <summary>
    /// Does nothing when no card is loaded. It runs right after ReduceStamina, so it sees the
    /// stamina left after this round. Example: a card starting the round at 60 drops to 50 and
    /// faces the coin flip, while one at 10 drops to 0 and is injured.
    /// </summary>
    void Injury()
    {
        if (currentPlayer != null)
        {
            // At stamina 1 to 50 there is a one-in-two chance of injury, since
            // Random.Range(0,2) returns 0 or 1. At stamina 0 the card is always injured.
            if(currentPlayerStamina > 0 && currentPlayerStamina <= 50)
            {
                if (Random.Range(0,2) >= 1)
                {
                    currentInjuredPlayer = currentPlayer;
                    currentInjuredPlayerStatus = currentPlayerStatus;
                    Debug.Log(currentPlayer + " Is injured now");
                    currentPlayerStatus = "Injured";
                    gameManager.GetComponent<Manager>().UpdateDB("UPDATE PlayerList SET Status ='Injured' WHERE Name = '" + Manager.EscapeSql(currentInjuredPlayer) + "'");
                    ActivateInjuryPanel();
                }
                else { Debug.Log(currentPlayer + " almost got injured"); }
            }
            else if (currentPlayerStamina <= 0) 
            {
                currentInjuredPlayer = currentPlayer;
                Debug.Log(currentPlayer + " Is injured now");
                currentPlayerStatus = "Injured";
                gameManager.GetComponent<Manager>().UpdateDB("UPDATE PlayerList SET Status ='Injured' WHERE Name = '" + Manager.EscapeSql(currentInjuredPlayer) + "'");
                ActivateInjuryPanel();
            }
        }
    }
    /// <summary>
    /// Opens the commentary area now but shows the text three seconds later, after the round's
    /// animation has started.
    /// </summary>
    void Commentary(string text)
    {
        commentaryPanel.SetActive(true);
        commentaryText.SetActive(true);
        textToDisplay = text;
        Invoke("DisplayTextCommentary", 3f);
    }
    /// <summary>
    /// Fires from the delayed Invoke in Commentary. It reactivates the panel and text first,
    /// because GameObject.Find can only locate the text while it is active.
    /// </summary>
    void DisplayTextCommentary()
    {
        commentaryPanel.SetActive(true);
        commentaryText.SetActive(true);
        GameObject.Find("Commentary").GetComponent<Text>().text = textToDisplay;
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so the panel and text are turned on before the
    /// lookup and turned off again after the text is blanked.
    /// </summary>
    void ClearCommentary()
    {
        commentaryPanel.SetActive(true);
        commentaryText.SetActive(true);
        GameObject.Find("Commentary").GetComponent<Text>().text = string.Empty;
        commentaryText.SetActive(false);
        commentaryPanel.SetActive(false);
    }
    /// <summary>
    /// Shown only for a win, from EndGame, before the games-played count is raised, so it reads the
    /// count without this match. The remaining games are the next threshold minus that count, e.g.
    /// level 1 with 4 games played gives 9 − 4 = 5. At level 5 or above the line is left empty. It
    /// also shows the name and card sprite returned by the Manager's ReturnMotm.
    /// </summary>
    void ActivateEventsPanel()
    {
        int gamesToGo;
        string motmPlayer = gameManager.GetComponent<Manager>().ReturnMotm();
        eventsPanel.SetActive(true);
        int gamesPlayed = PlayerPrefs.GetInt("GamesPlayed");

        if (userLevel <= 1)
        {
            gamesToGo = level2 - gamesPlayed;
            GameObject.Find("GamesLeft").GetComponent<Text>().text = "You have played " + gamesPlayed + " games. You have " + gamesToGo + " more games to play till you reach the next level";
        }
        else if (userLevel <= 2)
        {
            gamesToGo = level3 - gamesPlayed;
            GameObject.Find("GamesLeft").GetComponent<Text>().text = "You have played " + gamesPlayed + " games. You have " + gamesToGo + " more games to play till you reach the next level";
        }
        else if (userLevel <= 3)
        {
            gamesToGo = level4 - gamesPlayed;
            GameObject.Find("GamesLeft").GetComponent<Text>().text = "You have played " + gamesPlayed + " games. You have " + gamesToGo + " more games to play till you reach the next level";
        }
        else if (userLevel <= 4)
        {
            gamesToGo = level5 - gamesPlayed;
            GameObject.Find("GamesLeft").GetComponent<Text>().text = "You have played " + gamesPlayed + " games. You have " + gamesToGo + " more games to play till you reach the next level";
        }
        else { GameObject.Find("GamesLeft").GetComponent<Text>().text = string.Empty; }

        GameObject.Find("ManoftheMatch").GetComponent<Text>().text = motmPlayer;
        GameObject.Find("MOTMLabel").GetComponent<Text>().text = "Man of the Match";
        GameObject.Find("MoMCard").GetComponent<Image>().sprite = Resources.Load<Sprite>(motmPlayer);
    }
    /// <summary>
    /// Fills the result panel. Only the "Lost" outcome uses its own sprite name; "Won" and "Tied"
    /// both load the "victory" sprite. AddGold sets goldToAdd first, and the n0 format shows 30000
    /// as "30,000".
    /// </summary>
    void ActivateEndGamePanel(string outcome)
    {
        endGamePanel.SetActive(true);
        if (outcome == "Lost")
        {
            GameObject.Find("ResultImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(outcome);
        }
        else {
            GameObject.Find("ResultImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("victory"); }

        GameObject.Find("FinalScore").GetComponent<Text>().text = "You: " + ScoreYou.ToString() + " Op: " + ScoreOp.ToString();
        GameObject.Find("FinalWinner").GetComponent<Text>().text = "You " + outcome + "!";
        GameObject.Find("NotableEvents").GetComponent<Text>().text = "You got " + goldToAdd.ToString("n0") + " from this match";
        
    }
    /// <summary>
    /// Takes 10 stamina per round, floored at 0, and writes it back, so a card at 5 ends at 0, not
    /// −5.
    /// </summary>
    void ReduceStamina()
    {
        currentPlayerStamina = currentPlayerStamina - 10;
        if(currentPlayerStamina < 0) { currentPlayerStamina = 0; }
        gameManager.GetComponent<Manager>().UpdateDB("UPDATE PlayerList SET Stamina = " + currentPlayerStamina + " WHERE Name ='" + Manager.EscapeSql(currentPlayer) + "'");
    }
    void PlayAudio()
    {

    }
    /// <summary>
    /// FindObjectsOfType returns the active AudioSources in the loaded scenes, and each one is
    /// stopped.
    /// </summary>
    void ClearAudio()
    {
        allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

        foreach (AudioSource audioS in allAudioSources)
        {
            audioS.Stop();
        }
    }
    /// <summary>
    /// Applies the round result. A user win moves the ball forward (MID to ATT, DEF to MID) or
    /// scores from ATT and returns to MID. An opponent win moves it back (MID to DEF, ATT to MID)
    /// or concedes from DEF and returns to MID. Each case plays an animation, a sound and a
    /// commentary line and schedules UpdatePositionText four seconds later; a goal also updates the
    /// score text after three seconds.
    /// </summary>
    void ChangePosition()
    {
        // Range(0, 2) excludes 2, so this is 0 or 1, matching the two entries of each animation
        // array.
        int animationValue = Random.Range(0, 2);
        if (animationValue > 1) { animationValue = 1; }
        Debug.Log("animation: " + animationValue);

        switch (roundWinner) 
        {
            case "user":
            {
                // Records a round won for this card in the Manager before the later reset clears
                // currentPlayer.
                gameManager.GetComponent<Manager>().AddRoundWon(currentPlayer);
                    switch (positionInField)
                    {
                        case "MID":
                        {
                                playerImage.GetComponentInParent<Animator>().Play(midAnimGood[animationValue]);
                                GameObject.Find("Good").GetComponent<AudioSource>().Play();
                                Commentary(midfieldGood[Random.Range(0, midfieldGood.Length)] + currentPlayer);
                            positionInField = "ATT";
                            Invoke("UpdatePositionText", 4f);
                            break;
                        }
                        case "DEF":
                        {
                            playerImage.GetComponentInParent<Animator>().Play(defAnimGood[animationValue]);
                                GameObject.Find("Good").GetComponent<AudioSource>().Play();
                                Commentary(defenseGood[Random.Range(0, defenseGood.Length)] + currentPlayer);
                            positionInField = "MID";
                            Invoke("UpdatePositionText", 4f);
                            break;
                        }
                        case "ATT":
                        {
                            // The score changes now, so EndGame and the end panel see it. The
                            // on-screen score only updates when ChangeScore runs.
                            ScoreYou = ScoreYou + 1;
                            Invoke("ChangeScore", 3f);
                            Debug.Log("GOOOOOOAAAAAALLLLL!!!! You scored");
                                playerImage.GetComponentInParent<Animator>().Play(attAnimGood[animationValue]);
                                GameObject.Find("Goal").GetComponent<AudioSource>().Play();
                                Commentary(attackGood[Random.Range(0, attackGood.Length)] + currentPlayer);
                            positionInField = "MID";
                            Invoke("UpdatePositionText", 4f);
                            break;
                        }
                    }
                break;
            }
            case "opponent": 
            {
                    switch (positionInField)
                    {
                        case "MID":
                        {
                                playerImage.GetComponentInParent<Animator>().Play(midAnimBad[animationValue]);
                                GameObject.Find("Bad").GetComponent<AudioSource>().Play();
                                Commentary(midfieldBad[Random.Range(0, midfieldBad.Length)] + currentPlayer);
                            positionInField = "DEF";
                            Invoke("UpdatePositionText", 4f);
                            break;
                        }
                        case "ATT":
                        {
                                playerImage.GetComponentInParent<Animator>().Play(attAnimBad[animationValue]);
                                GameObject.Find("Close").GetComponent<AudioSource>().Play();
                                Commentary(attackBad[Random.Range(0, attackBad.Length)] + currentPlayer);
                            positionInField = "MID";
                            Invoke("UpdatePositionText", 4f);
                            break;
                        }
                        case "DEF":
                        {
                            ScoreOp++;
                            Invoke("ChangeScore", 3f);
                            Debug.Log("GOOOOOOAAAAAALLLLL!!!! Opponent scores");
                                playerImage.GetComponentInParent<Animator>().Play(defAnimBad[animationValue]);
                                GameObject.Find("Bad").GetComponent<AudioSource>().Play();
                                Commentary(defenseBad[Random.Range(0, defenseBad.Length)] + currentPlayer);
                            positionInField = "MID";
                            Invoke("UpdatePositionText", 4f);
                            break;
                        }
                    }
                break;
            }
        }
        // These run immediately, while currentPlayer and its stats are still set; the reset that
        // clears them comes four seconds later in UpdatePositionText. Experience and stamina loss
        // are applied whatever the round's result.
        AddExperience();
        ReduceStamina();
        Injury();
    }

    /// <summary>
    /// Settles the match. A loss pays 10,000 gold, a draw 20,000 and a win 30,000, and a win also
    /// opens the events panel. The commentary line appears three seconds later.
    /// </summary>
    void EndGame()
    {
        
        if(ScoreOp > ScoreYou)
        {
            matchStatus = "loss";
        } else if (ScoreYou > ScoreOp)
        {
            matchStatus = "win";
            ActivateEventsPanel();
        } else { matchStatus =  "draw"; }
        if(matchStatus == "loss") 
        {
            Commentary("Sorry You lost!");
            AddGold(10000);
            ActivateEndGamePanel("Lost");
        }
        else if (matchStatus == "win")
        {
            Commentary("Good Job you won!");
            AddGold(30000);
            ActivateEndGamePanel("Won");
        }
        else 
        {
            Commentary("It was a draw! Good game!");
            AddGold(20000);
            ActivateEndGamePanel("Tied");
        }

        // When the limit was not reached, the scoreline result is redrawn as Lost and nothing
        // below runs, so games played, level, MatchPlayed and stamina stay unchanged.
        if (maxRound > round)
        {
                matchStatus = "loss";
                ActivateEndGamePanel("Lost");
        }
        else
        {
            int gamesPlayed = PlayerPrefs.GetInt("GamesPlayed");
            gamesPlayed++;
            PlayerPrefs.SetInt("GamesPlayed", gamesPlayed);
            // Level comes from the new count. For example, 20 games gives level 3, since 20 is
            // above 19 but not above 29. Below 10 games the earlier level is kept.
            if (gamesPlayed > level5) { userLevel = 5; }
            else if (gamesPlayed > level4) { userLevel = 4; }
            else if (gamesPlayed > level3) { userLevel = 3; }
            else if (gamesPlayed > level2) { userLevel = 2; }
            // LevelUP is raised only when the recomputed level differs from the stored one, and
            // this is checked before the stored level is overwritten.
            if (userLevel != PlayerPrefs.GetInt("Level")){ PlayerPrefs.SetInt("LevelUP", 1); }
            PlayerPrefs.SetInt("Level", userLevel);
            PlayerPrefs.SetInt("MatchPlayed", 1);
            AddStamina();
        }
    }

    /// <summary>
    /// After a completed match, every card the Manager lists as owned regains 20 stamina, capped at
    /// 100, so 90 becomes 100 and 40 becomes 60.
    /// </summary>
    void AddStamina()
    {
        List<string> myPlayers = gameManager.GetComponent<Manager>().GetAllOwned();
        for (int i = 0; i < myPlayers.Count; i++)
        {
            int playerStamina = gameManager.GetComponent<Manager>().ExecuteReturnIntQuery("SELECT Stamina FROM PlayerList WHERE Name = '" + Manager.EscapeSql(myPlayers[i]) + "'");
            playerStamina = Mathf.Min(100, playerStamina + 20);
            gameManager.GetComponent<Manager>().UpdateDB("UPDATE PlayerList SET Stamina = " + playerStamina + " WHERE Name = '" + Manager.EscapeSql(myPlayers[i]) + "'");
        }
    }
    /// <summary>
    /// Adds the payout to the "Gold" pref and keeps it in goldToAdd for the end panel text.
    /// </summary>
    void AddGold(int goldAdd)
    {
        goldToAdd = goldAdd;
        myGold = PlayerPrefs.GetInt("Gold");
        myGold = myGold + goldToAdd;
        PlayerPrefs.SetInt("Gold", myGold);
    }
    /// <summary>
    /// Returns to the card-picking state for the next round: every per-card field goes back to null
    /// or 0, and both cards show the avatar sprite. The ball position, scores, round counter and
    /// injury fields are kept. Clearing the commentary is delayed one second, so the line shown
    /// three seconds after the outcome stays visible briefly after this runs at four seconds.
    /// </summary>
    void ResetPlayers()
    {
        Invoke("ClearCommentary", 1f);
        powerBar.GetComponent<Image>().sprite = Resources.Load<Sprite>("emptybar");
        roundWinner = null;
        booster.SetActive(false);
        powerBar.SetActive(false);
        rosterClick.SetActive(true);
        rosterPick.SetActive(true);

        rosterClick.GetComponent<Animator>().Play("Flashing");

        // MatchEngine checks this for null to refuse a round until a new card is loaded.
        currentPlayer = null;
        opponentPlayer = null;
        counter = 0;
        currentPlayerLevel = 0;
        currentPlayerPosition = null;
        currentPlayerPotential = 0;
        currentPlayerStamina = 0;
        currentPlayerStarting = 0;
        currentPlayerStatus = null;
        opponentPlayerLevel = 0;
        opponentPlayerPosition = null;

        Debug.Log("Opponent match player: " + opponentPlayer);
        GameObject.Find("CardImage - Op").GetComponent<Image>().sprite = Resources.Load<Sprite>("avatar");
        GameObject.Find("PlayerName - Op").GetComponent<Text>().text = opponentPlayer;
        playersParent.SetActive(false);

        Debug.Log("my current match player: " + currentPlayer);
        GameObject.Find("CardImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("avatar");
        GameObject.Find("PlayerName").GetComponent<Text>().text = currentPlayer;
        GameObject.Find("PlayerLevel").GetComponent<Text>().text = currentPlayerLevel.ToString();

    }
    /// <summary>
    /// Called three seconds after a goal, so the scoreboard changes together with the delayed
    /// commentary.
    /// </summary>
    void ChangeScore()
    {
        
        GameObject.Find("Score").GetComponent<Text>().text = "You: " + ScoreYou.ToString() + " Op: " + ScoreOp.ToString();
    }

    /// <summary>
    /// Decides the round from the user's level plus a third of the power counter, against the
    /// rival's level plus a random 0 to 4, with equal totals going to the user. Example: level 25
    /// with counter 8 gives 25 + 8/3 = 27 by integer division, so a rival at 24 wins only on a draw
    /// of 4.
    /// </summary>
    void CalcOutcome()
    {
        // The division overwrites counter, which holds the reduced value afterwards; ResetPlayers
        // zeroes it for the next round.
        counter = counter / 3;
        int randomNum = Random.Range(0, 5);
        if (currentPlayerLevel + counter >= opponentPlayerLevel + randomNum)
        {
            Debug.Log("user wins and counter was " + counter);
            roundWinner = "user";
        }
        else if(currentPlayerLevel + counter < opponentPlayerLevel + randomNum)
        {
            Debug.Log("opponent wins and counter was " + counter);
            roundWinner = "opponent";
        }
        else
        {
            Debug.Log("its a tie and counter was " + counter);
            randomNum = Random.Range(0, 7);
            roundWinner = "tie";
        }
        ChangePosition();
    }

    /// <summary>
    /// Raises the card one level per round played until it reaches its potential, storing the
    /// result in the Current column. At level 24 with potential 25 it goes to 25 and then stops
    /// rising.
    /// </summary>
    void AddExperience()
    {
        Debug.Log(currentPlayer + "  level before increase is: " + currentPlayerLevel);
        Debug.Log(currentPlayer + "  potential before increase is: " + currentPlayerPotential);
        if (currentPlayerLevel < currentPlayerPotential)
        {
            currentPlayerLevel = currentPlayerLevel + 1;
            Debug.Log("currentplayer level increased to: " + currentPlayerLevel);
            gameManager.GetComponent<Manager>().UpdateDB("UPDATE PlayerList SET Current = '" + currentPlayerLevel + "' WHERE Name = '" + Manager.EscapeSql(currentPlayer) + "'");

        }
    }
    public void Run()
    {

    }

    public void Tackled()
    {
    }
    public void PassShoot()
    {

    }

    public void Saved()
    {

    }
    public void Defend()
    {
    }

    /// <summary>
    /// Quitting mid-match runs EndGame, which counts as a loss in the round check below, even
    /// though the gold for the scoreline has already been added. A match that has already ended
    /// at its round limit is not ended again.
    /// </summary>
    void OnApplicationQuit()
    {
        if (maxRound > round)
        {
            EndGame();
        }
    }
}
