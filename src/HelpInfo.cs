/*
 * Shows a guide carousel on the first launch only. If the "NextRun" preference is missing, Start
 * sets it and disables BodyController so gestures cannot move the body while the guide is open; on
 * later runs the guide is closed immediately. The arrow buttons slide the panel by one screen
 * width, factor tracks the page from 0 to 4 starting at 4, and both arrows are disabled until a
 * slide finishes. The end button restores input and resets the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HelpInfo : MonoBehaviour
{
    public GameObject GuidePanel;
    public Button EndGuideBtn;
    public Button LeftArrowBtn;
    public Button RightArrowBtn;
    public Physics2DRaycaster Raycaster;
    private Vector3 initalPos;
    private float offset = 720;
    private float speed = 8;
    private float accuracy = 3;
    private int factor = 4;
    #region unity event
    private void Start()
    {
        initalPos = transform.position;
        // Each slide covers one screen width.
        offset = Screen.width;
        if (PlayerPrefs.HasKey("NextRun"))
        {
            Raycaster.enabled = true;
            BodyController.Instance.enabled = true;
            transform.position = initalPos;
            factor = 4;
            GuidePanel.SetActive(false);
        }
        else
        {
            BodyController.Instance.enabled = false;
            PlayerPrefs.SetInt("NextRun", 1);
        }
    }
    #endregion
    //左箭头和右箭头控制轮播图移动
    public void OnDirArrowBtnClick(int dir)
    {
        // A positive dir raises factor up to 4, and any other value lowers it down to 0. Starting
        // at 4, only a non-positive dir moves the panel.
        if (dir > 0)
        {
            if (factor < 4)
            {
                factor++;
                RightArrowBtn.interactable = false;
                LeftArrowBtn.interactable = false;
                StartCoroutine(MoveCoroutine(dir));
            }
        }
        else
        {
            if (factor > 0)
            {
                factor--;
                RightArrowBtn.interactable = false;
                LeftArrowBtn.interactable = false;
                StartCoroutine(MoveCoroutine(dir));
            }
        }
    }
    public IEnumerator MoveCoroutine(int dir)
    {
        Vector3 targetPos = transform.position + dir * Vector3.right * offset;
        // Each frame covers speed times deltaTime of the remaining gap, then snaps once the gap is
        // within accuracy (3 units).
        while (Mathf.Abs(targetPos.x - transform.position.x) > accuracy)
        {
            transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * speed);
            yield return null;
        }
        transform.position = targetPos;
        RightArrowBtn.interactable = true;
        LeftArrowBtn.interactable = true;
    }
    //结束引导按钮点击
    public void OnEndGuideBtnClick()
    {
        // Performs the same restore as Start's returning-run branch, and also plays a sound.
        Raycaster.enabled = true;
        BodyController.Instance.enabled = true;
        transform.position = initalPos;
        factor = 4;
        GuidePanel.SetActive(false);
        AudioManager.Instance.PlayAudioEffect("effect_button");
    }
}
