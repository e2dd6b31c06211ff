/*
 * Destroys a rock when it touches a collider tagged Ground, or when the game manager's state
 * becomes ST_Finish, which clears rocks at the end of a round.
 */
using UnityEngine;

public class SC_Rock : MonoBehaviour {


    public GameObject GameManager;
	// Use this for initialization
	void Start () {
	}

    void OnEnable()
    {
        GameManager = GameObject.Find("Game_Manager");
        Debug.Log("make rock");
    }
	// Update is called once per frame
	void Update () {

        if (GameManager.GetComponent<SC_GameManager>().GameState == "ST_Finish")
        {
            Destroy(this.gameObject);
        }
	}


    void OnTriggerEnter2D ( Collider2D col )
    {
        if ( col.tag == "Ground" )
        {
           Destroy(this.gameObject);
        }
    }
}
