/*
 * Manages the dress-up character held in Body: pinch and twist gestures scale and rotate it, and
 * the public methods swap sprites, colors and poses on its slot transforms. Many methods take an
 * optional slot, and when it is null FindPropsSlot picks it from UIController's FirIndex and
 * SecIndex, so those indices must be set before the call. Dye stores the skin lump on Body's
 * Recorder, and CurrentLump reads it back whenever a pose is applied or reset. The latest instance
 * is kept across scene loads, and RemoveBody points Body at the last entry of UIController's
 * BodyList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BodyController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; ColorBox and HelpInfo reach the controller through this field.
    /// </summary>
    public static BodyController Instance; 
    /// <summary>
    /// The character that the gesture handlers, slot lookups and pose methods act on; RemoveBody
    /// replaces it with another body.
    /// </summary>
    public Transform Body;
    public Sprite InitalLower;
    public Sprite InitalUpper;
    /// <summary>
    /// ResetSlot reads indexes 0, 1 and 2 for the Base, Line and Subline children under a Skin
    /// parent, so this array needs at least three entries.
    /// </summary>
    public Sprite[] InitalSkin;

    //衣服装饰槽
    private Transform[] garment = new Transform[4];
    private ColorLump currentLump;
    private Transform outerTran;
    private Transform eyeTran;
    private Transform poseTran;

    /// <summary>
    /// Looks up all four clothing slots on every read, so the result follows Body after it changes.
    /// The index order is Dress, Upper, Lower, Pants, and ResetSlot relies on indexes 1 and 2.
    /// </summary>
    public Transform[] Garment
    {
        get
        {
            garment[0] = Body.Find("Clothes/Dress");
            garment[1] = Body.Find("Clothes/Upper");
            garment[2] = Body.Find("Clothes/Lower");
            garment[3] = Body.Find("Clothes/Pants");
            return garment;
        }
    }
    /// <summary>
    /// Looked up on each access so it tracks the current Body; the outer slot holds the Pose
    /// children that ResetPose and ResetInitalPose write to.
    /// </summary>
    public Transform OuterTran
    {
        get
        {
            outerTran = Body.Find("Clothes/Outer");
            return outerTran;
        }
    }
    public Transform EyeTran
    {
        get
        {
            eyeTran = Body.Find("Faces/Eye");
            return eyeTran;
        }
    }
    /// <summary>
    /// Returns whatever Dye last stored on the Recorder for a Skin slot; the pose methods use it so
    /// that a new pose keeps the current skin colors.
    /// </summary>
    public ColorLump CurrentLump
    {
        get
        {
            currentLump = Body.GetComponent<Recorder>().CurrentLump;    //获取Skin上的颜色lump
            return currentLump;
        }
    }
    private void Awake()
    {
        // Whichever instance runs Awake last becomes Instance, and its GameObject survives scene
        // loads.
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
    private void OnEnable()
    {
        // OnDisable unsubscribes, so disabling this component stops gestures from moving the body.
        EasyTouch.On_PinchIn += On_PinchIn;
        EasyTouch.On_PinchOut += On_PinchOut;
        EasyTouch.On_Twist += On_Twist;
    }
    private void OnDisable()
    {
        UnsubscribeEvent();
    }
    private void OnDestroy()
    {
        UnsubscribeEvent();
    }
    /// <summary>
    /// Removing a handler that is not attached does nothing for a C# event, so this can run from
    /// both OnDisable and OnDestroy.
    /// </summary>
    private void UnsubscribeEvent()
    {
        EasyTouch.On_PinchIn -= On_PinchIn;
        EasyTouch.On_PinchOut -= On_PinchOut;
        EasyTouch.On_Twist -= On_Twist;
    }
    private void On_PinchIn(Gesture gesture)
    {
        // The pinch delta is scaled by frame time and divided by 25; for example, a deltaPinch of
        // 50 at a deltaTime of 0.02 gives 0.04. The shrink is skipped when x would end at 0.3 or
        // below; x and y change by the same amount and z stays 1.
        float deltaPinch = Time.deltaTime * gesture.deltaPinch / 25;
        Vector3 localScale = Body.localScale;
        if (localScale.x - deltaPinch > 0.3f)
        {
            Body.localScale = new Vector3(localScale.x - deltaPinch, localScale.y - deltaPinch, 1);
        }
    }
    private void On_PinchOut(Gesture gesture)
    {
        float deltaPinch = Time.deltaTime * gesture.deltaPinch / 25;
        Vector3 localScale = Body.localScale;
        // Growth is skipped when x would reach 1.0 or more, so a scale that starts in range stays
        // between 0.3 and 1.0.
        if (localScale.x + deltaPinch < 1.0f)
        {
            Body.localScale = new Vector3(localScale.x + deltaPinch, localScale.y + deltaPinch, 1);
        }
    }
    private void On_Twist(Gesture gesture)
    {
        // Each twist adds the gesture's angle around z, with no limit on the total rotation.
        Body.Rotate(new Vector3(0, 0, gesture.twistAngle));
    }

    //整个身体向上/下移动
    public void MoveBody(int dir)
    {
        // Moves every body in the list, not only Body, by dir times 1.3 units on y; dir 1 moves
        // them up and -1 moves them down.
        foreach (var tran in UIController.Instance.BodyList)
        {
            tran.localPosition += dir * Vector3.up * 1.3f;
        }
    }
    /// <summary>
    /// Eases one body toward a point 1.3 times dir above its start, covering 7.5 times deltaTime of
    /// the remaining distance each frame, then snaps to the target once the y gap is within 0.4.
    /// </summary>
    private IEnumerator BodyMoveCoroutine(Transform body, int dir)
    {
        Vector3 targetPos = body.localPosition + dir * Vector3.up * 1.3f;
        while(Mathf.Abs(targetPos.y - body.localPosition.y) > 0.4f)
        {
            body.localPosition = Vector3.Lerp(body.localPosition, targetPos, Time.deltaTime * 7.5f);
            yield return null;
        }
        body.localPosition = targetPos;
    }

    //移除身体
    public void RemoveBody()
    {
        List<Transform> bodyList = UIController.Instance.BodyList;
        // IndexOf gives -1 when Body is not in the list, and 0 for the first body; both return
        // early, so the first body is never removed here.
        int index = bodyList.IndexOf(Body);
        if(index <= 0)
        {
            return;
        }
        bodyList.Remove(Body);
        // Bodies after the removed one each move up one place in the list, so their sorting order
        // drops by one to match; removing index 1 of three leaves the old index 2 at index 1 with
        // its order reduced by one.
        for(int i = index; i < bodyList.Count; i++)
        {
            bodyList[i].GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder--;
        }
        // Because index was above 0, the list held at least two bodies before removal, so at least
        // one remains for the line below.
        Destroy(Body.gameObject);
        Body = bodyList[bodyList.Count - 1];
    }

    //更改衣服槽上的内容   图片   
    public void ChangeSprite(Sprite spr, Transform slot=null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // The slot itself must carry a SpriteRenderer.
        slot.GetComponent<SpriteRenderer>().sprite = spr;
    }
    //更改衣服槽上的内容   一组图片
    public void ChangeComposition(Composition composition, Transform slot=null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // The composition must not have more sprites than the slot has children, because each
        // sprite index is used as a child index.
        for (int i = 0; i < composition.Sprites.Length; i++)
        {
            slot.GetChild(i).GetComponent<SpriteRenderer>().sprite = composition.Sprites[i];
        }
        // Every child gets a sprite: the first Sprites.Length children take the composition's
        // sprites in order, and the rest get an empty Sprite. With two sprites and three children,
        // child 2 is cleared.
        for (int i = 0; i < slot.childCount; i++)
        {
            if (i < composition.Sprites.Length)
            {
                slot.GetChild(i).GetComponent<SpriteRenderer>().sprite = composition.Sprites[i];
            }
            else
            {
                slot.GetChild(i).GetComponent<SpriteRenderer>().sprite = new Sprite();
            }
        }
    }
    //更改眼部
    public void ChangeEyeComposition(Composition composition, string dir, Transform slot = null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // dir names a child of the slot, such as "LeftEye" or "RightEye" as ResetEye passes. Each
        // of that child's children takes the sprite at the same index, so the composition needs at
        // least that many sprites.
        Transform target = slot.Find(dir);
        for(int i = 0; i < target.childCount; i++)
        {
            target.GetChild(i).GetComponent<SpriteRenderer>().sprite = composition.Sprites[i];
        }
    }
    //更改姿态
    public void ChangePose(Sprite poseBase, Sprite poseLine, Sprite poseSubline, Transform slot=null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        SpriteRenderer baseSpr = slot.Find("Pose/Base").GetComponent<SpriteRenderer>();
        SpriteRenderer lineSpr = slot.Find("Pose/Line").GetComponent<SpriteRenderer>();
        SpriteRenderer sublineSpr = slot.Find("Pose/Subline").GetComponent<SpriteRenderer>();
        // The item currently selected in the UI; its PosePath decides the sorting layer below.
        ThirItem thirItem = Data.Instance.DataItem.FirItems[UIController.Instance.FirIndex]
            .SecItems[UIController.Instance.SecIndex]
            .ThirItems[UIController.Instance.ThirIndex];
        // All three layers are set to Skin first, so only a PosePath containing "Outer" leaves
        // them on Arm.
        baseSpr.sortingLayerName = "Skin";
        lineSpr.sortingLayerName = "Skin";
        sublineSpr.sortingLayerName = "Skin"; 
        if (thirItem.PosePath != null && thirItem.PosePath.Contains("Outer"))
        {
            baseSpr.sortingLayerName = "Arm";
            lineSpr.sortingLayerName = "Arm";
            sublineSpr.sortingLayerName = "Arm"; 
        }
        baseSpr.sprite = poseBase;
        lineSpr.sprite = poseLine;
        sublineSpr.sprite = poseSubline;

        // Base and Subline take the skin lump's colors; the Line renderer keeps its existing
        // color.
        baseSpr.color = CurrentLump.Basic;
        sublineSpr.color = CurrentLump.Line;
    }
    //重置衣服装饰槽
    public void ResetSlot(Transform slot=null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // GetComponentsInChildren also returns the slot's own SpriteRenderer, if it has one.
        SpriteRenderer[] sprites = slot.GetComponentsInChildren<SpriteRenderer>();
        if (sprites != null)
        {
            foreach (SpriteRenderer spr in sprites)
            {
                //初始衣服
                if (spr.gameObject.name.Contains("Upper"))
                {
                    spr.sprite = InitalUpper;
                }
                else if (spr.gameObject.name.Contains("Lower"))
                {
                    spr.sprite = InitalLower;
                }
                //连衣裙覆盖
                else if (spr.gameObject.name.Contains("Dress"))
                {
                    // Resetting a Dress restores the Upper and Lower slots to their defaults
                    // through Garment before the dress itself is cleared, so the default clothes
                    // show again.
                    Garment[1].GetComponent<SpriteRenderer>().sprite = InitalUpper;
                    Garment[2].GetComponent<SpriteRenderer>().sprite = InitalLower;
                    spr.sprite = new Sprite();
                }
                else if (spr.gameObject.name.Contains("Pants"))
                {
                    spr.sprite = new Sprite();
                }
                //初始身体
                else if (spr.transform.parent.name.Contains("Skin"))
                {
                    if (spr.gameObject.name.Contains("Base"))
                    {
                        spr.sprite = InitalSkin[0];
                    }
                    else if (spr.gameObject.name.Contains("Line"))
                    {
                        spr.sprite = InitalSkin[1];
                    }
                    else if (spr.gameObject.name.Contains("Subline"))
                    {
                        spr.sprite = InitalSkin[2];
                    }
                }
                else
                {
                    // Renderers that match none of the clothing names and are not under a Skin
                    // parent are cleared with an empty sprite.
                    spr.sprite = new Sprite();
                }

                // Every renderer also gets a color after its sprite: names with Base or Subline
                // become opaque white, a Line under an Eye parent becomes white, any other Line
                // becomes opaque black, and all others keep their color.
                if (spr.gameObject.name.Contains("Base") || spr.gameObject.name.Contains("Subline"))
                {
                    spr.color = new Color32(255, 255, 255, 255);
                }
                else if (spr.gameObject.name.Contains("Line") && spr.transform.parent.name.Contains("Eye"))
                {
                    spr.color = new Color32(255, 255, 255, 255);
                }
                else if (spr.gameObject.name.Contains("Line"))
                {
                    spr.color = new Color32(0, 0, 0, 255);
                }
            }
        }
    }
    //姿态复原
    public void ResetPose()
    {
        // Loads the Normal pose onto the outer slot's Pose children, puts all three on the Skin
        // layer and recolors them with the current skin lump.
        Pose pose = Resources.Load<Pose>("Pose/Normal");
        SpriteRenderer baseSpr = OuterTran.Find("Pose/Base").GetComponent<SpriteRenderer>();
        SpriteRenderer lineSpr = OuterTran.Find("Pose/Line").GetComponent<SpriteRenderer>();
        SpriteRenderer sublineSpr = OuterTran.Find("Pose/Subline").GetComponent<SpriteRenderer>();
        baseSpr.sortingLayerName = "Skin";
        lineSpr.sortingLayerName = "Skin";
        sublineSpr.sortingLayerName = "Skin";
        baseSpr.sprite = pose.Base;
        lineSpr.sprite = pose.Line;
        sublineSpr.sprite = pose.Subline;

        baseSpr.color = CurrentLump.Basic;
        sublineSpr.color = CurrentLump.Line;
    }
    /// <summary>
    /// Applies the same Normal pose sprites, but the sorting layer follows the selected item's
    /// PosePath as in ChangePose, and colors are left unchanged.
    /// </summary>
    public void ResetInitalPose()
    {
        Transform outer = OuterTran;
        Pose pose = Resources.Load<Pose>("Pose/Normal");
        SpriteRenderer baseSpr = outer.Find("Pose/Base").GetComponent<SpriteRenderer>();
        SpriteRenderer lineSpr = outer.Find("Pose/Line").GetComponent<SpriteRenderer>();
        SpriteRenderer sublineSpr = outer.Find("Pose/Subline").GetComponent<SpriteRenderer>();
        ThirItem thirItem = Data.Instance.DataItem.FirItems[UIController.Instance.FirIndex]
            .SecItems[UIController.Instance.SecIndex]
            .ThirItems[UIController.Instance.ThirIndex];
        baseSpr.sortingLayerName = "Skin";
        lineSpr.sortingLayerName = "Skin";
        sublineSpr.sortingLayerName = "Skin";
        if (thirItem.PosePath != null && thirItem.PosePath.Contains("Outer"))
        {
            baseSpr.sortingLayerName = "Arm";
            lineSpr.sortingLayerName = "Arm";
            sublineSpr.sortingLayerName = "Arm";
        }
        baseSpr.sprite = pose.Base;
        lineSpr.sprite = pose.Line;
        sublineSpr.sprite = pose.Subline;
    }
    //重置颜色
    public void ResetColor(Transform slot=null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // Builds a temporary lump of fully transparent black; Base and Subline get it only where
        // those children exist. ChangeColor calls this before it swaps a sprite.
        ColorLump color = ScriptableObject.CreateInstance<ColorLump>();
        color.Basic = new Color32(0, 0, 0, 0);
        color.Line = new Color32(0, 0, 0, 0);
        if (slot.Find("Base"))
        {
            slot.Find("Base").GetComponent<SpriteRenderer>().color = color.Basic;
        }
        if (slot.Find("Subline"))
        {
            slot.Find("Subline").GetComponent<SpriteRenderer>().color = color.Line;
        }
    }
    //重置眼部
    public void ResetEye()
    {
        // Reads fixed data positions: first category, third subcategory, first item. That item's
        // Composition and Composition1 give the left and right eye compositions, and the
        // subcategory's first ColorLump entry gives the eye colors.
        SecItem secItem = Data.Instance.DataItem.FirItems[0].SecItems[2];
        ThirItem thirItem = Data.Instance.DataItem.FirItems[0].SecItems[2].ThirItems[0];
        string leftDir = thirItem.Composition;
        string rightDir = thirItem.Composition1;
        string[] colors = secItem.ColorLump;
        Composition composition1 = Resources.Load<Composition>(leftDir);
        Composition composition2 = Resources.Load<Composition>(rightDir);
        EyeColorLump eyeColor = Resources.Load<EyeColorLump>(colors[0]);
        // Passing two empty sprites through ChangeComposition clears every direct child of the eye
        // slot before each eye's composition is applied; the eye slot must have at least two
        // children.
        Composition composition = ScriptableObject.CreateInstance<Composition>();
        composition.Sprites = new Sprite[]
        {
            new Sprite(),
            new Sprite()
        };
        ChangeComposition(composition, EyeTran);
        ChangeEyeComposition(composition1, "LeftEye", EyeTran);
        ChangeEyeComposition(composition2, "RightEye", EyeTran);
        DyeEye(eyeColor, "LeftEye", EyeTran);
        DyeEye(eyeColor, "RightEye", EyeTran);
    }

    //改变身体颜色
    public void Dye(ColorLump lump, Transform slot=null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // Only a Skin slot stores the lump on the Recorder, so CurrentLump follows skin dyes
        // alone. Every dyed slot needs Base and Subline children.
        if (slot.name == "Skin")
        {
            Body.GetComponent<Recorder>().CurrentLump = lump;
        }
        slot.Find("Base").GetComponent<SpriteRenderer>().color = lump.Basic;
        slot.Find("Subline").GetComponent<SpriteRenderer>().color = lump.Line;
        // A skin dye also recolors the outer pose so it matches the body, while dyeing Bangs or
        // Other clears the sprite on the slot itself.
        if (slot.name == "Skin")
        {
            Body.Find("Clothes/Outer/Pose/Base").GetComponent<SpriteRenderer>().color = lump.Basic;
            Body.Find("Clothes/Outer/Pose/Subline").GetComponent<SpriteRenderer>().color = lump.Line;
        }
        else if(slot.name == "Bangs" ||slot.name == "Other")
        {
            slot.GetComponent<SpriteRenderer>().sprite = new Sprite();
        }
    }
    //改变眼睛颜色
    public void DyeEye(EyeColorLump lump, string dir, Transform slot=null)
    {
        if (slot == null)
        {
            slot = FindPropsSlot();
        }
        // dir picks the eye child, which needs Base1, Base2, Subline1 and Subline2 children.
        slot.Find(dir + "/Base1").GetComponent<SpriteRenderer>().color = lump.Base1;
        slot.Find(dir + "/Base2").GetComponent<SpriteRenderer>().color = lump.Base2;
        slot.Find(dir + "/Subline1").GetComponent<SpriteRenderer>().color = lump.Subline1;
        slot.Find(dir + "/Subline2").GetComponent<SpriteRenderer>().color = lump.Subline2;
    }

    //根据UI index寻找指定衣服槽位
    private Transform FindPropsSlot()
    {
        // Body's child hierarchy mirrors the UI menu: with FirIndex 0 and SecIndex 2, this returns
        // the third child of Body's first child.
        Transform target = Body.GetChild(UIController.Instance.FirIndex)
                        .GetChild(UIController.Instance.SecIndex);
        return target;
    }
}
