/*
 * Runs the contract negotiation screen for one player. Start reads the player, gold, the renewal
 * flag and a one-shot boost flag from PlayerPrefs, fills the labels, and calls CalcCost to set an
 * asking cost, an opening offer and an acceptance floor. ChangeOffer moves the offer and re-checks
 * it against gold. Negotiate either completes the deal and pays the offer out of stored Gold, or
 * raises the asking cost and starts over. LoadScene goes to the Loading or Recruit scene depending
 * on renewal, and clears that flag either way.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NegotiateManager : MonoBehaviour
{
    public GameObject Panel;
    public GameObject Accept;
    private string currentPlayerToRecruit;
    private int currentPlayerPotential;
    private int currentPlayerStarting;
    private bool negotiateBoostFactor;
    private int multiplier;
    private int gold;
    public bool renewal;

    private int cost;
    private int offer;
    /// <summary>
    /// This is the floor for a successful deal: 95 percent of cost, truncated toward zero by
    /// integer division.
    /// </summary>
    private int willAccept;
    private string[] dialogs = { "Not sure I agree with that", "How about this amount?", "Let's be reasonable", "Make me a better offer" };

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("renewal") == 1)
        {
            renewal = true;
        }
        else {
            renewal = false;
        }
        gold = PlayerPrefs.GetInt("Gold");
        
        // The stored flag is cleared as soon as it is read, so a boost applies to one visit of
        // this scene only.
        if (PlayerPrefs.GetInt("NegotiateBoostFactor") == 1)
        {
            negotiateBoostFactor = true;
            PlayerPrefs.SetInt("NegotiateBoostFactor", 0);
        }
        else
        {
            negotiateBoostFactor = false;
        }
        currentPlayerToRecruit = PlayerPrefs.GetString("currentPlayerToRecruit");
        currentPlayerPotential = PlayerPrefs.GetInt("CurrentPlayerPotential");
        currentPlayerStarting = PlayerPrefs.GetInt("CurrentPlayerStarting");

        Debug.Log("Negotiate: " + currentPlayerToRecruit);

        GameObject.Find("GoldText").GetComponent<Text>().text = "Gold: " + gold.ToString("n0");
        GameObject.Find("CardImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(currentPlayerToRecruit);
        GameObject.Find("PlayerName").GetComponent<Text>().text = currentPlayerToRecruit;
        GameObject.Find("PlayerDialog").GetComponent<Text>().text = currentPlayerToRecruit + ": Let's make a deal!";
        GameObject.Find("PlayerPosition").GetComponent<Text>().text = PlayerPrefs.GetString("currentPlayerToRecruitPosition");
        GameObject.Find("PlayerPotential").GetComponent<Text>().text = currentPlayerPotential.ToString();
        GameObject.Find("Potential").GetComponent<Text>().text = currentPlayerPotential.ToString();
        GameObject.Find("Starting").GetComponent<Text>().text = currentPlayerStarting.ToString();     

        // This must come after gold and negotiateBoostFactor are loaded, because CalcCost reads
        // both.
        CalcCost(currentPlayerStarting);
    }

    public void LoadScene()
    {
        // Both branches clear renewal in memory and in PlayerPrefs. A renewal also calls
        // ResetIndividual on the GameManager's Manager before loading the Loading scene.
        if (renewal)
        {
            renewal = false;
            PlayerPrefs.SetInt("renewal", 0);
            GameObject.Find("GameManager").GetComponent<Manager>().ResetIndividual(currentPlayerToRecruit);
            SceneManager.LoadScene("Loading");
        }
        else
        {
            renewal = false;
            PlayerPrefs.SetInt("renewal", 0);
            SceneManager.LoadScene("Recruit");
        }
    }

    public void ResetValues()
    {
        currentPlayerToRecruit = null;
        currentPlayerPotential = 0;
        currentPlayerStarting = 0;
    }

    /// <summary>
    /// This only refreshes the field and the label. The Accept button state follows the new gold
    /// the next time ChangeOffer or CalcCost runs.
    /// </summary>
    public void UpdateGold()
    {
        gold = PlayerPrefs.GetInt("Gold");
        GameObject.Find("GoldText").GetComponent<Text>().text = "Gold: " + gold.ToString("n0");
    }

    /// <summary>
    /// Random.Range with ints excludes the max, so the multiplier is -5 to 1 with the boost and -2
    /// to 4 without. Example: starting level 10 and multiplier 3 give a cost of 13,000 and a
    /// willAccept of 12,350. The offer is reset to the cost, so any earlier adjustments are
    /// discarded.
    /// </summary>
    private void CalcCost(int startingLevel)
    {
        if (negotiateBoostFactor)
        {
            multiplier = Random.Range(-5, 2);
        }
        else
        {
            multiplier = Random.Range(-2, 5);
        }
        Debug.Log("negotiateBoostFactor: " + negotiateBoostFactor);
        Debug.Log("multiplier: " + multiplier);
        cost = (startingLevel + multiplier) * 1000;

        offer = cost;
        willAccept = ((cost * 95) / 100);

        GameObject.Find("Cost").GetComponent<Text>().text = cost.ToString("n0");
        GameObject.Find("OfferText").GetComponent<Text>().text = offer.ToString("n0");

        Debug.Log(GameObject.Find("OfferText").GetComponent<Text>().text);

        // The Button component is disabled rather than hidden, so it stays visible but ignores
        // clicks while the offer exceeds gold.
        if (offer > gold)
        {
            Accept.GetComponent<Button>().enabled = false;
            Accept.GetComponentInChildren<Text>().text = "Not Enough Gold";
            Accept.GetComponentInChildren<Text>().color = Color.red;
            GameObject.Find("OfferText").GetComponent<Text>().color = Color.red;
        }
        else
        {
            Accept.GetComponent<Button>().enabled = true;
            Accept.GetComponentInChildren<Text>().text = "MAKE OFFER";
            Accept.GetComponentInChildren<Text>().color = Color.white;
            GameObject.Find("OfferText").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// increment may be negative to lower the offer; no bound is applied. The same gold check as in
    /// CalcCost sets the button state.
    /// </summary>
    public void ChangeOffer(int increment)
    {
        offer += increment;
        GameObject.Find("OfferText").GetComponent<Text>().text = offer.ToString("n0");
        if (offer > gold)
        {
            Accept.GetComponent<Button>().enabled = false;
            Accept.GetComponentInChildren<Text>().text = "Not Enough Gold";
            Accept.GetComponentInChildren<Text>().color = Color.red;
            GameObject.Find("OfferText").GetComponent<Text>().color = Color.red;
        }
        else
        {
            Accept.GetComponent<Button>().enabled = true;
            Accept.GetComponentInChildren<Text>().text = "MAKE OFFER";
            Accept.GetComponentInChildren<Text>().color = Color.white;
            GameObject.Find("OfferText").GetComponent<Text>().color = Color.white;
        }
    }

    public void Negotiate()
    {
        // With a positive cost, the untouched opening offer already meets willAccept, so the offer
        // can be cut by up to 5 percent of cost and still succeed.
        if(offer >= willAccept)
        {
            Debug.Log("Congrats you got the player!");
            GameObject.Find("Tada").GetComponent<AudioSource>().Play();
            GameObject.Find("GameManager").GetComponent<Manager>().OwnPlayer(currentPlayerToRecruit);
            Panel.SetActive(true);
            GameObject.Find("PanelCardImage").GetComponent<Image>().sprite = Resources.Load<Sprite>(currentPlayerToRecruit);
            GameObject.Find("PanelPlayerName").GetComponent<Text>().text = currentPlayerToRecruit;
            GameObject.Find("PanelText").GetComponent<Text>().text = "Congrats you got the player!";
            // gold is paid from the field, which holds the value read in Start or by UpdateGold,
            // and is then written back to PlayerPrefs.
            gold = (gold - offer);
            PlayerPrefs.SetInt("Gold", gold);
            GameObject.Find("GoldText").GetComponent<Text>().text = "Gold: " + PlayerPrefs.GetInt("Gold").ToString("n0");
            renewal = false;
            PlayerPrefs.SetInt("renewal", 0);
        }
        else
        {
            GameObject.Find("PlayerDialog").GetComponent<Text>().text = currentPlayerToRecruit + ": " + dialogs[Random.Range(0, dialogs.Length)];
            Debug.Log("Sorry that is too low for us to accept");
            // A refusal sets the base level 2 above the larger of the last cost in thousands and
            // the starting level, then draws a new multiplier. Example: a cost of 13,000 and a
            // starting level of 10 give CalcCost(15), which without the boost yields a new cost
            // between 13,000 and 19,000.
            CalcCost(Mathf.Max(cost / 1000, currentPlayerStarting) + 2);
        }
    }

    public void WatchAd()
    {
        GameObject.Find("GameManager").GetComponent<Manager>().ShowRewardedAd();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
