/*
 * Gives a GameObject a single public integer, Index, for other scripts to read.
 */
using UnityEngine;

public class Identify : MonoBehaviour
{
    public int Index;
}
