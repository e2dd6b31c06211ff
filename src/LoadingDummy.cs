using UnityEngine;
using System.Collections;

/// <summary>
/// On Android the loading scene stays up three seconds; elsewhere the next scene loads at once.
/// </summary>
public class LoadingDummy : MonoBehaviour
{

	// Use this for initialization
	IEnumerator Start ()
	{
		if (Application.platform == RuntimePlatform.Android )
		{
			float seconds = 3f;
			yield return	 new WaitForSeconds(seconds);
		}
        string levelName = "tset";
        Application.LoadLevel(levelName);

	}

	// Update is called once per frame
	void Update () {
	
	}
}
