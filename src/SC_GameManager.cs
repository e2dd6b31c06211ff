/*
 * Holds the match state as strings and updates it every frame. The start menu waits until both
 * player states read "Ready", then places a stage and enters "ST_Game". ST_Finish records a round
 * winner and raises that player's count, and a count of 5 runs ST_GameEnd, which clears the counts
 * and sets "ST_Reset". Other scripts both read and write GameState, so every state string must
 * match theirs exactly. On Android the back key toggles pause, or quits from the start menu.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class SC_GameManager : MonoBehaviour {

    public string GameState;
    public string Player1State;
    public string Player2State;

    public GameObject RoundWinner;
    public GameObject GUI_InGame;
    public GameObject Stage;

    public int[] test;

    public int Player1Count = 0;
    public int Player2Count = 0;
    public GameObject[] Stages;
    public int  WinnerCount = 0;
    float WaitTimer = 0;

    public bool WinnerTakes;
    public int TestStage;
    public int NoADS;

	// Use this for initialization
	void Start () {
        GameState = "ST_STARTMENU";
        Application.targetFrameRate = 60;
        // NoADS caches the stored flag at startup, but AdsShow reads the stored value again
        // instead of using this field.
        NoADS = EncryptedPlayerPrefs.GetInt("NoADS");
        Debug.Log(NoADS);
	}
	
	// Update is called once per frame
	void Update () {
        if (GameState == "ST_STARTMENU")
        {
                       
            // SC_UIButton writes both fields when the blue and red start buttons are pushed.
            // Entering the game sets them to "Game", so this branch does not fire again.
            if (Player1State=="Ready"&& Player2State=="Ready")
            {                
                    ChangeStage();
                    GameState = "ST_Game";
                    WinnerTakes = false;
                    Player1State = "Game";
                    Player2State = "Game";               
            }
        }

        else if (GameState == "ST_Game")
        {
            // Either count reaching exactly 5 ends the match. ST_GameEnd then resets the counts,
            // so this fires once per match.
            if (Player1Count == 5 | Player2Count == 5)
            {
                GameState = "ST_GameEnd";
                ST_GameEnd();
            }
        }

        else if (GameState == "ST_Reset")
        {
            // Every frame spent in ST_Reset hides all stages and shows one again. A random pick
            // can therefore change each frame until another script moves GameState on.
            ChangeStage();
            Debug.Log("statereset");
        }

        if (WinnerCount ==3)
        {
            
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (GameState == "ST_Pause")
                {
                    GameState = "ST_Game";
                }
                else if (GameState =="ST_Game")
                {
                    GameState = "ST_Pause";
                }
                else if (GameState == "ST_STARTMENU")
                {
                    Application.Quit();
                }
            }
        }
    }

    #region ST_Finish
    /// <summary>
    /// Called with the object that won the round. Only the names "Player1" and "Player2" raise a
    /// count, but any name still sets ST_Finish. That state makes SC_Rock destroy rocks and
    /// UI_InGameManager show the round result.
    /// </summary>
    public void  ST_Finish (GameObject winner)
    {
        Debug.Log("win");
        Debug.Log(winner);
        RoundWinner = winner;
        WinnerTakes = true;
        GameState = "ST_Finish";
        WinnerCount = 1;
        if (RoundWinner.name == "Player1")
        {
            Player1Count = Player1Count + 1;
        }
        else  if ( RoundWinner.name == "Player2")
        {
            Player2Count = Player2Count + 1;
        }
    }
    #endregion

    public void ST_Game()
    {

    }

    void ST_GameEnd()
    {
        if (Player1Count == 5)
        {

        }
        if (Player2Count == 5)
        {

        }
        // CountClear sets ST_Reset, which overrides the ST_GameEnd value assigned just before this
        // call.
        CountClear();        
    }

    void CountClear()
    {
        Player1Count = 0;
        Player2Count = 0;
        GameState = "ST_Reset";
       
    }

    void ChangeStage()
    {
        // Every stage is parked at y = -200 before one is moved to the origin, so a single stage
        // ends up at the origin.
        for (int x = 0; x < Stages.Length; x++)
        {
            Stages[x].transform.localPosition = new Vector3(0, -200, 0);
            Debug.Log("stageclear");
        }
        // A TestStage of 0 means a random choice. The int Random.Range excludes its upper bound,
        // so with 4 stages y is 0 to 3. Any other value selects that index directly.
        if (TestStage == 0)
        {
            int y = Random.Range(0, Stages.Length);
            Stages[y].transform.localPosition = new Vector3(0, 0, 0);
            Debug.Log(y);
        }
        else
        {
            Stages[TestStage].transform.localPosition = new Vector3(0, 0, 0);
            Debug.Log("test");
        }
    }

    public void AdsShow()
    {
        Debug.Log(EncryptedPlayerPrefs.GetInt("NoADS"));
        // An ad is shown only when the stored NoADS value is 0 and an ad is ready; otherwise
        // nothing happens.
        if (EncryptedPlayerPrefs.GetInt("NoADS")==0)
        {
            Debug.Log(Advertisement.IsReady());
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
                Debug.Log("adsshow");
            }
            else
            {
                return;
            }
        }
    }
}
