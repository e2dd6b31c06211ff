/*
 * Acts as a pickup that players touch. A touch hides and disables it and spawns DropItem near
 * DropZone, and it reappears when the game manager is in ST_Wait before a round.
 */
using UnityEngine;

public class SC_Item_Rock : MonoBehaviour {


    public  GameObject DropZone;
    public GameObject DropItem;
    public Vector3 RealDropZone;
    public GameObject GameManager;

	// Use this for initialization
	void Start () {
        GameManager = GameObject.Find("Game_Manager");
	}
	
	// Update is called once per frame
	void Update () {

        // Re-enables the renderer and collider every frame during ST_Wait, which restores the
        // pickup for the next round.
        if (GameManager.GetComponent<SC_GameManager>().GameState == "ST_Wait")
        {
            this.GetComponent<SpriteRenderer>().enabled = true;
            this.GetComponent<Collider2D>().enabled = true;
        }
	}


    void OnTriggerEnter2D ( Collider2D col )
    {
        if ( col.tag == "Player" )
        {
            this.GetComponent<SpriteRenderer>().enabled = false;
            this.GetComponent<Collider2D>().enabled = false;           
            // The int overload of Random.Range is used, so the x offset from DropZone is a whole
            // number. y comes from DropZone and z is 0.
            RealDropZone = new Vector3(DropZone.transform.position.x + Random.Range(2,-2), DropZone.transform.position.y,0);
            Instantiate(DropItem, RealDropZone, DropZone.transform.rotation);
        }
    }
}
