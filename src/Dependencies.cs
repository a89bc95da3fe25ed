using System;
using System.Collections.Generic;

/// <summary>
/// One instance per type: managers set themselves in Awake, others get them from Start on.
/// </summary>
public static class Dependencies {
    private static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

    public static void Set<T>(T instance) {
        instances[typeof(T)] = instance;
    }

    public static T Get<T>() {
        object instance;
        instances.TryGetValue(typeof(T), out instance);
        return (T)instance;
    }
}
