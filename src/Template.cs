/*
 * A Template is an ordered list of Units. Decorator applies them in list order, reading each
 * unit's Position as a child path and its ValueType as the kind of asset that Value names.
 */
using System.Collections.Generic;
using CartoonHead;
using UnityEngine;

//For make modle by loadig asset
public class Template
{
    public List<Unit> UnitList = new List<Unit>();
}

public class Unit
{
    public string Name;
    public string Position;
    public string Value;
    public string ValueType;

    public Unit()
    {

    }

    public Unit(string name, string position, string value, string type)
    {
        this.Name = name;
        this.Position = position;
        this.Value = value;
        this.ValueType = type;
    }


}
