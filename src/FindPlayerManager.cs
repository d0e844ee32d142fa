/*
 * Drives the scouting screen: on start it hides all four buttons, writes advice about which
 * positions the owned roster lacks, then shows either the position buttons or the negotiate
 * button. The choice rests on the "PlayerName" text, which Manager.FindPlayer fills in before
 * calling ActivateClicks again, so the screen flips from picking a position to negotiating once a
 * player has been drawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindPlayerManager : MonoBehaviour
{
	  public GameObject AttackClick;
    public GameObject MidfieldClick;
    public GameObject DefenseClick;
    public GameObject NegotiateClick;
    public GameObject gameManager;


	// Use this for initialization
	void Start ()
    {

        AttackClick.SetActive(false);
        MidfieldClick.SetActive(false);
        DefenseClick.SetActive(false);
        NegotiateClick.SetActive(false);

        CheckPositions();
        ActivateClicks();
    }

    /// <summary>
    /// Asks Manager once per position. The branches run from all three missing, through pairs, to
    /// single gaps, so the first match is the most complete message. With every position filled, no
    /// branch runs and the advice text is left unchanged.
    /// </summary>
    private void CheckPositions()
    {

       bool attack = gameManager.GetComponent<Manager>().CheckAttackers();
       bool mid = gameManager.GetComponent<Manager>().CheckMidfielders();
       bool def = gameManager.GetComponent<Manager>().CheckDefenders();

        if(!attack && !mid && !def)
        {
            GameObject.Find("Advice").GetComponent<Text>().text = "You need one of each position";
        }
        else if(!attack && !mid)
        {
            GameObject.Find("Advice").GetComponent<Text>().text = "You need an attacker and a midfielder";
        }
        else if( !attack && !def)
        {
            GameObject.Find("Advice").GetComponent<Text>().text = "You need an attacker and a defender";
        }
        else if( !mid && !def)
        {
            GameObject.Find("Advice").GetComponent<Text>().text = "You need a midfielder and a defender";
        }
        else if( !mid)
        {
            GameObject.Find("Advice").GetComponent<Text>().text = "You need a midfielder";
        }
        else if( !def)
        {
            GameObject.Find("Advice").GetComponent<Text>().text = "You need a defender";
        }
        else if(!attack)
        {
            GameObject.Find("Advice").GetComponent<Text>().text = "You need an attacker";
        }

    }

    /// <summary>
    /// An empty name means no player has been drawn yet, so the position buttons go on and
    /// negotiate goes off. Any name reverses both.
    /// </summary>
    public void ActivateClicks()
    {

        if(GameObject.Find("PlayerName").GetComponent<Text>().text == string.Empty )
        {
            AttackClick.SetActive(true);
            MidfieldClick.SetActive(true);
            DefenseClick.SetActive(true);

            NegotiateClick.SetActive(false);

        }
        else if(GameObject.Find("PlayerName").GetComponent<Text>().text != string.Empty )
        {
            AttackClick.SetActive(false);
            MidfieldClick.SetActive(false);
            DefenseClick.SetActive(false);

            NegotiateClick.SetActive(true);

        }

    }
	
	// Update is called once per frame
	void Update ()
    {

    }
}
