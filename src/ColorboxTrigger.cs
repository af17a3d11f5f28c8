/*
 * While this object is active, it becomes CheckUIObject's target and the outside-click check runs;
 * disabling the object turns the check off. The Canvas object is found once, in Awake.
 */
using UnityEngine;

public class ColorboxTrigger : MonoBehaviour
{
    private CheckUIObject checkUIObject;
    private void Awake()
    {
        checkUIObject = GameObject.Find("Canvas").GetComponent<CheckUIObject>();
    }
    private void OnEnable()
    {
        checkUIObject.TargetObj = gameObject;
        checkUIObject.enabled = true;
    }
    private void OnDisable()
    {
        checkUIObject.enabled = false;
    }
}
