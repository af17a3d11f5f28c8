/*
 * Wraps a single arrow button whose normal and pressed sprites swap between up and down pairs;
 * UIController flips IsContractive and calls ChangeSpriteTo when the menu opens or closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIArrow : MonoBehaviour {

    public static UIArrow Instance; 

    public Sprite ArrowUp;
    public Sprite ArrowUpPressed;
    public Sprite ArrowDown;
    public Sprite ArrowDownPressed;
    public bool IsContractive;

    private Image arrowImage;
    private Button arrowBtn;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        IsContractive = true;
        arrowImage = GetComponent<Image>();
        arrowBtn = GetComponent<Button>();
    }

    /// <summary>
    /// Only "up" and "down" change anything, and any other string leaves the button as it is; Start
    /// must have cached the Image and Button first.
    /// </summary>
    public void ChangeSpriteTo(string dir)
    {
        if (dir == "up")
        {
            arrowImage.sprite = ArrowUp;
            arrowBtn.spriteState = new SpriteState
            {
                pressedSprite = ArrowUpPressed
            };
        }
        else if (dir == "down")
        {
            arrowImage.sprite = ArrowDown;
            arrowBtn.spriteState = new SpriteState
            {
                pressedSprite = ArrowDownPressed
            };
        }
    }
}
