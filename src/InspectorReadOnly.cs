using UnityEngine;

/// <summary>
/// Marks a field that the inspector shows but does not let one edit.
/// </summary>
public class InspectorReadOnly : PropertyAttribute
{
}
