using UnityEngine;

public class SC_TouchManager : MonoBehaviour {


    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {


        // Fire1 also fires for the first touch on mobile, and mousePosition then gives that touch
        // point.
        if (Input.GetButtonDown("Fire1"))
        {
            //Ray Casting에 쓰이는 Mouse Position Get
            Vector2 rayPos = Camera.main.ScreenPointToRay(Input.mousePosition).origin;            
            Vector2 rayDirection = Camera.main.ScreenPointToRay(Input.mousePosition).direction;
            //RayCasting

            Collider2D col;
            // A 2D ray from the camera's origin picks the collider under the tap; a button needs a
            // Collider2D to be hit.
            col = Physics2D.Raycast(rayPos, rayDirection).collider;
            
            if (col != null && col.gameObject.GetComponent<SC_UIButton>() != null)
            {
                // The button acts on this flag in its own Update, so the press is handled at most
                // one frame later.
                col.gameObject.GetComponent<SC_UIButton>().BoolPush = true;
            }
        }
	}
}
