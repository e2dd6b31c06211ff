/*
 * Acts on a push flagged by BoolPush, which SC_TouchManager sets on a raycast hit; the next Update
 * handles it according to the object's tag. Start buttons toggle their own Ready flag and mark the
 * matching player state in SC_GameManager. Pause, continue and home buttons write GameState
 * directly.
 */
using UnityEngine;

public class SC_UIButton : MonoBehaviour {
    
    public bool BoolPush;
    public bool Ready;
    public SC_GameManager GameManager;

    // Use this for initialization
    void Start () {
        BoolPush = false;
        Ready = false;
	}
	
	// Update is called once per frame
	void Update () {

        if (BoolPush)
        {
            Pushed();
        }
        // The manager reference is refreshed every frame by finding the object named Game_Manager.
        GameManager = GameObject.Find("Game_Manager").GetComponent<SC_GameManager>();
    }

    void Pushed()
    {
        if (gameObject.tag== "IAPButton")
        {

        }

        else if (gameObject.tag=="NewGame")
        {
            // Opens an external store page. BoolPush is cleared so the page opens once per push.
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.othergame");
            BoolPush = false;
        }

        else {
            // For all other tags a push toggles Ready. The first push on a blue or red button sets
            // that player's state; a second push only clears Ready and leaves the player state at
            // "Ready".
            if (Ready == false)
            {
                if (gameObject.tag == "BlueButton")
                {
                    GameManager.Player1State = "Ready";
                    Ready = true;
                }
                if (gameObject.tag == "RedButton")
                {
                    GameManager.Player2State = "Ready";
                    Ready = true;
                }
            }
            else
            {
                Ready = false;
            }
            if (gameObject.tag == "GoToHomeButton")
            {
                // SC_UIManager picks up ST_GoToHome and returns to the menu. timeScale goes back
                // to 1 because the pause and win screens set it to 0.
                GameManager.GameState = "ST_GoToHome";
                GameManager.AdsShow();
                Time.timeScale = 1;
            }
            if (gameObject.tag == "ContinueButton")
            {
                GameManager.GameState = "ST_Game";
                gameObject.SetActive(false);
            }
            if (gameObject.tag == "PauseButton")
            {
                GameManager.GameState = "ST_Pause";
                gameObject.SetActive(false);
            }
            // Stop followed by Play restarts the press animation from the beginning, even if it
            // was already playing.
            gameObject.GetComponent<Animation>().Stop();
            gameObject.GetComponent<Animation>().Play();
            BoolPush = false;

            Debug.Log(Ready);
        }
        
    }

    void ResetButton()
    {
        BoolPush = false;
    }
}
