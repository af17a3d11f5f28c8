/*
 * Plain data classes for the three-level menu tree read through Data.Instance.DataItem. Items
 * holds FirItems, each FirItem holds SecItems, and each SecItem holds ThirItems. A ThirItem's
 * non-null paths decide what ThirMenu applies when that option is chosen.
 */
using CartoonHead;
using UnityEngine;

public class ThirItem
{
    /// <summary>
    /// For props
    /// </summary>
    public string IconSprite { get; set; }
    public string PropsSprite { get; set; }
    public string[] PartSprite { get; set; }
    /// <summary>
    /// For lumps
    /// </summary>
    public string[] ColorPath { get; set; }
    public string LumpPath { get; set; }
    public string PosePath { get; set; }
    public string Composition { get; set; }
    public string Composition1 { get; set; }
    public bool SingleColor { get; set; }
}

public class SecItem
{
    public string NormalSprite { get; set; }
    public string PressSprite { get; set; }
    public string[] ColorLump { get; set; }
    public ThirItem[] ThirItems { get; set; }
}

public class FirItem
{
    public string Sprite { get; set; }
    public SecItem[] SecItems { get; set; }
}

public class Items
{
    public FirItem[] FirItems { get; set; }
}
