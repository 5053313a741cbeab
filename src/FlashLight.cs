/*
 * Drives the Android camera flash as a torch through the android.hardware.Camera Java API, using
 * Unity's JNI wrappers. flashToggle opens the camera on first use and keeps the handle for later
 * toggles. flashDestroy stops the preview and releases the camera, and the next toggle opens it
 * again.
 */
using UnityEngine;

public class FlashLight : MonoBehaviour
{
    /// <summary>
    /// Handle to android.hardware.Camera. It is opened on camera id 0 when first needed and kept
    /// until flashDestroy.
    /// </summary>
    AndroidJavaObject camera1;
    
	public void flashToggle(bool turn)
    {
        if (camera1 == null)
        {
            AndroidJavaClass cameraClass = new AndroidJavaClass("android.hardware.Camera");

            camera1 = cameraClass.CallStatic<AndroidJavaObject>("open", 0);
        }

        if (camera1 != null)
        {
            AndroidJavaObject cameraParameters = camera1.Call<AndroidJavaObject>("getParameters");

            // Torch mode is set through the camera parameters together with startPreview; turning
            // off sets mode "off" and stops the preview.
            if (turn)
            {
                cameraParameters.Call("setFlashMode", "torch");
                camera1.Call("setParameters", cameraParameters);
                camera1.Call("startPreview");
            }
            else
            {
                cameraParameters.Call("setFlashMode", "off");
                camera1.Call("setParameters", cameraParameters);
                camera1.Call("stopPreview");
            }
        }
    }

	public void flashDestroy()
    {
        if (camera1 != null)
        {
            camera1.Call("stopPreview");
            camera1.Call("release");
            // Clearing the handle makes the next flashToggle open the camera again.
            camera1 = null;
        }
    }
}
