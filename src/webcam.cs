/*
 * Sets the screen rectangle of the camera overlay, captures that area as PNG bytes, loads image
 * files as a background, and saves the bytes to the SD card. It depends on a client component on
 * the same object and on the ReportController named "SQLConnection"; without that ReportController
 * it loads the "main" scene. After Load_Image accepts a picture, OnGUI shows two buttons: one
 * sends the image on through client, and one returns to the live camera.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class webcam : MonoBehaviour
{
    public GUITexture myCameraTexture;
    public WebCamTexture webCameraTexture;
    private GameObject webcamBG;
    private float camX, camY;
    private float camW, camH;
    private client client_class;
    public byte[] bytes;
    private Rect camRect;
    private ReportController sql_class;
    public bool cameraIsImage;
    private Texture2D texBG;
    public GUISkin customSkin;
    public GUISkin noBGButtonSkin;
    public Texture2D iconModelView;
    public Texture2D iconClose;
    /// <summary>
    /// Read once when the component is created and not updated afterwards.
    /// </summary>
    private int s_w = Screen.width;
    private int s_h = Screen.height;

    void Start()
    {
        client_class = GetComponent<client>();
        try
        {
            // If the object is missing, GetComponent is called on null and throws, so the catch
            // loads "main" and Start stops there.
            sql_class = GameObject.Find("SQLConnection").GetComponent<ReportController>();
        }
        catch
        {
            Application.LoadLevel("main");
            return;
        }
        webcamBG = GameObject.Find("WebCamBG Plane");
        Destroy(webcamBG);


        // Screens wider than 2000 px get a fixed 1280 by 960 area centered on screen; at 2560 by
        // 1600 that is x 640 and y 320.
        if (s_w > 2000)
        {
            camW = 1280;
            camH = camW * 3 / 4;
            camX = (s_w - camW) / 2;
            camY = (s_h - camH) / 2;
        }
        else
        {
            // Otherwise the area takes the full height at 4:3. If that leaves under 10% margin on
            // each side, it is narrowed instead: at 1280 by 800 the width of 1066.7 gives x 106.7,
            // below 128, so the area becomes 1024 by 768 at x 128 and y 16.
            camH = Screen.height;
            camW = camH * 4 / 3;
            camX = (Screen.width - camW) / 2;
            if (camX < s_w * 0.1f)
            {
                camX = s_w * 0.1f;
                camY = (s_h - (s_w - camX * 2) * 3 / 4) / 2;
                if (camY < 0)
                    camY = 0;
                camW = s_w - camX * 2;
                camH = s_h - camY * 2;

            }
            else
                camY = 0;
        }
        camRect = new Rect(camX, camY, camW, camH);
        myCameraTexture.pixelInset = camRect;
        cameraIsImage = false;
    }

    void OnGUI()
    {
        // Only Load_Image sets cameraIsImage and texBG, so the buttons appear only for a loaded
        // file and not after Capture_Image.
        if (cameraIsImage == true && texBG != null)
        {
            GUI.skin = noBGButtonSkin;
            GUI.skin.button.fontSize = (int)(s_w * 0.015f);
            // The Return key triggers the same action as the button at the right edge.
            if (GUI.Button(new Rect(s_w - client_class.captureIconSize, s_h / 2 - client_class.captureIconSize / 2, client_class.captureIconSize, client_class.captureIconSize), iconModelView) || Input.GetKeyDown(KeyCode.Return))
            {
                sql_class.messageString = "Loading...";
                sql_class.buttonSound.Play();
                client_class.DestroyModel();
                cameraIsImage = false;
                // Invoke looks methods up by name on this component, so the private wrappers below
                // forward to client.
                Invoke("SendVarData", 0.5f);
                Invoke("recieveFBX", 0.5f);
            }
            // Returning to the camera clears the loaded image, swaps the button sets and restarts
            // the camera device.
            if (GUI.Button(new Rect(s_w - client_class.captureIconSize, s_h / 2 + client_class.captureIconSize, client_class.captureIconSize, client_class.captureIconSize), iconClose))
            {
                sql_class.buttonSound.Play();
                cameraIsImage = false;
                texBG = null;
                client_class.save_buttons_show = false;
                client_class.capture_buttons_show = true;
                ShowCamera();
                CameraDevice.Instance.Start();
                client_class.messageDelete();
            }
        }
    }

    private void SendVarData()
    {
        client_class.SendVarData();
    }

    private void recieveFBX()
    {
        client_class.recieveFBX();
    }

    /// <summary>
    /// Disables the overlay texture that Capture_Image and Load_Image turn on.
    /// </summary>
    public void ShowCamera()
    {
        myCameraTexture.enabled = false;
    }


    public void HideCamera()
    {
    }

    /// <summary>
    /// Waits for the end of the frame so ReadPixels copies a finished frame. A 4 px border is
    /// trimmed on each side, so a 1024 by 768 area gives 1016 by 760. That is wider than 800, so it
    /// is passed to TextureScale.Point with 800 by 598, which keeps the aspect.
    /// </summary>
    public IEnumerator Capture_Image()
    {
        yield return new WaitForEndOfFrame();

        //Create new Texture and Read Pixels from Display
        Texture2D tex = new Texture2D((int)camW - 8, (int)camH - 8, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(camX + 4, camY + 4, camW - 8, camH - 8), 0, 0);
        tex.Apply();
        if (camW - 8 > 800)
        {
            TextureScale.Point(tex, 800, (int)(800 * (camH - 8) / (camW - 8)));
        }
        //Save PNG
        bytes = tex.EncodeToPNG();
        myCameraTexture.guiTexture.texture = tex;
        myCameraTexture.enabled = true;
        client_class.save_buttons_show = true;

        yield return bytes;
    }

    /// <summary>
    /// Images must be under 2500 px on both sides. A larger one restarts the camera and shows a
    /// message that is cleared 5 s later.
    /// </summary>
    public IEnumerator Load_Image(string path)
    {
        texBG = null;
        sql_class.ConsoleMessage("file://" + path);
        WWW www = new WWW("file://" + path);
        yield return www;
        if (www.texture.width < 2500 && www.texture.height < 2500)
        {
            cameraIsImage = true;
            texBG = www.texture;
            bytes = www.texture.EncodeToPNG();
            myCameraTexture.guiTexture.texture = texBG;
            myCameraTexture.enabled = true;
        }
        else
        {
            CameraDevice.Instance.Start();
            client_class.capture_buttons_show = true;
            sql_class.messageString = "Image is too big!\nSelect the image smaller than 2500*2500.";
            Invoke("messageDelete", 5.0f);
        }
    }

    /// <summary>
    /// Writes to a fixed SD card folder and creates it if needed. The name is stamped to the
    /// second, so two saves within one second write the same file, and the message is cleared 10 s
    /// later.
    /// </summary>
    public void SaveImage()
    {
        string screen_path = "/mnt/sdcard/DCIM/s-Drawing";
        DirectoryInfo di = new DirectoryInfo(screen_path);
        if (di.Exists == false)
            di.Create();
        string fileName = screen_path + "/" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
        System.IO.File.WriteAllBytes(fileName, bytes);

        sql_class.messageString = "Save current screen.\n" + fileName;
        Invoke("messageDelete", 10.0f);
        client_class.imageSaveButtonShow = false;
    }

    private void messageDelete()
    {
        client_class.messageDelete();
    }
}
