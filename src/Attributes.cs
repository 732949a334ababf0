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
    public MyRangeAttribute(float min, float max)
    {
    }
}

/// <summary>
/// Draws a button in the inspector that calls the named method of the component.
/// </summary>
public class ButtonAttribute : PropertyAttribute
{
    public ButtonAttribute(string method, string label)
    {
    }
}
