/*
 * Drives the second-level menu. Its toggles are tagged and hooked up as at the first level.
 * Choosing one stores UIController.SecIndex and decides whether the third-level group may be left
 * empty. It then destroys the old third-level children and, one frame later, builds new ones from
 * Data. Decorations other than backgrounds become buttons; everything else becomes toggles in a
 * shared group. The current body's Recorder is then consulted so a previously applied option shows
 * as selected without being applied again.
 */
using System.Collections;
using System.Collections.Generic;
using CartoonHead;
using UnityEngine;
using UnityEngine.UI;

public class SecMenu : MonoBehaviour
{
    public Toggle[] Toggles;
    public Transform ChildMenu;

    public GameObject ThirItemBtn;
    public GameObject ThirItemToggle;

    [HideInInspector]
    public ToggleGroup Group;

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
        Group.allowSwitchOff = false;

        // add event to every toggle
        for (int i = 0; i < Toggles.Length; i++)
        {
            Toggles[i].onValueChanged.AddListener(SecItemRespond);
            Toggles[i].gameObject.AddComponent<Identify>().Index = i;
        }
    }

    public void SecItemRespond(bool isOn)
    {
        if (isOn)
        {
            
            actToggles = Group.ActiveToggles();
            foreach (var item in actToggles)
            {
                index = item.GetComponent<Identify>().Index;

                // Change the Childmenu's index
                UIController.Instance.SecIndex = index;
                // If hair, eyes, skin, do not allow switch off
                if (dataItems.FirItems[UIController.Instance.FirIndex].SecItems[index].NormalSprite.Contains("skin") ||
                    dataItems.FirItems[UIController.Instance.FirIndex].SecItems[index].NormalSprite.Contains("eye") ||
                    dataItems.FirItems[UIController.Instance.FirIndex].SecItems[index].NormalSprite.Contains("mouth") ||
                    dataItems.FirItems[UIController.Instance.FirIndex].SecItems[index].NormalSprite.Contains("brow") ||
                    dataItems.FirItems[UIController.Instance.FirIndex].SecItems[index].NormalSprite.Contains("bangs"))
                {
                    // The match is a substring test on NormalSprite. With switch-off disallowed,
                    // the user cannot clear the selection, so ThirMenu's removal branch is not
                    // reached by clearing these categories.
                    ChildMenu.GetComponent<ToggleGroup>().allowSwitchOff = false;
                }
                else
                {
                    ChildMenu.GetComponent<ToggleGroup>().allowSwitchOff = true;
                }

                SpawnChildMenu();
            }
            if (!AudioManager.Instance.EffectSource.isPlaying)
            {
                AudioManager.Instance.PlayAudioEffect("effect_button");
            }
        }
    }

    public void SpawnChildMenu()
    {
        // Refresh the child menu
        for (int i = 0; i < ChildMenu.childCount; i++)
        {
            // Destroy only takes effect at the end of the frame. Spawning waits a frame so that
            // ThirMenu.Initialize, which gathers toggles with GetComponentsInChildren, does not
            // pick up the old children.
            Destroy(ChildMenu.GetChild(i).gameObject);
        }
        StartCoroutine(SpawnLingeringly());

    }

    IEnumerator SpawnLingeringly()
    {
        yield return null;
        SecItem secItem = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[index];
        ThirMenu thirMenu = ChildMenu.GetComponent<ThirMenu>();
        // The Decorations test compares the first-level Sprite name exactly, while the background
        // test is a substring match on the icon name.
        if (dataItems.FirItems[UIController.Instance.FirIndex].Sprite == "Decorations" && !dataItems.FirItems[UIController.Instance.FirIndex].SecItems[index].NormalSprite.Contains("background"))
        {
            // Spawn the button
            for (int i = 0; i < dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems.Length; i++)
            {
                GameObject thirItem = Instantiate(ThirItemBtn, ChildMenu, false);
                thirItem.GetComponent<Image>().sprite = Resources.Load<Sprite>(secItem.ThirItems[i].IconSprite);
                thirItem.AddComponent<Identify>().Index = i;
                // The lambda captures this iteration's thirItem, so each button passes its own
                // object, and ThirMenu reads that object's Identify index.
                thirItem.GetComponent<Button>().onClick.AddListener(() => thirMenu.ThirItemBtnRespond(thirItem));
            }
        }
        else
        {
            // Spawn the toggle
            ThirItem[] thirItems = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems;
            for (int i = 0; i < thirItems.Length; i++)
            {
                GameObject thirItem = Instantiate(ThirItemToggle, ChildMenu, false);
                thirItem.transform.Find("Background").GetComponent<Image>().sprite = Resources.Load<Sprite>(secItem.ThirItems[i].IconSprite);
                thirItem.GetComponent<Toggle>().group = ChildMenu.GetComponent<ToggleGroup>();
                thirItem.GetComponent<Toggle>().onValueChanged.AddListener(thirMenu.ThirItemToggleRespond);
                thirItem.AddComponent<Identify>().Index = i;
            }
            // Rebuilds ThirMenu.ToggleList from the new toggles so the restore below can index it
            // by the recorded option.
            thirMenu.Initialize();
        }
        // 如果在已施加内容里面有的话自动开上
        string category = "" + UIController.Instance.FirIndex + index;
        int thirIndex;
        if (BodyController.Instance.Body.GetComponent<Recorder>().TryGetRecord(category, out thirIndex))
        {
            List<Toggle> toggles = ChildMenu.GetComponent<ThirMenu>().ToggleList;
            // Makes ThirItemToggleRespond return early for the toggle switched on below, so
            // restoring the UI does not re-apply the item, record it again or play a sound.
            ChildMenu.GetComponent<ThirMenu>().IsSimulative = true;
            // A later switch-off looks the restored option up by this index.
            UIController.Instance.ThirIndex = thirIndex;
            toggles[thirIndex].isOn = true;
        }
        // Cleared whether or not a record existed, so later user clicks are handled normally.
        ChildMenu.GetComponent<ThirMenu>().IsSimulative = false;
    }
}
