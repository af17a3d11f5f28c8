/*
 * Pressing a decoration raises it three sorting orders, registers it and the pointer with
 * DeleteTrigger, plays the trash animation forward and plays a sound. Releasing it undoes the
 * order change and plays the animation backwards. Start finds the trigger's animation and adds a
 * BoxCollider2D so that pointer events can hit the decoration.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DecorationInteractionController : InteractionController
{
    private void Start()
    {
        DeleteTriggerAnim = GameObject.Find("DeleteTrigger").GetComponent<DOTweenAnimation>();
        gameObject.AddComponent<BoxCollider2D>();
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        Locked = true;
        DeleteTrigger.Instance.BodyPointerId = eventData.pointerId;
        SpriteRenderer spr = GetComponent<SpriteRenderer>();
        spr.sortingOrder += 3;
        DeleteTrigger.Instance.TargetObject = gameObject;
        DeleteTriggerAnim.DOPlayForward();
        AudioManager.Instance.PlayAudioEffect("effect_trash");
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        Locked = false;
        SpriteRenderer spr = GetComponent<SpriteRenderer>();
        spr.sortingOrder -= 3;
        DeleteTriggerAnim.DOPlayBackwards();
    }
}
