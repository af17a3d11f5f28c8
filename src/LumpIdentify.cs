/*
 * Component holding an index, a lump type and two path strings.
 */
using UnityEngine;

public class LumpIdentify : MonoBehaviour
{
    public int Index;
    public string LumpType;
    public string ColorPath;
    public string LumpPath;
}
