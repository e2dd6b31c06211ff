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
			yield return new WaitForSeconds(3f);
		}
        Application.LoadLevel("tset");

	}

	// Update is called once per frame
	void Update () {
	
	}
}
