/*
 * Drives the main editing screen: tweened menu frames that open and close, body objects added or
 * reset under the Character parent, and screenshots for sharing. BodyList mirrors Character's
 * children from Start and is kept in step as bodies are added or replaced, while
 * BodyController.Instance.Body marks the body being edited. A screenshot turns off the 2D
 * raycaster and BodyController, renders the main camera into a texture, writes a PNG and shows it
 * in SharePanel; cancelling releases that texture and turns input back on. The PNG's name is kept
 * in a field so a later share request can locate the same file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.IO;
using System;

public class UIController : MonoBehaviour {

    /// <summary>
    /// Set in Awake so other components can reach this controller; a later instance overwrites it.
    /// </summary>
    public static UIController Instance;

    public GameObject SharePanel;
    public GameObject ShareBtnObj;
    public GameObject CancelBtnObj;
    public Transform CenterTran;

    public Physics2DRaycaster Raycaster;

    //Tween
    public DOTweenAnimation GoodsFrameTween;
    public DOTweenAnimation MenuFrameTween;
    public DOTweenAnimation DownBtnsTween;
    public DOTweenAnimation ClearBtnTween;
    public DOTweenAnimation HelpBtnTween;

    public FirMenu FirMenu;
    public SecMenu SecMenu;
    /// <summary>
    /// OnArrowBtnClick turns off the toggles at FirIndex and SecIndex when the menu closes.
    /// </summary>
    public int FirIndex;
    public int SecIndex;
    public int ThirIndex;

    /// <summary>
    /// Filled in Start with every child of Character; OnAddBtnClick adds nothing once it holds five
    /// entries.
    /// </summary>
    public List<Transform> BodyList = new List<Transform>();
    public GameObject BodyPrefab;

    public Transform Character;

    /// <summary>
    /// True while the clear and help buttons are shown; OnEditBtnClick flips it.
    /// </summary>
    private bool editSwitch;

    /// <summary>
    /// Name of the last PNG written by CaptureCamera; ShareScreenshot joins it to
    /// persistentDataPath to find the file.
    /// </summary>
    private string fileName;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        for (int i = 0; i < Character.childCount; i++)
        {
            BodyList.Add(Character.GetChild(i));
        }
	}

    /// <summary>
    /// Both tweens play in the same direction so the clear and help buttons slide in or out
    /// together.
    /// </summary>
    public void OnEditBtnClick()
    {
        if (editSwitch)
        {
            ClearBtnTween.DOPlayBackwards();
            HelpBtnTween.DOPlayBackwards();
            editSwitch = false;
        }
        else
        {
            ClearBtnTween.DOPlayForward();
            HelpBtnTween.DOPlayForward();
            editSwitch = true;
        }
        AudioManager.Instance.PlayAudioEffect("effect_button");
    }

    public void OnClearBodyBtnClick()
    {
        AudioManager.Instance.PlayAudioEffect("effect_button");
        // The selected body is replaced by a fresh prefab copy with the same local position and
        // sorting order, so it keeps its place and draw order; the list is updated before the old
        // object is destroyed and BodyController is pointed at the copy.
        Transform body = BodyController.Instance.Body;
        GameObject newBody = Instantiate(BodyPrefab,Character,false);
        newBody.transform.localPosition = body.localPosition;
        newBody.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = BodyController.Instance.Body.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder;
        BodyList.Add(newBody.transform);
        BodyList.Remove(body);
        Destroy(BodyController.Instance.Body.gameObject);
        BodyController.Instance.Body = newBody.transform;
    }

    public void OnHelpBtnClick()
    {
        AudioManager.Instance.PlayAudioEffect("effect_button");
        // Stops clicks from reaching 2D scene objects and pauses BodyController while help is
        // open.
        Raycaster.enabled = false;
        BodyController.Instance.enabled = false;
    }

    public void OnAddBtnClick()
    {
        // From the second body on, each is placed 0.3 along x from the last list entry, to the
        // left if that body sits past x = 1 and to the right otherwise; a last body at x 1.2 gives
        // 0.9, one at 0.5 gives 0.8.
        if (BodyList.Count >= 5) return;
        if (BodyList.Count > 0)
        {
            Transform lastBody = BodyList[BodyList.Count - 1];
            GameObject newBody = Instantiate(BodyPrefab, Character, false);
            if (lastBody.localPosition.x > 1)
            {
                newBody.transform.localPosition = new Vector3(lastBody.localPosition.x - 0.3f, lastBody.localPosition.y, lastBody.localPosition.z);
            }else
            {
                newBody.transform.localPosition = new Vector3(lastBody.localPosition.x + 0.3f, lastBody.localPosition.y, lastBody.localPosition.z);
            }
            // Sorting order equals the index the body is about to take in the list, so later
            // bodies draw over earlier ones.
            newBody.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = BodyList.Count;
            BodyList.Add(newBody.transform);
            BodyController.Instance.Body = newBody.transform;
        }else
        {
            GameObject newBody = Instantiate(BodyPrefab, Character, false);
            newBody.transform.localPosition = Vector3.zero;
            newBody.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 0;
            BodyList.Add(newBody.transform);
           
        }
        AudioManager.Instance.PlayAudioEffect("effect_add");
    }

    public void OnArrowBtnClick()
    {
        // Opening forbids switching either toggle group fully off and turns on the first toggle of
        // any group with none selected, so a category is always shown; closing allows switch-off
        // again and turns off the toggles at FirIndex and SecIndex.
        if (UIArrow.Instance.IsContractive)
        {
            FirMenu.Group.allowSwitchOff = false;
            SecMenu.Group.allowSwitchOff = false;
            UIArrow.Instance.IsContractive = false;
            Stretch("extend");
            if(!FirMenu.Group.AnyTogglesOn()) FirMenu.Toggles[0].isOn = true;
            if(!SecMenu.Group.AnyTogglesOn()) SecMenu.Toggles[0].isOn = true;
            UIArrow.Instance.ChangeSpriteTo("down");
        }
        else
        {
            FirMenu.Group.allowSwitchOff = true;
            SecMenu.Group.allowSwitchOff = true;
            UIArrow.Instance.IsContractive = true;
            Stretch("shrink");
            FirMenu.Toggles[FirIndex].isOn = false;
            SecMenu.Toggles[SecIndex].isOn = false;
            UIArrow.Instance.ChangeSpriteTo("up");
            AudioManager.Instance.PlayAudioEffect("effect_button");
        }
    }

    public void OnCollectBtnClick()
    {
        //收藏
    }

    public void OnScreenshotBtnClick()
    {
        Raycaster.enabled = false;
        BodyController.Instance.enabled = false;

        Texture2D texture = CaptureCamera(Camera.main, Camera.main.pixelRect);

        Image shareImage = SharePanel.transform.Find("ShareFrame/AvatarImage").GetComponent<Image>();
        // The sprite covers the whole texture, with its pivot at the centre and 100 pixels per
        // unit.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
        shareImage.sprite = sprite;

        // Outside the editor the Android activity is asked for getAndroidOsVersion; when it
        // returns more than 25, the share button is hidden and the cancel button is moved to
        // CenterTran.
        if (!Application.isEditor)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                int Version = obj_Activity.Call<int>("getAndroidOsVersion");
                if (Version > 25)
                {
                    ShareBtnObj.SetActive(false);
                    CancelBtnObj.transform.position = CenterTran.position;
                }
            }
        }

        SharePanel.SetActive(true);

        AudioManager.Instance.PlayAudioEffect("effect_kaca");

    }

    public void OnShareBtnClick()
    {
        StartCoroutine(ShareScreenshot());
        AudioManager.Instance.PlayAudioEffect("effect_button");

    }

    public void OnCancelBtnClick()
    {
        SharePanel.SetActive(false);
        // Each screenshot makes a new texture and sprite, so the closed one's are released.
        Image shareImage = SharePanel.transform.Find("ShareFrame/AvatarImage").GetComponent<Image>();
        Destroy(shareImage.sprite.texture);
        Destroy(shareImage.sprite);
        // Undoes the input blocking done in OnScreenshotBtnClick.
        Raycaster.enabled = true;
        BodyController.Instance.enabled = true;
        AudioManager.Instance.PlayAudioEffect("effect_button");
    }

    /// <summary>
    /// Only "shrink" and "extend" have an effect; the three frame tweens always run backwards or
    /// forwards together.
    /// </summary>
    public void Stretch(string dir)
    {
        if (dir == "shrink")
        {
            GoodsFrameTween.DOPlayBackwards();
            MenuFrameTween.DOPlayBackwards();
            DownBtnsTween.DOPlayBackwards();
            
        }
        else if (dir == "extend")
        {
            GoodsFrameTween.DOPlayForward();
            MenuFrameTween.DOPlayForward();
            DownBtnsTween.DOPlayForward();
        }
    }

    /// <summary>
    /// Renders the camera once into a temporary RenderTexture of rect's size, reads it back into an
    /// RGB24 texture, points the camera back at the screen, then saves a PNG and returns the
    /// texture for display.
    /// </summary>
    private Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        // 创建一个RenderTexture对象
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
        // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
        camera.targetTexture = rt;
        camera.Render();
        // 激活这个rt, 并从中中读取像素。
        RenderTexture.active = rt;
        Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        texture.ReadPixels(rect, 0, 0);// 注：这个时候，它是从RenderTexture.active中读取像素
        texture.Apply();
        // 重置相关参数，以使用camera继续在屏幕上显示
        camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);
        // 最后将这些纹理数据，成一个png图片文件
        byte[] bytes = texture.EncodeToPNG();
        System.DateTime time = System.DateTime.Now;

        // The date and time fields are not zero-padded, so the names vary in length.
        fileName = string.Format("CuteGirl{0}{1}{2}{3}{4}{5}.png", time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
        string destination;

        // On Android the file goes under persistentDataPath; elsewhere it goes into the
        // application's data folder.
        if (Application.platform == RuntimePlatform.Android)
        {
            destination = Path.Combine(Application.persistentDataPath, fileName);
        }
        else
        {
            destination = Application.dataPath + "/" + fileName;
        }

        // Replaces any file already at that path.
        File.WriteAllBytes(destination, bytes);

        if (!Application.isEditor)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                //调用原生方法进图库
                obj_Activity.Call<bool>("copyToPhotoAlbum", destination, fileName);
            }
        }
        return texture;
    }

    IEnumerator ShareScreenshot()
    {
        // Waits for the frame to end and then 0.3 seconds more before asking the activity to share
        // the file.
        yield return new WaitForEndOfFrame();
        string destination = Path.Combine(Application.persistentDataPath, fileName);
        yield return new WaitForSeconds(0.3f);
        
        if (!Application.isEditor)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                obj_Activity.Call("shareImage", destination);
            }
        }
    }


}
