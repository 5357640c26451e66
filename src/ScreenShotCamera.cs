/*
 * Captures an object into a reusable texture. MakeScreenShot moves the object tree onto a named
 * layer and activates this camera at another camera's pose, then starts a coroutine. At the end of
 * that frame the coroutine copies the target RenderTexture into PhotoScreen, deactivates the
 * camera, restores the previous active RenderTexture and every saved layer, and hands the texture
 * to the callback. The file-saving helpers encode that same texture as PNG under the persistent
 * data path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ScreenShotCamera : MonoBehaviour
{
    [SerializeField]
    public Camera theCamera;
    private Texture2D PhotoScreen;
    private string screenShotFileName;
    
    
    private void Awake()
    {
        // theCamera must already have a target texture. The capture texture is sized to it once
        // and is not resized later.
        PhotoScreen = new Texture2D(theCamera.targetTexture.width, theCamera.targetTexture.height);
    }

    public void MakeScreenShot(string screenShotFileName, string layerName, GameObject screenObject, GameObject cameraGO, Action<Texture2D> doneCallBack, GameObject notMakeObject = null)
    {
        this.screenShotFileName = screenShotFileName;
        // Each object's own layer is remembered and put back after the shot.
        var prevLayers = new Dictionary<GameObject, int>();
        // notMakeObject and its whole subtree keep their layers, because the recursion stops at
        // that object.
        SetLayerRecursively(screenObject, LayerMask.NameToLayer(layerName), notMakeObject, prevLayers);
        
        this.gameObject.SetActive(true);
        transform.position = cameraGO.transform.position;
        transform.rotation = cameraGO.transform.rotation;
        
        StartCoroutine(StartMakeScreenShot(prevLayers, doneCallBack));
    }
    
    IEnumerator StartMakeScreenShot(Dictionary<GameObject, int> prevLayers, Action<Texture2D> doneCallBack)
    {
        // The read waits until rendering of the frame has finished, so the camera has drawn into
        // its target.
        yield return new WaitForEndOfFrame();
        
        RenderTexture prevActive = RenderTexture.active;
        
        RenderTexture.active = theCamera.targetTexture;
        // The same Texture2D instance is overwritten by each capture, so a callback that keeps it
        // will see it change on the next shot.
        PhotoScreen.ReadPixels(new Rect(0, 0, theCamera.targetTexture.width, theCamera.targetTexture.height), 0, 0);
        this.gameObject.SetActive(false);
        
        // The previously active RenderTexture is put back before callers run, so other rendering
        // is not redirected.
        RenderTexture.active = prevActive;
        foreach (var prev in prevLayers)
        {
            prev.Key.layer = prev.Value;
        }
        if (doneCallBack !=  null)
        {
            doneCallBack(PhotoScreen);
        }
    }
    
    private string GetScreenShotPath()
    {
        // For example, the name "shot" becomes persistentDataPath/shot.png. The name comes from
        // the last MakeScreenShot call.
        return Path.Combine(Application.persistentDataPath, screenShotFileName) + ".png";
    }
    
    private void SaveScreenShotToFile()
    {
        SaveToFileTexture(PhotoScreen);
    }
    
    private void SaveToFileTexture(Texture2D screenTexture)
    {
        byte[] bytes = screenTexture.EncodeToPNG();
        File.WriteAllBytes(GetScreenShotPath(), bytes);
        if (File.Exists(GetScreenShotPath()))
        {
            Debug.Log("ScreenShot Succesefully Save ScreenShot To File");
        }
        else
        {
            Debug.LogError("Error Save ScreenShot To File");
        }
    }
    
    
    private void SetLayerRecursively(GameObject obj, int newLayer, GameObject notSetObj, Dictionary<GameObject, int> prevLayers)
    {
        if (null == obj)
        {
            return;
        }
        if (null != notSetObj && obj == notSetObj)
        {
            return;
        }
        // The original layer is recorded before it is changed, so the coroutine can put every
        // touched object back.
        prevLayers[obj] = obj.layer;
        obj.layer = newLayer;
        
        foreach (Transform child in obj.transform) {
            if (null == child)
            {
                return;
            }
            SetLayerRecursively(child.gameObject, newLayer, notSetObj, prevLayers);
        }
    }
}
