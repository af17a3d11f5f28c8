/*
 * Awake parses Resources Data/Items JSON into Items and publishes it through Instance.
 */
using UnityEngine;
using LitJson;

public class Data : MonoBehaviour
{
    public static Data Instance;
    public Items DataItem;
    private void Awake()
    {
        Instance = this;
        TextAsset file = Resources.Load<TextAsset>("Data/Items");
        DataItem = JsonMapper.ToObject<Items>(file.text);
    }
}
