/*
 * Downloads a text list of banner image URLs and product IDs, fetches each image, and later shows
 * one chosen at random as a sprite scaled to width by height. Start hides both objects and
 * launches the GetBannerInfo coroutine, which sets ready only after a list parses. Show then
 * displays a banner, and Update watches clicks on the image or close button, hides both, and runs
 * the stored callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BannerSystem : MonoBehaviour
{
	public int width;
	public int height;
	public GameObject image;
    public GameObject close;
    public Camera camera;

	private bool ready;

	private List<BannerInfo> bannerList = new List<BannerInfo>();

	/// <summary>
	/// -1 means no banner has been chosen yet, so Update opens no store page until Show picks one.
	/// </summary>
	private int currentBannerIndex = -1;
	private System.Action closeCB;

	public string url = "https://banner-config.example/banner.txt";
	IEnumerator GetBannerInfo()
	{
		WWW www = new WWW(url);
		yield return www;

		if (!www.isDone)
		{
			www.Dispose();
			yield break;
		}

		bannerList.Clear();

		string[] line = www.text.Split("\n"[0]);
		int count = 0;

		if (int.TryParse(line[0], out count) && count == 1)
		{

			for (int i = 1; i < line.Length; ++i)
			{

				line[i] = line[i].Replace("\r", string.Empty);
				if ((i-1) % 2  == 0)
				{
					BannerInfo info = new BannerInfo();
					info.img = line[i];
					bannerList.Add(info);

					WWW imageWww = new WWW(info.img);
					yield return imageWww;

					if (imageWww.isDone)
					{
						info.texture = imageWww.texture;
					}
					imageWww.Dispose();
				}
				else
				{
					// The ID line pairs with the preceding image line, since (2-1)/2 and (1-1)/2
					// both give 0.
					bannerList[(i - 1) / 2].productID = line[i];
				}
			}


			ready = true;
		}
		www.Dispose();
	}

    // Use this for initialization
    void Start()
    {
        image.SetActive( false);
        close.SetActive(false);
        ready = false;
        StartCoroutine(GetBannerInfo());
    }
	
	// Update is called once per frame
	void Update ()
	{
        // Clicks are ignored unless a banner is showing.
        if (false == image.activeSelf) return;
		if( Input.GetMouseButtonDown (0))
		{
            if (null == camera) return;
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
 
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000))
            {
                if (hit.collider != null)
                {
					if( hit.collider.gameObject == close )
                    {
                        image.SetActive(false);
                        close.SetActive(false);

						if (closeCB != null)
						{
							closeCB();
						}
                    }
					if (hit.collider.gameObject == image )
					{
						if( currentBannerIndex > -1 )
                        {

	                        image.SetActive(false);
	                        close.SetActive(false);
	                        if (closeCB != null)
	                        {
	                            closeCB();
	                        }
							Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", bannerList[currentBannerIndex].productID ));
						}
					}
                }
            }			
		}
	}

	public void Show( System.Action closeCallback )
	{
		// When the list isn't loaded, the callback runs at once so the caller continues without a
		// banner.
		if (ready == false)
		{
			if (closeCallback != null)
			{
				closeCallback();
			}
			return;
		}

		closeCB = closeCallback;

		if( bannerList.Count == 0)
		{
			return;
		}

		for( int i = 0; i < bannerList.Count; ++i) 
		{

		}

		int index = Random.Range(0, bannerList.Count);

		currentBannerIndex = index;



		Rect rect = new Rect(0,0, bannerList[index].texture.width , bannerList[index].texture.height );
		image.GetComponent<SpriteRenderer >(). sprite = Sprite.Create(bannerList[index].texture, rect, new Vector2(0.5f, 0.5f), 100);



		// With 100 pixels per unit, a 200-pixel texture and width 400 give scaleX 2, so the sprite
		// spans 4 units.
		float scaleX = (float)width / bannerList[index].texture.width;
		float scaleY = (float)height / bannerList[index].texture.height;
		image.transform.localScale = new Vector3(scaleX, scaleY, 1);

		// The collider size is divided by the scale, for example 400/100/2 = 2 local units, so
		// after scaling it matches the sprite's 4 units.
		image.GetComponent<BoxCollider>().size = new Vector3(width /100.0f  *  ( 1.0f /scaleX )  , height /100.0f *(1.0f/ scaleY) , 1);			

		image.SetActive(true);
		close.SetActive(true);
	}

	class BannerInfo
	{
		public string img;
		public string productID;
		public Texture2D texture;
	}

}
