/*
 * Runs the in-game HUD from the game manager's state string. Enabling it resets the score markers
 * and overlays and sets the state to ST_Wait. Each frame it then plays a 3-2-1 countdown in
 * ST_Wait, shows the pause controls in ST_Game and ST_Pause, and shows the round result in
 * ST_Finish. The countdown and the result display share CountTime and reset it when each finishes.
 * Pausing and a final win freeze play by setting Time.timeScale to 0.
 */
using UnityEngine;

public class UI_InGameManager : MonoBehaviour {


    public  GameObject  RedScore0;
    public GameObject RedScore1;
    public GameObject RedScore2;
    public GameObject RedScore3;
    public GameObject BlueScore0;
    public GameObject BlueScore1;
    public GameObject BlueScore2;
    public GameObject BlueScore3;

    public GameObject InGameBlueJumpButton;
    public GameObject InGameRedJumpButton;
  
    public GameObject RedScore;
    public GameObject BlueScore;

    public GameObject RedWin;
    public GameObject BlueWin;

    public GameObject PauseButton;
    public GameObject GotoHome;
    public GameObject ContinueButton;

    public GameObject Count_1;
    public GameObject Count_2;
    public GameObject Count_3;

    public GameObject GUI_Menu;
    public GameObject Game_Manager;

    public float CountTime=0;

    // Use this for initialization
    void Start () {

        // Each countdown object is switched on and then straight off, which runs its enable
        // callbacks once and leaves all three hidden.
        Count_3.SetActive(true);
        Count_3.SetActive(false);

        Count_2.SetActive(true);
        Count_2.SetActive(false);

        Count_1.SetActive(true);
        Count_1.SetActive(false);


    }

    void OnEnable()
    {
        // CountTime restarts at 0 so the countdown begins at "3" every time the HUD is shown.
        CountTime = 0;

        Count_2.SetActive(false);
        Count_3.SetActive(false);
        Count_1.SetActive(false);

        #region RedScore Initialize
        RedScore0.SetActive(true);
        RedScore1.SetActive(false);
        RedScore2.SetActive(false);
        RedScore3.SetActive(false);
        #endregion

        #region BlueScore Initialize
        BlueScore0.SetActive(true);
        BlueScore1.SetActive(false);
        BlueScore2.SetActive(false);
        BlueScore3.SetActive(false);
        #endregion

        RedWin.SetActive(false);
        BlueWin.SetActive(false);

        RedScore.SetActive(false);
        BlueScore.SetActive(false);

        #region Initialize SC_GameManager
        // Writing ST_Wait here starts the countdown. UI_Wait is called once now so this frame's
        // time is counted.
        Game_Manager.GetComponent<SC_GameManager>().GameState = "ST_Wait";
        UI_Wait();
        #endregion
    }
    // Update is called once per frame
    void Update () {


        // ST_Finish and ST_Wait are exclusive branches, but the ST_Game and ST_Pause checks below
        // are separate ifs. A switch to ST_Game made inside UI_Wait is therefore handled in the
        // same frame.
        if (Game_Manager.GetComponent<SC_GameManager>().GameState == "ST_Finish")
        {
            PauseButton.SetActive(false);
            UI_Finish();
        }
        else if (Game_Manager.GetComponent<SC_GameManager>().GameState == "ST_Wait")
        {
            PauseButton.SetActive(false);
            GotoHome.SetActive(false);
            ContinueButton.SetActive(false);
            UI_Wait();
        }

        if (Game_Manager.GetComponent<SC_GameManager>().GameState == "ST_Game")
        {
            PauseButton.SetActive(true);
            GotoHome.SetActive(false);
            ContinueButton.SetActive(false);
            // timeScale returns to 1 during play, undoing the 0 set by a pause or a final win.
            Time.timeScale = 1;
        }

        if (Game_Manager.GetComponent<SC_GameManager>().GameState == "ST_Pause")
        {
            PauseButton.SetActive(false);
            GotoHome.SetActive(true);
            ContinueButton.SetActive(true);
            // timeScale 0 freezes time-based movement and physics while paused. ContinueButton or
            // the Android back key returns the state to ST_Game.
            Time.timeScale = 0;
          
        }
    }

    void UI_Wait()
    {
        if (Game_Manager.GetComponent<SC_GameManager>().GameState == "ST_Wait")
        {
            // Example at 60 fps: each frame adds about 0.0167. "3" shows for the first second, "2"
            // until 2 s and "1" until 3 s, and on the first frame after 3 s the state becomes
            // ST_Game.
            CountTime += Time.deltaTime;
            if (CountTime <=1)
            {
                Count_3.SetActive(true);
            }
            else if (CountTime <= 2)
            {
                Count_3.SetActive(false);
                Count_2.SetActive(true);
            }
            else if (CountTime <= 3)
            {
                Count_2.SetActive(false);
                Count_1.SetActive(true);
            }
            else if (CountTime <= 4)
            {
                Count_1.SetActive(false);
                // CountTime is cleared here so UI_Finish starts its 2-second timer from 0.
                CountTime = 0;

               Game_Manager.GetComponent<SC_GameManager>().GameState="ST_Game";
               Game_Manager.GetComponent<SC_GameManager>().Player1State = "Game";
               Game_Manager.GetComponent<SC_GameManager>().Player2State = "Game";
             
            }
        }
    }


    void UI_Finish()
    {
        // A Player1 round win drives the Blue score objects.
        if (Game_Manager.GetComponent<SC_GameManager>().RoundWinner.name == "Player1")
        {
            // BlueScore is shown only while RedScore is hidden, so just one side's banner is
            // visible at a time.
            if (RedScore.activeSelf)
            {
                BlueScore.SetActive(false);
            }
            else
            {
                BlueScore.SetActive(true);
            }
            CountTime += Time.deltaTime;
            // After 2 seconds the banners hide and the state moves to ST_Reset, which makes
            // SC_GameManager place a stage again.
            if (CountTime >= 2)
            {
                BlueScore.SetActive(false);
                RedScore.SetActive(false);
                Game_Manager.GetComponent<SC_GameManager>().GameState = "ST_Reset";
                CountTime = 0;
            }

            // Score markers accumulate, because markers turned on in earlier rounds stay on. A
            // count of 3 also shows the win banner and the home button and sets timeScale to 0.
            // That makes Time.deltaTime 0, so CountTime stops growing and the state stays
            // ST_Finish until the home button is used.
            if (Game_Manager.GetComponent<SC_GameManager>().Player1Count == 1)
            {
                BlueScore1.SetActive(true);
            }
            else if (Game_Manager.GetComponent<SC_GameManager>().Player1Count == 2)
            {
                BlueScore2.SetActive(true);
            }
            else if (Game_Manager.GetComponent<SC_GameManager>().Player1Count == 3)

            {

                BlueScore3.SetActive(true);
                BlueScore.SetActive(false);
                RedScore.SetActive(false);
                BlueWin.SetActive(true);
                GotoHome.SetActive(true);

                Time.timeScale = 0;
            }
        }

        // Mirrors the Player1 branch, using the Red objects and Player2Count.
        if (Game_Manager.GetComponent<SC_GameManager>().RoundWinner.name == "Player2")
        {
            if (BlueScore.activeSelf)
            {
                RedScore.SetActive(false);
            }
            else
            {
                RedScore.SetActive(true);
            }
            CountTime += Time.deltaTime;
            if (CountTime >= 2)
            {
                RedScore.SetActive(false);
                BlueScore.SetActive(false);
                Game_Manager.GetComponent<SC_GameManager>().GameState = "ST_Reset";
                CountTime = 0;
            }
            if (Game_Manager.GetComponent<SC_GameManager>().Player2Count == 1)
            {
                RedScore1.SetActive(true);
            }
            else if (Game_Manager.GetComponent<SC_GameManager>().Player2Count == 2)
            {
                RedScore2.SetActive(true);
            }
            else if (Game_Manager.GetComponent<SC_GameManager>().Player2Count == 3)
            {

                RedScore3.SetActive(true);
                RedScore.SetActive(false);
                BlueScore.SetActive(false);
                RedWin.SetActive(true);
                GotoHome.SetActive(true);
                Time.timeScale = 0;
            }
        }
    }


    void UI_RedWin()
    {

    }

    void UI_BlueWin()
    {


    }

    void Pause()
    {

    }

    void Continue()
    {


    }
}
