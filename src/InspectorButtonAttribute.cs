using UnityEngine;

/// <summary>
/// The editor draws a button for the field; pressing it calls the component's method of that name.
/// </summary>
public class InspectorButtonAttribute : PropertyAttribute {
    public readonly string MethodName;

    public InspectorButtonAttribute(string methodName) {
        MethodName = methodName;
    }
}
