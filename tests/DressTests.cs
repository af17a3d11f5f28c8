/*
 * Tests that drive a fresh game with scripted clicks and waits through Game.Main and Play, then
 * check the resulting sprites, sorting layers, colours, toggle states and Recorder entries on the
 * body. Each test disposes its game at the end through a using declaration. Steps within one Play
 * call, and across calls, run in order, so each check sees every earlier click. Colour and
 * Recorded are small readers over the slot colour and the Recorder state.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class DressTests
{
    /// <summary>
    /// Reads the colour of whatever Slot returns for the given path.
    /// </summary>
    private static Color32 Colour(string path) => Slot(path).color;

    /// <summary>
    /// True when the body's Recorder holds an entry under the category key; the record itself is
    /// discarded.
    /// </summary>
    private static bool Recorded(string category) => BodyController.Instance.Body.GetComponent<Recorder>().TryGetRecord(category, out _);

    [Fact]
    public void ItemsDressTheFigureAndSwitchingOneOffResetsItsSlot()
    {
        using var game = Game.Main();
        game.Play("click " + Fir + "Clothes", "wait 0.5", "click " + Sec + "4", "click " + Item + "0");
        Assert.Equal("outer1", Sprite("Clothes/Outer"));
        Assert.Equal("outer1_base", Sprite("Clothes/Outer/Pose/Base"));
        Assert.Equal("Arm", Slot("Clothes/Outer/Pose/Base").sortingLayerName);
        Assert.True(Recorded("24"));
        // A second click on the same item switches it off: the outer sprite empties, the base slot
        // returns to normal_base on the Skin layer, and the "24" record is dropped.
        game.Play("click " + Item + "0");
        Assert.Null(Sprite("Clothes/Outer"));
        Assert.Equal("normal_base", Sprite("Clothes/Outer/Pose/Base"));
        Assert.Equal("Skin", Slot("Clothes/Outer/Pose/Base").sortingLayerName);
        Assert.False(Recorded("24"));

        game.Play("click " + Fir + "Faces", "click " + Item + "1");
        // One skin choice must dye both the face skin and the clothes base slot.
        Color32 skin = Resources.Load<ColorLump>("ColorLumps/Skin/b").Basic;
        Assert.Equal(skin, Colour("Faces/Skin/Base"));
        Assert.Equal(skin, Colour("Clothes/Outer/Pose/Base"));

        game.Play("click " + Fir + "Hair", "click " + Item + "1");
        Assert.Equal("bangs2_base", Sprite("Hair/Bangs/Base"));
        Assert.Equal(Resources.Load<ColorLump>("ColorLumps/Hair/black").Basic, Colour("Hair/Bangs/Base"));

        // A single eye item fills both eyes and leaves Part1 empty.
        game.Play("click " + Fir + "Faces", "click " + Sec + "2", "click " + Item + "1");
        Color32 eye = Resources.Load<EyeColorLump>("ColorLumps/Eye/brown").Base1;
        foreach (string side in new[] { "LeftEye", "RightEye" })
        {
            Assert.Equal("eye2_base1", Sprite("Faces/Eye/" + side + "/Base1"));
            Assert.Equal(eye, Colour("Faces/Eye/" + side + "/Base1"));
        }
        Assert.Null(Sprite("Faces/Eye/Part1"));

        // A restored option switched off is looked up in its own category, here one of one item.
        SecItem dresses = Data.Instance.DataItem.FirItems[2].SecItems[0];
        // Mutates the shared data so the dress category holds only its first item.
        dresses.ThirItems = new[] { dresses.ThirItems[0] };
        // Picks a dress, switches on an item in the second sub-tab, returns to the first sub-tab
        // and clicks item 0 again, which turns the dress off.
        game.Play("click " + Fir + "Clothes", "click " + Item + "0", "click " + Sec + "1", "click " + Item + "1", "click " + Sec + "0", "click " + Item + "0");
        Assert.Null(Sprite("Clothes/Dress"));
        Assert.False(Recorded("20"));
    }

    [Fact]
    public void ADressClearsTopAndBottomWhileBottomsOrPantsPutTheDressOff()
    {
        using var game = Game.Main();
        game.Play("click " + Fir + "Clothes", "wait 0.5", "click " + Item + "0");
        Assert.Equal("dress1", Sprite("Clothes/Dress"));
        Assert.Null(Sprite("Clothes/Upper"));
        Assert.Null(Sprite("Clothes/Lower"));
        // Picking item 1 in sub-tab 2 takes the dress off and fills upper0 and lower2.
        game.Play("click " + Sec + "2", "click " + Item + "1");
        Assert.Null(Sprite("Clothes/Dress"));
        Assert.Equal("upper0", Sprite("Clothes/Upper"));
        Assert.Equal("lower2", Sprite("Clothes/Lower"));
        // Pants replace lower2 with lower0.
        game.Play("click " + Sec + "3", "click " + Item + "0");
        Assert.Equal("pants1", Sprite("Clothes/Pants"));
        Assert.Equal("lower0", Sprite("Clothes/Lower"));
    }

    [Fact]
    public void FaceAndBangsItemsStayOnAndABackgroundStays()
    {
        using var game = Game.Main();
        // Clicking item 0 a second time leaves it on, so face items cannot be switched off.
        game.Play("click " + Fir + "Faces", "wait 0.5", "click " + Item + "0", "wait 0.2", "click " + Item + "0");
        Assert.True(At<Toggle>(Item + "0").isOn);
        Assert.True(Recorded("00"));

        game.Play("click " + Fir + "Decorations", "click " + Sec + "1", "click " + Item + "1");
        Assert.Equal("background2", At<SpriteRenderer>("Background").sprite.name);
        // The background toggle turns off, but the sprite it set stays.
        game.Play("click " + Item + "1");
        Assert.False(At<Toggle>(Item + "1").isOn);
        Assert.Equal("background2", At<SpriteRenderer>("Background").sprite.name);
    }

    [Fact]
    public void ColourBoxesSwapSpritesDyeAndCloseOnATapOutside()
    {
        using var game = Game.Main();
        game.Play("click " + Fir + "Clothes", "wait 0.5", "click " + Item + "0");
        GameObject box = At("Canvas/ClothesColorBox");
        Assert.True(box.activeSelf);
        // The box opens at the clicked item's anchored position, hanging from its top-left corner.
        Assert.Equal(At<RectTransform>(Item + "0").anchoredPosition, box.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(new Vector2(0, 1), box.GetComponent<RectTransform>().pivot);
        game.Play("click Canvas/ClothesColorBox/Scroll View/Viewport/Content/#1");
        Assert.Equal("dress1_blue", Sprite("Clothes/Dress"));
        Assert.True(box.activeSelf);

        const string hair = "click Canvas/HairColorBox/Scroll View/Viewport/Content/#";
        game.Play("click " + Fir + "Hair", "click " + Item + "0");
        Assert.Equal(3, At("Canvas/HairColorBox/Scroll View/Viewport/Content").transform.childCount);
        game.Play(hair + "0");
        Assert.Equal("bangs1_pink", Sprite("Hair/Bangs"));
        // A coloured bangs sprite hides the tintable base by setting its alpha to zero.
        Assert.Equal(0, Colour("Hair/Bangs/Base").a);
        // Gold has no sprite variant, so the bangs sprite is cleared and the base is tinted
        // instead.
        game.Play(hair + "2");
        Assert.Null(Sprite("Hair/Bangs"));
        Assert.Equal(Resources.Load<ColorLump>("ColorLumps/Hair/gold").Basic, Colour("Hair/Bangs/Base"));

        game.Play("click " + Fir + "Faces", "click " + Sec + "2", "click " + Item + "1",
            "click Canvas/EyeColorBox/LeftEye/Scroll View/Viewport/Content/#1");
        // Only the left eye changes; the right eye keeps brown.
        Assert.Equal(Resources.Load<EyeColorLump>("ColorLumps/Eye/blue").Base1, Colour("Faces/Eye/LeftEye/Base1"));
        Assert.Equal(Resources.Load<EyeColorLump>("ColorLumps/Eye/brown").Base1, Colour("Faces/Eye/RightEye/Base1"));
        // A tap outside, here the edit button, closes the eye colour box.
        game.Play("click Canvas/EditBtn");
        Assert.False(At("Canvas/EyeColorBox").activeSelf);
    }
}
