/*
 * Fills a scrolling list with color toggles for the current menu selection and applies the chosen
 * toggle to the body. When enabled, it reads the selected item's ColorPath (sprite paths) and its
 * subcategory's ColorLump (color asset paths), and spawns one toggle per entry, with path entries
 * first and lump entries after them. Each toggle stores its list position in LumpIdentify. When a
 * toggle turns on, a position below the path count swaps a sprite through ChangeSprite, and other
 * positions dye through Dye or DyeEye. OnDisable destroys the toggles, so the next enable rebuilds
 * them for the new selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ColorBox : MonoBehaviour
{
    private Transform lumpContent;
    private Items dataItems;
    public Toggle[] Toggles;
    public GameObject LumpPrefab;
    /// <summary>
    /// Eye child name passed to DyeEye, such as "LeftEye".
    /// </summary>
    public string dir;
    private ToggleGroup group;
    private IEnumerable<Toggle> actToggles;
    private string[] colorPath;
    private string[] colorLump;
    /// <summary>
    /// Count of path entries placed before the lump entries; it is subtracted from a toggle's Index
    /// to recover the ColorLump index.
    /// </summary>
    private int offset;
    #region unity event
    private void OnEnable()
    {
        dataItems = Data.Instance.DataItem;
        group = GetComponent<ToggleGroup>();
        Initialize();
    }
    private void OnDisable()
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every child is reached.
        for(int iter = 0; iter < lumpContent.childCount; ++iter)
        {
            Destroy(lumpContent.GetChild(iter).gameObject);
        }
    }
    #endregion
    public void Initialize()
    {
        lumpContent = transform.Find("Scroll View/Viewport/Content");

        colorPath = dataItems.FirItems[UIController.Instance.FirIndex]
                             .SecItems[UIController.Instance.SecIndex]
                             .ThirItems[UIController.Instance.ThirIndex].ColorPath;
        colorLump = dataItems.FirItems[UIController.Instance.FirIndex]
                             .SecItems[UIController.Instance.SecIndex].ColorLump;
        if (colorLump != null && colorPath != null)
        {
            // With three paths and two lumps, path toggles get indices 0 to 2 and lump toggles get
            // 3 and 4.
            offset = colorPath.Length;
            SpawnLumps(colorPath, 0);
            SpawnLumps(colorLump, offset);
        }
        else if(colorPath != null)
        {
            // offset is not updated here; no lump toggle exists in this case to read it.
            SpawnLumps(colorPath, 0);
        }
        else if (colorLump != null)
        {
            offset = 0;
            SpawnLumps(colorLump, 0);
        }
    }
    public void SpawnLumps(string[] colors, int offset = 0)
    {
        for (int i = 0; i < colors.Length; i++)
        {
            GameObject lump = Instantiate(LumpPrefab, lumpContent, false);
            LumpIdentify lumpId = lump.AddComponent<LumpIdentify>();
            lumpId.Index = i + offset;
            lumpId.ColorPath = colors[i];
            lumpId.LumpType = dataItems.FirItems[UIController.Instance.FirIndex].Sprite;
            Toggle toggle = lump.GetComponent<Toggle>();
            toggle.group = group;
            // The icon is chosen by the last path segment; for example, "a/b/Red" loads the icon
            // named "Red".
            string[] strs = colors[i].Split('/');
            // Clothes, Hair and Ornaments get hair-and-clothes icons and LumpRespond. Otherwise, a
            // subcategory whose NormalSprite contains "eye" gets eye icons and EyeLumpRespond. Any
            // other toggle gets no icon or listener.
            if (lumpId.LumpType == "Clothes" || lumpId.LumpType == "Hair" || lumpId.LumpType == "Ornaments")
            {
                toggle.transform.Find("Background").GetComponent<Image>().sprite = 
                    Resources.Load<Sprite>("ColorLumps/Hair&Clothes/Icons/" + strs[strs.Length - 1]);
                toggle.onValueChanged.AddListener(LumpRespond);
            }
            else if(dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].NormalSprite.Contains("eye"))
            {
                toggle.transform.Find("Background").GetComponent<Image>().sprite = 
                    Resources.Load<Sprite>("ColorLumps/Eye/Icons/" + strs[strs.Length - 1]);
                toggle.onValueChanged.AddListener(EyeLumpRespond);
            }
        }
    }
    public void LumpRespond(bool isOn)
    {
        if (isOn)
        {
            // Rather than using the toggle that raised the event, this acts on every toggle the
            // group reports as on.
            actToggles = group.ActiveToggles();
            foreach(Toggle toggle in actToggles)
            {
                if (toggle.isOn)
                {
                    //颜色变化&换样式
                    if (colorLump != null && colorPath != null)
                    {
                        // An index below the path count is a sprite choice; a higher index is a
                        // dye.
                        if (toggle.GetComponent<LumpIdentify>().Index < colorPath.Length)
                        {
                            ChangeColor(toggle);
                        }
                        else
                        {
                            DyeColor(toggle);
                        }
                    }
                    else if (colorLump != null)
                    {
                        DyeColor(toggle);
                    }
                    else if (colorPath != null)
                    {
                        ChangeColor(toggle);
                    }
                }
            }
            // The sound plays once per activation, and only for toggles wired to this handler.
            AudioManager.Instance.PlayAudioEffect("effect_button");
        }
    }
    public void EyeLumpRespond(bool isOn)
    {
        if(isOn)
        {
            actToggles = group.ActiveToggles();
            foreach (Toggle toggle in actToggles)
            {
                if (toggle.isOn)
                {
                    // Eye toggles only dye; with no lumps they do nothing.
                    if (colorLump != null)
                    {
                        DyeEyeColor(toggle);
                    }
                }
            }
        }
    }
    private void ChangeColor(Toggle toggle)
    {
        // Clears the default slot's Base and Subline tints before swapping in the new sprite.
        BodyController.Instance.ResetColor();
        string path = dataItems.FirItems[UIController.Instance.FirIndex]
                              .SecItems[UIController.Instance.SecIndex]
                              .ThirItems[UIController.Instance.ThirIndex].ColorPath[toggle.GetComponent<LumpIdentify>().Index];
        Sprite spr = Resources.Load<Sprite>(path);
        BodyController.Instance.ChangeSprite(spr);
    }
    private void DyeColor(Toggle toggle)
    {
        // Index minus offset picks the lump; for example, index 4 with offset 3 reads
        // ColorLump[1].
        string path = dataItems.FirItems[UIController.Instance.FirIndex]
                      .SecItems[UIController.Instance.SecIndex]
                      .ColorLump[toggle.GetComponent<LumpIdentify>().Index - offset];
        ColorLump lump = Resources.Load<ColorLump>(path);
        BodyController.Instance.Dye(lump);
    }
    private void DyeEyeColor(Toggle toggle)
    {
        string path = dataItems.FirItems[UIController.Instance.FirIndex]
                      .SecItems[UIController.Instance.SecIndex]
                      .ColorLump[toggle.GetComponent<LumpIdentify>().Index - offset];
        EyeColorLump lump = Resources.Load<EyeColorLump>(path);
        // The slot comes from FindPropsSlot, and dir picks which eye under it is dyed.
        BodyController.Instance.DyeEye(lump, this.dir);
    }
}
