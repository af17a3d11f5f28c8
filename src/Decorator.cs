/*
 * Applies a Template to a body hierarchy. Each Unit names a child path under Body, and its
 * ValueType decides which kind of Resources asset is loaded from Value and which BodyController
 * call receives it.
 */
using CartoonHead;
using UnityEngine;

public class Decorator
{
    public Transform Body;

    public Decorator(Transform body)
    {
        Body = body;
    }

    public void LoadTemplate(Template template)
    {
        foreach (var unit in template.UnitList)
        {
            Debug.Log(unit.Name);
            LoadUnit(unit);
        }
    }

    public void LoadUnit(Unit unit)
    {
        // Position is a path that Transform.Find resolves relative to Body. A ValueType other than
        // the three cases below leaves the unit unapplied.
        Transform target = Body.Find(unit.Position);
        switch (unit.ValueType)
        {
            case "Sprite":
                Sprite sprite = Resources.Load<Sprite>(unit.Value);
                BodyController.Instance.ChangeSprite(sprite, target);
                break;
            case "Color":
                ColorLump colorLump = Resources.Load<ColorLump>(unit.Value);
                BodyController.Instance.Dye(colorLump, target);
                break;
            case "Pose":
                Pose pose = Resources.Load<Pose>(unit.Value);
                BodyController.Instance.ChangePose(pose.Base, pose.Line, pose.Subline, target);
                break;
        }
    }
}
