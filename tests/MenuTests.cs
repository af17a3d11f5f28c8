/*
 * Checks the bottom menu: the arrow that slides the menu frames, tabs that fill the next level,
 * the mirrored scroll content and the skipping of sounds on rapid taps. Each test starts from
 * Game.Main and reads UI components by path, built from Game's Fir, Sec and Item prefixes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class MenuTests
{
    [Fact]
    public void ArrowExtendsTheMenuWithTheFirstTabsAndContractsIt()
    {
        using var game = Game.Main();
        // Baselines: the arrow raises the menu and goods frames by 360 and lowers the bottom
        // buttons by 200.
        float menu = Y("Canvas/MenuFrame"), goods = Y("Canvas/GoodsFrame"), buttons = Y("Canvas/DownBtns");
        game.Play("click Canvas/Arrow", "wait 0.5");
        Assert.Equal(menu + 360, Y("Canvas/MenuFrame"), 1);
        Assert.Equal(goods + 360, Y("Canvas/GoodsFrame"), 1);
        Assert.Equal(buttons - 200, Y("Canvas/DownBtns"), 1);
        Assert.True(At<Toggle>(Fir + "Faces").isOn);
        Assert.True(At<Toggle>(Sec + "0").isOn);
        Assert.Equal("arrow_down", At<Image>("Canvas/Arrow").sprite.name);

        game.Play("click Canvas/Arrow", "wait 0.5");
        Assert.Equal(menu, Y("Canvas/MenuFrame"), 1);
        Assert.Equal(goods, Y("Canvas/GoodsFrame"), 1);
        Assert.False(At<Toggle>(Fir + "Faces").isOn);
        Assert.False(At<Toggle>(Sec + "0").isOn);
        Assert.Equal("arrow_up", At<Image>("Canvas/Arrow").sprite.name);
    }

    [Fact]
    public void TabsFillTheNextLevelAndShowTheRecordedItemWithoutApplyingIt()
    {
        using var game = Game.Main();
        // Picking a top tab directly also opens the menu, with the arrow showing arrow_down, and
        // selects its first second-level tab.
        game.Play("click " + Fir + "Ornaments");
        Assert.Equal("arrow_down", At<Image>("Canvas/Arrow").sprite.name);
        Assert.True(At<Toggle>(Sec + "0").isOn);
        Assert.Equal("necklace", At<Image>(Sec + "0/Background").sprite.name);
        Assert.Equal("necklace_on", At<Image>(Sec + "0/Background/Checkmark").sprite.name);
        // Ornaments has a single second-level tab, so tabs 1 to 4 are hidden, and its item list
        // holds two necklaces.
        Assert.All(Enumerable.Range(1, 4), i => Assert.False(At(Sec + i).activeSelf));
        Transform items = At("Canvas/GoodsFrame/Scroll View/Viewport/ThirMenu").transform;
        Assert.Equal(new[] { "necklace1", "necklace2" },
            Enumerable.Range(0, items.childCount).Select(i => items.GetChild(i).Find("Background").GetComponent<Image>().sprite.name));

        // The Faces tab 2 shows item 0 as on but plays no choose sound and keeps EyeColorBox
        // closed, so the item is marked without being applied.
        string printed = game.Play("click " + Fir + "Faces", "wait 0.2", "click " + Sec + "2");
        Assert.True(At<Toggle>(Item + "0").isOn);
        Assert.False(At<Toggle>(Item + "1").isOn);
        Assert.Equal(0, Sounds(printed, "effect_choose"));
        Assert.False(At("Canvas/EyeColorBox").activeSelf);

        // Decorations items carry an Image and no Toggle, so At<Toggle> returns null there.
        game.Play("click " + Fir + "Decorations");
        Assert.Null(At<Toggle>(Item + "0"));
        Assert.Equal("star", At<Image>(Item + "0").sprite.name);
    }

    [Fact]
    public void ScrollingKeepsTheDuplicateContentAligned()
    {
        using var game = Game.Main();
        // Scrolling 150 sets ThirMenu's y to 150, and ThirMenuDup matches it exactly.
        game.Play("click Canvas/Arrow", "scroll Canvas/GoodsFrame/Scroll View 150");
        Vector2 content = At<RectTransform>("Canvas/GoodsFrame/Scroll View/Viewport/ThirMenu").anchoredPosition;
        Assert.Equal(150, content.y);
        Assert.Equal(content, At<RectTransform>("Canvas/GoodsFrame/Scroll View/Viewport/ThirMenuDup").anchoredPosition);
    }

    [Fact]
    public void MenuTapsSkipTheirSoundWhileOneIsPlaying()
    {
        using var game = Game.Main();
        // The first tap plays the button sound and a tap right after plays none. After 0.2 s a tab
        // tap sounds again, and an item tap plays its choose sound.
        Assert.Equal(1, Sounds(game.Play("click Canvas/Arrow"), "effect_button"));
        Assert.Equal(0, Sounds(game.Play("click " + Sec + "1"), "effect_button"));
        Assert.Equal(1, Sounds(game.Play("wait 0.2", "click " + Sec + "2"), "effect_button"));
        Assert.Equal(1, Sounds(game.Play("wait 0.2", "click " + Item + "1"), "effect_choose"));
    }
}
