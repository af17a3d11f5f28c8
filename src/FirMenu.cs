/*
 * Drives the first-level tab bar. Initialize tags each toggle with its position through an
 * Identify component and hooks up ItemRespond. When a tab turns on, its index goes to
 * UIController.FirIndex, and the second-level icon slots are refilled from Data's FirItems entry
 * for that index. The first second-level toggle is then switched on so SecMenu rebuilds the third
 * level. A collapsed panel is also expanded.
 */
using System.Collections;
using System.Collections.Generic;
using CartoonHead;
using UnityEngine;
using UnityEngine.UI;

public class FirMenu : MonoBehaviour
{
    public Transform ChildMenu;

    [HideInInspector]
    public ToggleGroup Group;

    public Toggle[] Toggles;

    private Items dataItems;
    private IEnumerable<Toggle> actToggles;
    // source index
    private int index;

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        dataItems = Data.Instance.DataItem;
        Group = GetComponent<ToggleGroup>();
        // With switch-off disallowed, one tab always stays selected. The tab being turned off
        // still calls ItemRespond with false, and that call is ignored.
        Group.allowSwitchOff = false;

        // add event to every toggle
        for (int i = 0; i < Toggles.Length; i++)
        {
            Toggles[i].onValueChanged.AddListener(ItemRespond);
            Toggles[i].gameObject.AddComponent<Identify>().Index = i;
        }
    }

    public void ItemRespond(bool isOn)
    {
        if (isOn)
        {
            Group.allowSwitchOff = false;
            actToggles = Group.ActiveToggles();
            foreach (var item in actToggles)
            {
                index = item.GetComponent<Identify>().Index;
                SecMenu secMenu = ChildMenu.GetComponent<SecMenu>();

                // record the first-level index and refresh the child menu
                UIController.Instance.FirIndex = index;
                SpawnChildMenu();

                // Change the Childmenu's index
                secMenu.GetComponent<ToggleGroup>().SetAllTogglesOff();
                // Turning every toggle off first makes switching toggle 0 on a real change, so its
                // onValueChanged fires and SecMenu rebuilds the third level even if toggle 0 was
                // already selected.
                secMenu.Toggles[0].isOn = true;

                if (UIArrow.Instance.IsContractive)
                {
                    PlayAnim();
                }
                
            }
            // Skips the click sound while another effect is still playing, so rapid taps don't
            // stack it.
            if (!AudioManager.Instance.EffectSource.isPlaying)
            {
                AudioManager.Instance.PlayAudioEffect("effect_button");
            }
        }
    }

    public void SpawnChildMenu()
    {
        for (int i = 0; i < ChildMenu.childCount; i++)
        {
            Transform child = ChildMenu.GetChild(i);
            // Slot i shows SecItems[i]. For example, with 6 slots and 4 SecItems, slots 0 to 3 get
            // normal and pressed icons, and slots 4 and 5 are hidden.
            FirItem firItem = dataItems.FirItems[index];
            // 如果小于二级菜单的长度，就显示
            if (i < firItem.SecItems.Length)
            {
                Sprite icon = Resources.Load<Sprite>(firItem.SecItems[i].NormalSprite);

                // Supports toggle
                Sprite icon2 = Resources.Load<Sprite>(firItem.SecItems[i].PressSprite);
                child.Find("Background").GetComponent<Image>().sprite = icon;
                child.Find("Background/Checkmark").GetComponent<Image>().sprite = icon2;

                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    public void PlayAnim()
    {
        UIArrow.Instance.IsContractive = false;
        UIController.Instance.Stretch("extend");
        UIArrow.Instance.ChangeSpriteTo("down");
    }
}
