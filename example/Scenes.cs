// The start's part of the engine (a stand-in, not the engine): builds each scene's objects, with the components and
// public fields that the game's scripts read, as the engine builds them from its scene files.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Host.Load calls this after clearing the object lists. Creation order matters here, because
    /// Press resolves names to the first match and show prints objects in this order.
    /// </summary>
    public static void Build(string scene)
    {
        if (scene.StartsWith("DemoEasySQLite"))
        {
            // The controller object is named after the scene, so "DemoEasySQLiteDynamic" gives
            // "DemoEasySQLiteDynamicController". Any other name starting "DemoEasySQLite" gets the
            // static controller.
            GameObject demo = new GameObject(scene + "Controller");
            if (scene == "DemoEasySQLiteDynamic")
            {
                demo.AddComponent<DemoEasySQLiteDynamicController>().dynamicDB = Database(demo);
            }
            else
            {
                demo.AddComponent<DemoEasySQLiteStaticController>().staticDB = Database(demo);
            }
            // Demo scenes get no GameManager or Click object.
            return;
        }
        GameObject gameManager = new GameObject("GameManager");
        // Every game scene starts with GameManager, so "GameManager." commands find it first. Its
        // Manager and its database sit on the same object, which Press searches in that order.
        gameManager.AddComponent<Manager>().dynamicDB = Database(gameManager);
        With<AudioSource>("Click");
        switch (scene)
        {
            case "Loading":
                LoadingManager loading = new GameObject("LoadingManager").AddComponent<LoadingManager>();
                loading.gameManager = gameManager;
                loading.levelUpPanel = Panel("LevelUpPanel");
                loading.newGamePanel = Panel("NewGamePanel");
                loading.startingRosterPanel = Panel("StartingRosterPanel");
                foreach (string role in new[] { "Attacker", "Midfielder", "Defender" })
                {
                    // The card images and texts are children of the inactive roster panel, so
                    // activeInHierarchy hides them until the panel is switched on.
                    With<Image>(role + "CardImage", loading.startingRosterPanel);
                    Texts(loading.startingRosterPanel, role + "PlayerName", role + "PlayerPotential", role + "PlayerPosition");
                }
                loading.actionPanel = Panel("ActionPanel");
                With<Image>("ActionPanelImage", loading.actionPanel);
                Texts(loading.actionPanel, "ActionPanelTitle", "ActionPanelText");
                With<AudioSource>("Tada");
                Texts(null, "Message");
                // A bare object, so show prints "Sure" whenever it is active.
                new GameObject("Sure");
                break;
            case "Recruit":
                FindPlayerManager finder = new GameObject("FindPlayerManager").AddComponent<FindPlayerManager>();
                // These clickable objects carry no components, so show lists them by name.
                finder.AttackClick = new GameObject("AttackClick");
                finder.MidfieldClick = new GameObject("MidfieldClick");
                finder.DefenseClick = new GameObject("DefenseClick");
                finder.NegotiateClick = new GameObject("NegotiateClick");
                finder.gameManager = gameManager;
                With<Image>("CardImage");
                Texts(null, "Advice", "PlayerName");
                break;
            case "Negotiate":
                NegotiateManager negotiate = new GameObject("NegotiateManager").AddComponent<NegotiateManager>();
                negotiate.Panel = Panel("Panel");
                With<Image>("PanelCardImage", negotiate.Panel);
                Texts(negotiate.Panel, "PanelPlayerName", "PanelText");
                negotiate.Accept = With<Button>("Accept");
                // AcceptText hangs under Accept, so it shares Accept's active state.
                With<Text>("AcceptText", negotiate.Accept);
                With<Image>("CardImage");
                With<AudioSource>("Tada");
                Texts(null, "GoldText", "PlayerName", "PlayerDialog", "PlayerPosition", "PlayerPotential", "Potential", "Starting", "Cost", "OfferText");
                break;
            case "SquadSelect":
                // Commands for this object must use the spelling "Matchmanager".
                MatchManager match = new GameObject("Matchmanager").AddComponent<MatchManager>();
                match.gameManager = gameManager;
                match.playersParent = With<Animator>("PlayersParent");
                match.playerImage = With<Image>("PlayerImage", match.playersParent);
                match.endGamePanel = Panel("EndGamePanel");
                With<Image>("ResultImage", match.endGamePanel);
                Texts(match.endGamePanel, "FinalScore", "FinalWinner", "NotableEvents");
                match.eventsPanel = Panel("EventsPanel");
                Texts(match.eventsPanel, "GamesLeft", "ManoftheMatch", "MOTMLabel");
                With<Image>("MoMCard", match.eventsPanel);
                match.injuryPanel = Panel("InjuryPanel");
                // HealText carries a Button as well as its Text.
                With<Text>("HealText", match.injuryPanel).AddComponent<Button>();
                With<Button>("HealImage", match.injuryPanel);
                Texts(match.injuryPanel, "InjuryText");
                match.commentaryPanel = new GameObject("CommentaryPanel");
                // The chain runs CommentaryPanel, then CommentaryText, then the Commentary text,
                // so hiding either ancestor hides the commentary.
                match.commentaryText = new GameObject("CommentaryText", match.commentaryPanel);
                Texts(match.commentaryText, "Commentary");
                match.rosterPick = new GameObject("RosterPick");
                match.rosterClick = With<Animator>("RosterClick");
                match.playClick = With<Animator>("PlayClick");
                match.booster = new GameObject("Booster");
                match.powerBar = With<Image>("PowerBar");
                match.playButton = new GameObject("PlayButton");
                match.good = With<AudioSource>("Good");
                match.bad = With<AudioSource>("Bad");
                match.close = With<AudioSource>("Close");
                match.goal = With<AudioSource>("Goal");
                RosterManager roster = new GameObject("RosterManager").AddComponent<RosterManager>();
                roster.gameManager = gameManager;
                // RosterManager gets the match object itself, not the MatchManager component.
                roster.matchManager = match.gameObject;
                roster.healthBoost = new GameObject("HealthBoost");
                GameObject rosterPanel = new GameObject("RosterPanel");
                // The loop builds forty slots named "0" to "39". Each has an Image and a
                // PlayerStatus that shares the GameManager, plus an InjuryMarker child and a
                // SlotName child. Press reaches only slot 0's InjuryMarker, because the names
                // repeat.
                for (int i = 0; i < 40; i++)
                {
                    GameObject slot = With<Image>(i.ToString(), rosterPanel);
                    slot.AddComponent<PlayerStatus>().gameManager = gameManager;
                    // With returns the GameObject, so GetComponent fetches the Image just added,
                    // and its sprite is set here.
                    With<Image>("InjuryMarker", slot).GetComponent<Image>().sprite = Resources.Load<Sprite>("InjuryMarker");
                    With<Text>("SlotName", slot);
                }
                With<SpriteRenderer>("Field");
                With<Image>("CardImage");
                With<Image>("CardImage - Op");
                Texts(null, "FieldPosition", "PlayerName", "PlayerLevel", "PlayerName - Op", "PlayerLevel - Op", "Score", "HealthBoostText");
                break;
            case "Shop":
                ShopManager shop = new GameObject("ShopManager").AddComponent<ShopManager>();
                shop.gameManager = gameManager;
                shop.unlockAll = new GameObject("UnlockAll");
                shop.unloackAllText = new GameObject("UnlockAllText");
                Texts(null, "MessageText");
                break;
            default:
                // GameManager and Click already exist when this throws, and Host.Load runs no
                // Start calls. From the console, "Error: There is no scene X" is printed.
                throw new ArgumentException("There is no scene " + scene);
        }
    }

    static EasySQLiteManager Database(GameObject owner)
    {
        EasySQLiteManager database = owner.AddComponent<EasySQLiteManager>();
        // Every scene's database is the same file, Game.db, under persistentDataPath, which the
        // tests also open directly.
        database.databaseName = "Game";
        return database;
    }

    static GameObject With<T>(string name, GameObject parent = null) where T : Component, new()
    {
        // The GameObject constructor registers the object with Host.objects and with its parent.
        GameObject gameObject = new GameObject(name, parent);
        gameObject.AddComponent<T>();
        // The object is returned rather than the component, so callers can hang children on it or
        // assign it to GameObject fields.
        return gameObject;
    }

    static void Texts(GameObject parent, params string[] names)
    {
        foreach (string name in names)
        {
            // Each name gets its own object holding an empty Text. A null parent makes the objects
            // top-level.
            With<Text>(name, parent);
        }
    }

    /// <summary>A panel that the scripts switch on, so it starts inactive.</summary>
    static GameObject Panel(string name)
    {
        GameObject panel = new GameObject(name);
        // Starting inactive also hides every child added under it, and GameObject.Find skips it.
        panel.SetActive(false);
        return panel;
    }
}
