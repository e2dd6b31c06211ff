/*
 * Initializes Unity Ads at startup. It uses the iOS game id string on iPhone builds and the
 * Android id string on every other platform.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class admobtest : MonoBehaviour
{
	public GameObject Game_Manager;

	void Start ()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
            Advertisement.Initialize("YOUR_IOS_GAME_ID");
        }
        else
        {
            Advertisement.Initialize("YOUR_ANDROID_GAME_ID");
        }
	}
	

	void Update ()
	{
	
	}


}
