using System.Collections.Generic;

public class MeventDispatcher<T> {
    public static readonly MeventDispatcher<T> Instance = new MeventDispatcher<T>();

    private readonly List<IMeventListener<T>> listeners = new List<IMeventListener<T>>();

    public void AddListener(IMeventListener<T> listener) {
        if (!listeners.Contains(listener)) {
            listeners.Add(listener);
        }
    }

    public void RemoveListener(IMeventListener<T> listener) {
        listeners.Remove(listener);
    }

    public void DispatchMevent(T mevent) {
        // a copy, as listeners may add or remove themselves while they handle it
        foreach (IMeventListener<T> listener in listeners.ToArray()) {
            listener.OnMevent(mevent);
        }
    }
}
