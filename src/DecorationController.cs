/*
 * Spawns a decoration by instantiating the prefab at an index under the parent at the same index,
 * then giving it the sprite. Both arrays must line up by index.
 */
using UnityEngine;
using DG.Tweening;

public class DecorationController : MonoBehaviour
{
    public static DecorationController Instance;
    public GameObject[] DecorationPrefabs;    //装饰物预制体
    public Transform[] ParentTrans;
    private void Awake()
    {
        Instance = this;
    }
    //生成装饰物
    public void SpawnDecoration(int index, Sprite sprite)
    {
        GameObject go = Instantiate(DecorationPrefabs[index], ParentTrans[index], false);
        go.GetComponent<SpriteRenderer>().sprite = sprite;
    }
}
