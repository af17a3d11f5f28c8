/*
 * Handles third-level choices and applies them to BodyController's current body. When the user
 * turns a toggle on, it reads the chosen ThirItem for the stored FirIndex and SecIndex and records
 * it in the body's Recorder. It then applies whichever sprite, pose, lump and composition paths
 * are set, clearing garment slots that conflict, and shows the matching colour box next to the
 * option. Turning a toggle off resets the slot and pose and forgets the record. Buttons spawn
 * decorations instead.
 */
using System.Collections;
using System.Collections.Generic;
using CartoonHead;
using UnityEngine;
using UnityEngine.UI;

public class ThirMenu : MonoBehaviour
{
    public GameObject[] ColorBoxes;
    /// <summary>
    /// identify the toggle is a simulation
    /// </summary>
    public bool IsSimulative;
    public Transform BackgroundTran;

    private Items dataItems;
    private RectTransform itemRect;
    private RectTransform boxRect;
    private ToggleGroup group;
    /// <summary>
    /// Filled by Initialize from the toggles under this object; SecMenu indexes it with a recorded
    /// option to restore a selection.
    /// </summary>
    public List<Toggle> ToggleList;
    private IEnumerable<Toggle> actToggles;
    // source index
    private int index;

    void Start()
    {
        dataItems = Data.Instance.DataItem;
        group = GetComponent<ToggleGroup>();
    }

    public void Initialize()
    {
        // Cleared first so toggles from a previous category do not linger after a rebuild.
        ToggleList.Clear();
        Toggle[] toggles = transform.GetComponentsInChildren<Toggle>();
        ToggleList.AddRange(toggles);
    }

    public void ThirItemToggleRespond(bool isOn)
    {
        if (isOn)
        {
            // if the toggle is a simulation, end
            if (IsSimulative)
            {
                return;
            }
            if (!AudioManager.Instance.EffectSource.isPlaying)
            {
                AudioManager.Instance.PlayAudioEffect("effect_choose");
            }
            // A return inside this loop ends the whole handler, not just the current toggle.
            actToggles = group.ActiveToggles();
            foreach (var item in actToggles)
            {
                // the index of the thirItem which should be applied
                index = item.GetComponent<Identify>().Index;
                // An option may carry several of PropsSprite, PosePath, LumpPath and Composition.
                // Each non-null one is applied in that order, one after another.
                ThirItem[] thirItems = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems;

                // To identify the color box whether is choosed
                itemRect = item.GetComponent<RectTransform>();

                // To identify apply the props
                Transform[] garment = BodyController.Instance.Garment;
                // Stored because the switch-off branch receives no index of its own and needs it
                // to find which option is being removed.
                UIController.Instance.ThirIndex = index;

                // Record the index of thirItem
                string category = "" + UIController.Instance.FirIndex + UIController.Instance.SecIndex;
                // Uses the same FirIndex-then-SecIndex key that SecMenu reads back to reselect
                // this option when the category is reopened.
                BodyController.Instance.Body.GetComponent<Recorder>().RecordSelected(category, index);

                // For sprites
                if (thirItems[index].PropsSprite != null)
                {
                    string selectedSpritePath = thirItems[index].PropsSprite;
                    Sprite spriteToApply = Resources.Load<Sprite>(selectedSpritePath);

                    // Clear the other garments
                    if (thirItems[index].PropsSprite.Contains("dress"))
                    {
                        // A dress clears the sprites of the Upper and Lower slots and passes every
                        // other garment slot to ResetSlot before the dress sprite is applied.
                        foreach (var slot in garment)
                        {
                            if (slot.name == "Upper" || slot.name == "Lower")
                            {
                                slot.GetComponent<SpriteRenderer>().sprite = new Sprite();
                            }
                            else
                            {
                                BodyController.Instance.ResetSlot(slot);
                            }
                        }
                    }
                    else if (thirItems[index].PropsSprite.Contains("lower"))
                    {
                        // The checks run in order, so a path containing both "lower" and "pants"
                        // is handled as lower. Lower resets garment[3], pants resets garment[2],
                        // and all three reset garment[0] first if it holds a sprite.
                        if (garment[0].GetComponent<SpriteRenderer>().sprite != null)
                        {
                            BodyController.Instance.ResetSlot(garment[0]);
                        }
                        BodyController.Instance.ResetSlot(garment[3]);
                    }
                    else if (thirItems[index].PropsSprite.Contains("pants"))
                    {
                        if (garment[0].GetComponent<SpriteRenderer>().sprite != null)
                        {
                            BodyController.Instance.ResetSlot(garment[0]);
                        }
                        BodyController.Instance.ResetSlot(garment[2]);
                    }
                    else if (thirItems[index].PropsSprite.Contains("upper"))
                    {
                        if (garment[0].GetComponent<SpriteRenderer>().sprite != null)
                        {
                            BodyController.Instance.ResetSlot(garment[0]);
                        }
                    }
                    else if (thirItems[index].PropsSprite.Contains("background"))
                    {
                        // Backgrounds go to BackgroundTran instead of the body and return at once,
                        // so no pose, lump, composition or colour box is handled for that option.
                        BackgroundTran.GetComponent<SpriteRenderer>().sprite = spriteToApply;
                        return;
                    }
                    // Reached for every props sprite that is not a background, after its
                    // conflicting slots have been cleared.
                    BodyController.Instance.ChangeSprite(spriteToApply);

                }

                // For poses
                if (thirItems[index].PosePath != null)
                {
                    Pose pose = Resources.Load<Pose>(thirItems[index].PosePath);
                    BodyController.Instance.ChangePose(pose.Base, pose.Line, pose.Subline);
                }

                // For lumpPaths
                if (thirItems[index].LumpPath != null)
                {
                    string selectedLumpPath = thirItems[index].LumpPath;
                    ColorLump lump = Resources.Load<ColorLump>(selectedLumpPath);
                    BodyController.Instance.Dye(lump);
                }

                // FOr compositions
                if (thirItems[index].Composition != null)
                {
                    // A hair composition is dyed right away with the first entry of the SecItem's
                    // ColorLump list, so each new hairstyle starts in that colour. A composition
                    // in a category that is neither Hair nor eye is not applied.
                    if (dataItems.FirItems[UIController.Instance.FirIndex].Sprite == "Hair")
                    {
                        string selectedCompPath = thirItems[index].Composition;
                        string[] defLumpPath = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ColorLump;
                        Composition composition = Resources.Load<Composition>(selectedCompPath);
                        ColorLump defLump = Resources.Load<ColorLump>(defLumpPath[0]);
                        BodyController.Instance.ChangeComposition(composition);
                        BodyController.Instance.Dye(defLump);
                    }
                    else if (dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].NormalSprite.Contains("eye"))
                    {
                        if (index < 12)
                        {
                            // These options load separate left and right eye compositions and dye
                            // both eyes with the first default EyeColorLump. The shared
                            // composition is first replaced by a newly created two-sprite one.
                            string selectedCompPath = thirItems[index].Composition;
                            string selectedPath1 = thirItems[index].Composition1;
                            string[] defLumpPath = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ColorLump;
                            Composition composition = Resources.Load<Composition>(selectedCompPath);
                            Composition composition1 = Resources.Load<Composition>(selectedPath1);
                            EyeColorLump defLump = Resources.Load<EyeColorLump>(defLumpPath[0]);

                            Composition comp = ScriptableObject.CreateInstance<Composition>();
                            comp.Sprites = new Sprite[] { new Sprite(), new Sprite() };

                            // Change
                            BodyController.Instance.ChangeComposition(comp);
                            BodyController.Instance.ChangeEyeComposition(composition, "LeftEye");
                            BodyController.Instance.ChangeEyeComposition(composition1, "RightEye");
                            BodyController.Instance.DyeEye(defLump, "LeftEye");
                            BodyController.Instance.DyeEye(defLump, "RightEye");
                        }
                        else
                        {
                            // The remaining eye options only swap the shared composition and get
                            // no per-eye dye here.
                            string selectedCompPath = thirItems[index].Composition;
                            Composition composition = Resources.Load<Composition>(selectedCompPath);
                            BodyController.Instance.ChangeComposition(composition);
                        }

                    }

                }

                // Show and set the color box
                if (thirItems[index].ColorPath != null || dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ColorLump != null)
                {
                    // A box appears when the option or its category has colour data. Eye
                    // categories use box 2 unless SingleColor is set, Hair uses box 1, and Clothes
                    // and Ornaments use box 0. Any other first-level category returns without
                    // showing a box.
                    if (dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].NormalSprite.Contains("eye") && !thirItems[index].SingleColor)
                    {
                        boxRect = ColorBoxes[2].GetComponent<RectTransform>();
                        ColorBoxes[2].SetActive(true);
                    }
                    else if (dataItems.FirItems[UIController.Instance.FirIndex].Sprite == "Hair")
                    {
                        boxRect = ColorBoxes[1].GetComponent<RectTransform>();
                        ColorBoxes[1].SetActive(true);
                    }
                    else if (dataItems.FirItems[UIController.Instance.FirIndex].Sprite == "Clothes"
                    || dataItems.FirItems[UIController.Instance.FirIndex].Sprite == "Ornaments")
                    {
                        boxRect = ColorBoxes[0].GetComponent<RectTransform>();
                        ColorBoxes[0].SetActive(true);
                    }
                    else
                    {
                        return;
                    }

                    // The box takes the selected option's anchored position, with a pivot chosen
                    // from the option's index.
                    SetColorBoxPivot(index);
                    boxRect.anchoredPosition = itemRect.anchoredPosition;
                }
            }
        }
        else
        {
            // 不允许移除背景
            if (dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems[UIController.Instance.ThirIndex].IconSprite.Contains("background"))
            {
                return;
            }
            // The switch-off handler relies on UIController.ThirIndex, which the on branch and
            // SecMenu's restore set to the option last chosen.
            BodyController.Instance.ResetSlot();
            if (dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems[UIController.Instance.ThirIndex].PosePath != null)
            {
                BodyController.Instance.ResetPose();
            }
            

            // Remove the index recorded
            string category = "" + UIController.Instance.FirIndex + UIController.Instance.SecIndex;
            // With the key removed, reopening this category shows no option selected.
            BodyController.Instance.Body.GetComponent<Recorder>().DeleteSelected(category, index);
        }
    }

    /// <summary>
    /// Buttons have no on or off state. Each click loads the option's PropsSprite, asks
    /// DecorationController to spawn a decoration for the current SecIndex, and plays the sound
    /// every time rather than only when idle.
    /// </summary>
    public void ThirItemBtnRespond(GameObject obj)
    {
        // the index of the thirItem which should be applied
        int index = obj.GetComponent<Identify>().Index;
        string selectedSpritePath = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems[index].PropsSprite;
        Sprite spriteToApply = Resources.Load<Sprite>(selectedSpritePath);
        DecorationController.Instance.SpawnDecoration(UIController.Instance.SecIndex, spriteToApply);
        AudioManager.Instance.PlayAudioEffect("effect_choose");
    }

    private void SetColorBoxPivot(int index)
    {
        // 根据颜色选项随位置更换轴心
        switch (index % 5)
        {
            case 0:
            case 1:
                boxRect.pivot = new Vector2(0, 1);
                break;
            case 2:
                boxRect.pivot = new Vector2(0.5f, 1);
                break;
            case 3:
            case 4:
                boxRect.pivot = new Vector2(1, 1);
                break;
        }
    }
}
