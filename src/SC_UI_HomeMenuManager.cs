/*
 * Drives the home menu. Enabling it shows the logos, start buttons and background, plays the start
 * sound and moves both players into place. Each frame it mirrors the two start buttons' Ready
 * flags onto the ready markers. When both buttons are ready it hides the menu and shows the
 * in-game UI.
 */
using UnityEngine;

public class SC_UI_HomeMenuManager : MonoBehaviour {


    public GameObject RedStartButton;
    public GameObject BlueStartButton;
    public GameObject RedReady;
    public GameObject BlueReady;
    public GameObject Logos1;
    public GameObject Logos2;
    public GameObject Logos3;
    public GameObject InGameUI;
    public GameObject MenuUI;
    public GameObject Background;
    public GameObject NewGame;

    public AudioClip[] StartSound;

    public string UIState;

	// Use this for initialization
	void Start () {
        UIState = "UIST_MENU";
       
    }

    void OnEnable()
    {
        Logos1.SetActive(true);
        Logos2.SetActive(true);
        Logos3.SetActive(true);

        RedStartButton.SetActive(true);
        BlueStartButton.SetActive(true);

        RedReady.SetActive(false);
        BlueReady.SetActive(false);

        Background.SetActive(true);
        NewGame.SetActive(true);

       // Always plays the first clip, so StartSound needs at least one element and an AudioSource
       // must be on this object.
       GetComponent<AudioSource>().PlayOneShot(StartSound[0]);

       // Players are found by name and put at fixed spots on either side of center (x ±1.2, y 1.7)
       // every time the menu is enabled.
       GameObject.Find("Player1").transform.localPosition = new Vector3(-1.2f, 1.7f, 0);
        GameObject.Find("Player2").transform.localPosition = new Vector3(1.2f,1.7f, 0);

        if (EncryptedPlayerPrefs.GetInt("NoADS") == 1)
        {

        }
    }

        // Update is called once per frame
        void Update () {

        // Click is always true, so the test below simply requires both Ready flags to be true.
        bool Click = true;
        if (RedStartButton.GetComponent<SC_UIButton>().Ready)
        {
            RedReady.SetActive(true);

        }
        else
        {
            RedReady.SetActive(false);
        }

        if (BlueStartButton.GetComponent<SC_UIButton>().Ready)
        {
            BlueReady.SetActive(true);
        }
        else
        {
            BlueReady.SetActive(false);
        }

        // The & operator evaluates both sides, but the result is the same as requiring both
        // buttons to be ready.
        if  (BlueStartButton.GetComponent<SC_UIButton>().Ready==Click& RedStartButton.GetComponent<SC_UIButton>().Ready==Click)
        {
            IntoInGame();            
        }      
        
	}

    void IntoInGame()
    {
        // Ready is cleared first so Update does not switch again on the next frame, and so both
        // buttons start unready the next time the menu appears.
        BlueStartButton.GetComponent<SC_UIButton>().Ready = false;
        RedStartButton.GetComponent<SC_UIButton>().Ready = false;

        Logos1.SetActive(false);
        Logos2.SetActive(false);
        Logos3.SetActive(false);

        RedStartButton.SetActive(false);
        BlueStartButton.SetActive(false);

        RedReady.SetActive(false);
        BlueReady.SetActive(false);
        Background.SetActive(false);
        InGameUI.SetActive(true);
        MenuUI.SetActive(false);
        NewGame.SetActive(false);
        Debug.Log("adrequest");
    }

    public void NewGameLink()
    {
        // Opens an external store page in the browser.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzlegame");

    }

}
