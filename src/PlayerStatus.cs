/*
 * Shows or hides an injury marker on a roster slot according to the player's Status column, which
 * it reads through the GameManager's Manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatus : MonoBehaviour
{
    public GameObject gameManager;
    private string playerName;
    private string status;
    private int level;
    private int stamina;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CheckStatus(string playerName)
    {
        status = gameManager.GetComponent<Manager>().ExecuteReturnStringQuery("SELECT Status FROM PlayerList WHERE Name = '" + Manager.EscapeSql(playerName) + "'");
        if(status == "Injured")
        {
            Debug.Log(playerName + " is injured");

            // Index 1 is the second Image in this object's hierarchy. The marker shows only when
            // Status is exactly "Injured".
            gameObject.GetComponentsInChildren<Image>()[1].enabled = true;
        } else { gameObject.GetComponentsInChildren<Image>()[1].enabled = false; }
    }
}
