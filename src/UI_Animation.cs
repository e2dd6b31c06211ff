using UnityEngine;

/// <summary>
/// Holds a single inspector flag; its Start and Update do nothing.
/// </summary>
public class UI_Animation : MonoBehaviour {

    public bool EnableAnimation;

	// Use this for initialization
	void Start () {
	
    
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
