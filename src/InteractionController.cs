/*
 * Lets the user select and drag a body on screen. Pointer down marks the body Locked, shows its
 * SelectedBox, raises it to the top of the draw order and makes it BodyController's current Body.
 * When more than one body exists, it also arms DeleteTrigger with this object and plays the trash
 * zone in. Pointer up undoes the selection and plays the animation back. Dragging moves the body
 * by the world-space change of the pointer.
 */
using System;
using System.Collections.Generic;
using CartoonHead;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using LitJson;

public class InteractionController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public DOTweenAnimation DeleteTriggerAnim;
    public bool Locked;

    // Use this for initialization
    void Start()
    {
        DeleteTriggerAnim = GameObject.Find("DeleteTrigger").GetComponent<DOTweenAnimation>();
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        List<Transform> list = UIController.Instance.BodyList;
        DeleteTrigger.Instance.BodyPointerId = eventData.pointerId;

        // locked
        Locked = true;
        // show the selectedBox
        transform.Find("SelectedBox").gameObject.SetActive(true);

        // if the one not in the last
        int index = list.IndexOf(transform);
        // BodyList is kept in draw order, with position p holding sortingOrder p. For example,
        // with A, B, C at orders 0, 1, 2, pressing A drops B and C to 0 and 1, gives A order 2 and
        // moves it last.
        if (index != list.Count - 1)
        {
            // move it to the last
            list.Remove(transform);
            for (int i = index; i < list.Count; i++)
            {
                list[i].GetComponent<SortingGroup>().sortingOrder--;
            }
            transform.GetComponent<SortingGroup>().sortingOrder = list.Count;
            list.Add(transform);
        }

        // change the target body
        BodyController.Instance.Body = transform;


        // if multi-body, show the deleteTrigger
        if (UIController.Instance.BodyList.Count > 1)
        {
            DeleteTrigger.Instance.TargetObject = gameObject;
            DeleteTriggerAnim.DOPlayForward();
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        // hide the selectedBox
        Locked = false;
        transform.Find("SelectedBox").gameObject.SetActive(false);
        DeleteTriggerAnim.DOPlayBackwards();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(eventData.position);
        // Converting both the current and the previous screen position and subtracting them gives
        // this frame's world-space move. The body therefore keeps its offset from the finger
        // instead of snapping its centre to it.
        Vector3 lastWorldPos = Camera.main.ScreenToWorldPoint(eventData.position - eventData.delta);
        Vector3 delta = worldPos - lastWorldPos;
        transform.position += delta;
    }
}
