/*
 * Keeps per-body memory of the third-level option applied in each menu category, plus the current
 * skin ColorLump. Keys join FirIndex and SecIndex as digits. ThirMenu writes and removes entries,
 * and SecMenu reads them back through TryGetRecord to reselect options.
 */
using System.Collections.Generic;
using CartoonHead;
using UnityEngine;

public class Recorder : MonoBehaviour
{
    /// <summary>
    /// 记录了一个对象当前的颜色块
    /// </summary>
    public ColorLump CurrentLump;

    /// <summary>
    /// 保存了记录的字典， 键是["01","02","03"]，值是当前选项的索引
    /// </summary>
    public Dictionary<string, int> SelectedProps = new Dictionary<string, int>();

    // Use this for initialization
    void Start()
    {
        CurrentLump = Resources.Load<ColorLump>("ColorLumps/Skin/a");
        // 默认选项， 不能删除
        SelectedProps.Add("01", 0);
        SelectedProps.Add("02", 0);
        SelectedProps.Add("03", 0);
        SelectedProps.Add("10", 0);
    }

    public void RecordSelected(string category, int index)
    {
        // 记录起来，让UI导出时取出记录
        if (SelectedProps.ContainsKey(category))
        {
            SelectedProps[category] = index;
        }
        else
        {
            SelectedProps.Add(category, index);
        }
    }

    public bool TryGetRecord(string category, out int index)
    {
        if (SelectedProps.ContainsKey(category))
        {
            index = SelectedProps[category];
            return true;
        }
        // Returns -1 on a miss, so callers must check the bool before using it as an index.
        index = -1;
        return false;
    }

    public void DeleteSelected(string category, int index)
    {
        // 取消记录
        if (SelectedProps.ContainsKey(category))
        {
            SelectedProps.Remove(category);
        }
    }
}
