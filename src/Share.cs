/*
 * Starts Android share intents from Unity through JNI, for plain text, text with a screenshot, and
 * text with an audio file. In the editor the public On* methods only log. Elsewhere they start
 * coroutines that wait for the end of the frame, build an ACTION_SEND intent carrying EXTRA_TEXT
 * and start it from the current activity. For images, OnShareTextWithImage first captures the
 * screen into a texture, and SaveAndShare writes it as a PNG, attaches its file Uri and opens a
 * chooser.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using UniRx;

public class Share : MonoBehaviour
{
    IEnumerator ShareAndroidText(string text)
    {
        yield return new WaitForEndOfFrame();
        
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        // Intent setters return the intent itself, which is why they are called with an
        // AndroidJavaObject result that is then ignored.
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        // UnityPlayer.currentActivity provides the Activity that starts the intent.
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
    
    IEnumerator SaveAndShare(string text, Texture2D texture, string filename)
    {
        yield return new WaitForEndOfFrame();
        
        // Once the PNG bytes are taken the texture is no longer needed, so this coroutine destroys
        // the texture it was handed.
        byte[] bytes = texture.EncodeToPNG();
        Destroy(texture);
        // The filename is given without an extension and ".png" is appended, so a repeated name
        // overwrites the earlier file.
        string path = Application.persistentDataPath + "/" + filename + ".png";
        File.WriteAllBytes(path, bytes);
        
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);
        // Uri.fromFile gives a file: Uri pointing at the saved PNG.
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

        bool fileExist = fileObject.Call<bool>("exists");
        Debug.Log("File exist : " + fileExist);

        // When the file is missing, the intent still goes out with the text only.
        if (fileExist) {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }
        
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        
        // Wrapping the intent in createChooser titled "Share" makes Android show the app picker,
        // unlike the text and audio paths, which start the intent directly.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share");
        currentActivity.Call("startActivity", jChooser);
    }
    
    IEnumerator ShareTextAudio(string text, string path)
    {
        yield return new WaitForEndOfFrame();
        
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "audio/*");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        // path is used as given, so it must be the full path of the file on the device.
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

        bool fileExist = fileObject.Call<bool>("exists");
        Debug.Log("File exist : " + fileExist);

        if (fileExist) {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }
        
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    public void OnShareSimpleText(string text)
    {
        if (Application.isEditor)
        {
            Debug.Log("Share with image");
        }
        else
        {
            StartCoroutine(ShareAndroidText(text));
        }
    }

    public void OnShareTextWithImage(string text, string filename)
    {
        if (Application.isEditor)
        {
            Debug.Log("Share with image");
        }
        else
        {
            // Waits for one end of frame so the frame is fully rendered, then makes a screen-sized
            // texture. ReadPixels copies the screen from the origin into it and Apply uploads the
            // result. SaveAndShare then waits one more end of frame before encoding.
            Observable.EveryEndOfFrame()
                .Take(1)
                .SelectMany(_ => Observable.Return(
                    new Texture2D(Screen.width, Screen.height)))
                .Do(t =>
                {
                    t.ReadPixels(
                        new Rect(0, 0, Screen.width,
                            Screen.height), 0,
                        0);
                })
                .Do(t =>
                {
                    t.Apply();
                })
                .Subscribe(t =>
                {
                    StartCoroutine(SaveAndShare(text, t, filename));
                });
        }
    }
    
    public void OnShareTextWithAudio(string text, string path)
    {
        if (Application.isEditor)
        {
            Debug.Log("Share with audio");
        }
        else
        {
            StartCoroutine(ShareTextAudio(text, path));
        }
    }
}
