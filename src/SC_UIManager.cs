/*
 * Watches the game manager for ST_GoToHome and then returns to the start menu. It sets the state
 * to ST_STARTMENU, clears both player states and all counters, shows the home menu and hides the
 * in-game UI.
 */
using UnityEngine;

public class SC_UIManager : MonoBehaviour {

    public GameObject HomeMenu;
    public GameObject InGame;
    public GameObject Game_Manager;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

        if (Game_Manager.GetComponent<SC_GameManager>().GameState == "ST_GoToHome")
        {
            UI_GoToHome();
        }
	}

    void UI_GoToHome()
    {
        Game_Manager.GetComponent<SC_GameManager>().GameState = "ST_STARTMENU";
        // The player states are cleared because SC_GameManager starts a match as soon as both read
        // "Ready".
        Game_Manager.GetComponent<SC_GameManager>().Player1State = string.Empty;
        Game_Manager.GetComponent<SC_GameManager>().Player2State = string.Empty;
        Game_Manager.GetComponent<SC_GameManager>().Player1Count = 0;
        Game_Manager.GetComponent<SC_GameManager>().Player2Count = 0;
        Game_Manager.GetComponent<SC_GameManager>().WinnerCount = 0;
        HomeMenu.SetActive(true);
        InGame.SetActive(false);
    }
}
