/*
 * Shows the device camera feed on a RawImage and keeps its rotation, mirroring and aspect ratio
 * matched to the camera. OnEnable waits one end of frame, then calls PlayCamera(true). OnDisable
 * stops the feed and paints the image black. PlayCamera first needs the Android camera permission.
 * Without it, RequestPermission asks for it and checkAccessCam polls every second until it is
 * granted, and either path calls PlayCamera again. Update reapplies rotation and aspect every
 * frame while the feed runs, and getPhoto copies the current frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

// Веб-камера на телефоне + сделать скриншот
[RequireComponent(typeof(AspectRatioFitter))]
public class WebCamera : MonoBehaviour
{
    private WebCamTexture cameraTexture;
    public RawImage rawImage;
    private RectTransform rectTransform;
    private AspectRatioFitter aspectRatioFitter;
    private WebCamDevice[] devices;
    [HideInInspector]
    public bool isOneCam = true;
    private bool isCamOn;
    /// <summary>
    /// Kept across stops, so starting again reuses the last chosen facing.
    /// </summary>
    private bool isFrontCam = false;


    void Awake()
    {
        devices = WebCamTexture.devices;
        isOneCam = devices.Length < 2;
        rectTransform = GetComponent<RectTransform>();
        aspectRatioFitter = GetComponent<AspectRatioFitter>();
        // Replaces any inspector value, so the RawImage must sit on this same object.
        rawImage = GetComponent<RawImage>();
    }

    public void SwitchCamera(bool isFront = false)
    {
        try
        {
            if (devices.Length < 2)
            {
                return;
            }
            if (cameraTexture != null)
            {
                foreach (var device in devices)
                {
                    // Selects devices by facing. The loop does not stop at the first match, so
                    // each match restarts the texture and the last device with that facing stays
                    // selected.
                    if (device.isFrontFacing && isFront || (!device.isFrontFacing && !isFront))
                    {
                        cameraTexture.Stop();
                        cameraTexture.deviceName = device.name;
                        isFrontCam = isFront;
                        cameraTexture.Play();
                        rawImage.texture = cameraTexture;
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
    
    public void PlayCamera(bool play = true)
    {
        // Without permission, a request to stop has nothing to stop and returns before any
        // permission prompt.
        if (!UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA) && play == false)
        {
            return;
        }
        if (!RequestPermission()) 
        {
            return;
        }
        
        try
        {
            if (cameraTexture == null)
            {
                // The parameterless WebCamTexture uses the default device.
                cameraTexture = new WebCamTexture();
            }
            rawImage.texture = cameraTexture;
            if (cameraTexture != null)
            {
                if (play == true && !cameraTexture.isPlaying)
                {
                    if (!isOneCam)
                    {
                        SwitchCamera(isFrontCam);
                    }
                    else
                    {
                        cameraTexture.Play();
                    }
                    isCamOn = true;
                    rawImage.color = Color.white;
                }
                else if (play == false && cameraTexture.isPlaying)
                {
                    cameraTexture.Stop();
                    // Dropping the texture on stop means the next play creates a fresh one.
                    cameraTexture = null;
                    rawImage.texture = null;
                    isCamOn = false;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Copies the current frame into a new texture of the feed's size, which the caller then owns;
    /// returns null when no texture exists.
    /// </summary>
    public Texture2D getPhoto()
    {
        if (cameraTexture != null)
        {
            Texture2D photo = new Texture2D(cameraTexture.width, cameraTexture.height);
            photo.SetPixels(cameraTexture.GetPixels());
            photo.Apply();

            return photo;
        }
        return null;
    }

    CompositeDisposable disCam;
    Coroutine wt;
    void OnEnable()
    {
        disCam = new CompositeDisposable();
        wt = StartCoroutine(Wt());
    }

    IEnumerator Wt()
    {
        yield return new WaitForEndOfFrame();
        try
        {
            PlayCamera(true);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    void OnDisable()
    {
        disCam.Clear();
        StopCoroutine(wt);
        try
        {
            if (cameraTexture != null)
            {
                // The texture is stopped but kept, so the next enable finds it idle and plays it
                // again.
                rawImage.color = Color.black;
                cameraTexture.Stop();
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
    
    void UpdateCameraBackground()
    {
        if (cameraTexture == null)
        {
            return;
        }
        if (!isCamOn)
        {
            return;
        }

        int videoRotAngle = cameraTexture.videoRotationAngle;
        // Undoes the camera's rotation, and the front camera is also turned 180° about Y to mirror
        // it. Example: videoRotationAngle 90 gives z = -90.
        int counterRotAngle = -videoRotAngle;

        rectTransform.localEulerAngles = new Vector3(0, isFrontCam ? 180f : 0, counterRotAngle);

        // Example: a 1280×720 feed gives 1.78, which the AspectRatioFitter applies to this rect.
        float videoRatio = (float)cameraTexture.width / cameraTexture.height;
        aspectRatioFitter.aspectRatio = videoRatio;
    }

    void Update() {
        try
        {
            UpdateCameraBackground();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    public bool RequestPermission()
    {
        // When already permitted this returns true at once. Otherwise the caller gets false, and
        // the camera starts later from the grant callback or from the polling.
        if (UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA)) return true;
        
        checkAccessCam();

        bool rtn = false;
        UniAndroidPermission.RequestPremission(AndroidPermission.CAMERA, () =>
        {
            PlayCamera(true);
        }, () =>
        {
            rtn = false;
        });
        
        return rtn;
    }

    void checkAccessCam()
    {
        // Each call adds another one-second interval to disCam. The intervals end when the
        // permission is seen here or when OnDisable clears disCam.
        Observable.Interval(System.TimeSpan.FromSeconds(1)).Subscribe(_ =>
        {
            if (UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA))
            {
                PlayCamera(true);
                disCam.Clear();
            }
        }).AddTo(disCam);
    }
}
