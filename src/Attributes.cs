using UnityEngine;

/// <summary>
/// Shows a flags enum as a multiple choice in the inspector.
/// </summary>
public class EnumFlagsAttribute : PropertyAttribute
{
}

/// <summary>
/// Limits a number to a range in the inspector.
/// </summary>
public class MyRangeAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;

    public MyRangeAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}

/// <summary>
/// Draws a button in the inspector that calls the named method of the component.
/// </summary>
public class ButtonAttribute : PropertyAttribute
{
    public readonly string method;
    public readonly string label;

    public ButtonAttribute(string method, string label)
    {
        this.method = method;
        this.label = label;
    }
}
