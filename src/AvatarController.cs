/*
 * Puts the first player's avatar on the welcome screen. It uses a Facebook Graph picture when a
 * Facebook id is stored and the Facebook save is in use, and otherwise the shared default sprite.
 * Start makes this choice once and SetFbAvatarUrl repeats it. The chosen sprite goes into the
 * static P1avatar for other code to read, and the downloaded picture is also written straight into
 * the target Image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections;

public class AvatarController : MonoBehaviour {
    
    public static string DEFAULT_AVATAR_SPRITE_NAME = "avatar_default";
    public static Sprite P1avatar;
    public static Sprite P2avatar;
    const int AVATAR_WIDTH = 256;
    const int AVATAR_HEIGHT = 256;

	// Use this for initialization
	void Start () {
        UpdateAvatar();
    }

    void UpdateAvatar(){
        // useLocalSave reads true when its key was never written, so a fresh install takes the
        // default path even if an id key exists.
        bool hasFb = PlayerPrefs.HasKey(Login.FACEBOOK_ID);

        if(hasFb && !Login.useLocalSave){
            string fbId = PlayerPrefs.GetString(Login.FACEBOOK_ID);
            if(!string.IsNullOrEmpty(fbId)){
	            StartCoroutine(SetAvatar(fbId, WelcomeUIReferences.Instance.avatarImage, SetP1AvatarSprite));
            }else{
                UseDefaultAvatar();
            }
        }else{
            UseDefaultAvatar();
        }
    }

	public static void SetP1AvatarSprite(Sprite sprite)
	{
		P1avatar = sprite;
	}

    public void UseDefaultAvatar(){
        P1avatar = SharedGraphics.shared.GetSprite(AvatarController.DEFAULT_AVATAR_SPRITE_NAME);
        if(WelcomeUIReferences.Instance != null){
        	WelcomeUIReferences.Instance.avatarImage.sprite = P1avatar;
        }
    }

    public void SetFbAvatarUrl(){
        UpdateAvatar();
    }
	
    public static IEnumerator SetAvatar(string facebookID, Image targetImage, Action<Sprite> callback = null){
        
        while(!FB.IsInitialized) yield return new WaitForEndOfFrame();
		// The loop above polls once per frame until the SDK is ready, and one more frame passes
		// before the request is sent.
		yield return new WaitForEndOfFrame();
		Sprite avatar = null;
        
        // An empty id or "-" skips the request, and the callback receives null.
        if(!string.IsNullOrEmpty(facebookID) && !facebookID.Equals("-"))
        {
            FB.API(string.Format("/{0}/picture?type=square&height={1}&width={2}", facebookID, AVATAR_HEIGHT, AVATAR_WIDTH), HttpMethod.GET, (result)=> {
                if (result.Error == null)
                {
					if(result.Texture != null)
					{
						// The sprite spans the whole downloaded texture, with its pivot at the
						// bottom-left corner (0,0).
						avatar = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0, 0));

						if (targetImage != null)
						{
							targetImage.sprite = avatar;
						}
					}
                } else {
					Debug.LogError(result.Error);
                }

				// This runs in the response handler, after the coroutine itself has ended; avatar
				// is still null here on an error or a missing texture.
				if(callback != null){
					callback(avatar);
				}
            });
        }else{
			if(callback != null){
				callback(avatar);
			}
		}
    }
}
