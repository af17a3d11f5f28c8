/*
 * Acts as the UI drop zone for deleting whatever is being dragged. InteractionController fills
 * Instance's TargetObject and BodyPointerId on pointer down. Only events from that same pointer
 * enlarge the trash icon on enter. On exit the target is removed once it is no longer Locked:
 * names containing "Body" go through BodyController.RemoveBody with a sound, and anything else is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using CartoonHead;
using UnityEngine.EventSystems;

public class DeleteTrigger : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Assigned in Awake so InteractionController can reach the zone from its pointer handlers; the
    /// last instance to wake is the one used.
    /// </summary>
    public static DeleteTrigger Instance;
    public GameObject TargetObject;
    public GraphicRaycaster CanvasUI;
    public int BodyPointerId;
    private RectTransform trashImage;
    private bool hasTarget;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        trashImage = transform.Find("TrashImage") as RectTransform;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Ignores every pointer except the one that pressed the body, so a second finger crossing
        // the zone does nothing.
        if (eventData.pointerId != BodyPointerId)
        {
            return;
        }
        trashImage.localScale = Vector3.one * 1.2f;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData.pointerId != BodyPointerId)
        {
            return;
        }
        trashImage.localScale = Vector3.one;
        // Deletion only goes ahead after InteractionController.OnPointerUp has cleared Locked; an
        // exit while the object is still pressed stops here.
        if (TargetObject.GetComponent<InteractionController>().Locked)
        {
            return;
        }
        // This is a substring test, so any object whose name merely contains "Body" takes the
        // body-removal path.
        if (TargetObject.name.Contains("Body"))
        {
            AudioManager.Instance.PlayAudioEffect("effect_delete");
            BodyController.Instance.RemoveBody();
        }
        else
        {
            Destroy(TargetObject);
        }
    }

    public IEnumerator CheckTouch()
    {
        while (true)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {

            }
            yield return null;
        }
    }

    IEnumerator CheckUIObject(Vector2 pos)
    {
        while (!hasTarget)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.pressPosition = pos;
            eventData.position = pos;

            List<RaycastResult> results = new List<RaycastResult>();
            CanvasUI.Raycast(eventData, results);
            print(results.Count);
            foreach (RaycastResult result in results)
            {
                print(result.gameObject.name);
                if (result.gameObject.name.Contains(TargetObject.name))
                {
                    hasTarget = true;
                    print("destory");
                    break;
                }
            }
            yield return null;
        }
        hasTarget = false;
    }
}
