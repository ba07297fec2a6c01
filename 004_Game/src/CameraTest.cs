/*
 * Asks the user for webcam permission and waits for the answer. If permission is granted, it
 * starts the first listed camera at 400x300 and 15 fps and draws its image in the top-left corner
 * every GUI pass.
 */
using System.Collections;
using UnityEngine;

namespace Game
{

public class CameraTest : MonoBehaviour 
{
    public string cameraName= string.Empty ;
    public WebCamTexture cameraTexture;
    bool isPlay;
	void Start () 
    {
        StartCoroutine(Test());
	}

    void Update()
    {

    }

    IEnumerator Test()
    {
        // Yielding the request pauses the coroutine until the user answers, so the check below
        // sees the result.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            WebCamDevice[] devices = WebCamTexture.devices;
            if (devices.Length == 0)
            {
                yield break;
            }
            cameraName = devices[0].name;
            cameraTexture = new WebCamTexture(cameraName, 400, 300, 15);
            cameraTexture.Play();
            // isPlay gates OnGUI so drawing starts only after the texture exists and is playing.
            isPlay = true;
        }
    }

    void OnGUI()
    {
        if (isPlay)
        {
            GUI.DrawTexture(new Rect(0, 0, 400, 300), cameraTexture, ScaleMode.ScaleToFit);
        }
    }

    void OnDestroy()
    {
        if (cameraTexture != null)
        {
            cameraTexture.Stop();
        }
    }

}

}
