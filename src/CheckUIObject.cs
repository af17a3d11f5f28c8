/*
 * Hides TargetObj when a left press lands on no UI element whose name contains "ColorBox". On each
 * press it raycasts through CanvasUI at the pointer and scans the hits; ColorboxTrigger sets
 * TargetObj and enables this component while its own object is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CheckUIObject : MonoBehaviour
{
    public GraphicRaycaster CanvasUI;   //装有grapic raycaster的ui对象
    public GameObject TargetObj;    //目标对象
    private bool hasTarget = false;
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            //判断点到的槽位是否合法
            List<RaycastResult> resultList = GetUIObject(Input.mousePosition);
            foreach (RaycastResult result in resultList)
            {
                if (result.gameObject.name.Contains("ColorBox"))
                {
                    hasTarget = true;
                    break;
                }
            }
            if (!hasTarget)
            {
                TargetObj.SetActive(false);
            }
            // The flag is cleared after every press, so each click is judged on its own hits.
            hasTarget = false;
        }
    }
    //获取点击位置的UI对象
    public List<RaycastResult> GetUIObject(Vector2 pos)
    {
        PointerEventData pted = new PointerEventData(EventSystem.current);
        pted.position = pos;
        pted.pressPosition = pos;
        List<RaycastResult> results = new List<RaycastResult>();
        CanvasUI.Raycast(pted, results);
        return results;
    }
}
