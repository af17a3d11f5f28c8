/*
 * Scroll helper for a ScrollRect laid out by a grid; it keeps a duplicate content panel aligned
 * with the main one and can ease Content toward a target height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public enum ScrollDir
{
    Horizontal,
    Vertical
}

public class UIScroll : MonoBehaviour, IBeginDragHandler,IEndDragHandler {

    //子集为Item，即Item在UI上的排列
    public ScrollRect ScrollRect;
    public RectTransform Content;
    public RectTransform ThirContentDup;
    public GridLayoutGroup Grid;

    private int dis;
    private int appr;
    private bool isApproaching;
    private float approachSpeed = 7f;

	// Use this for initialization
	void Start () {
        // Top padding plus one cell height, with the float cell height truncated to an int.
        dis = Grid.padding.top + (int)Grid.cellSize.y;
    }
	
	// Update is called once per frame
	void Update () {
        
	}

    public void OnBeginDrag(PointerEventData eventData)
    {
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// Each frame moves Content's y toward appr by a fraction of 7 × deltaTime of the remaining gap
    /// and stops once it is within 0.1; the caller must set isApproaching to true first, or the
    /// loop ends at once.
    /// </summary>
    IEnumerator ApproachingTo(int appr)
    {
        while (isApproaching)
        {
            Vector3 v = Content.localPosition;
            v.y = Mathf.Lerp(Content.localPosition.y, appr, approachSpeed * Time.deltaTime);
            Content.localPosition = v;
            if (Mathf.Abs(Content.localPosition.y - appr) < 0.1f)
            {
                isApproaching = false;
            }
            yield return null;
        };
    }

    public void OnScrollThirContent(Vector2 position)
    {
        // Copies Content's anchored position so the duplicate panel scrolls in step with it.
        ThirContentDup.anchoredPosition = Content.anchoredPosition;
    }
}
