using System.Collections.Generic;
using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows queued messages one at a time; the button closes the shown one and shows the next.
/// </summary>
public class GenericDialogManager : MonoBehaviour {
    public Text MessageText;
    public Button OkButton;

    private readonly Queue<KeyValuePair<string, Deferred<string>>> messages = new Queue<KeyValuePair<string, Deferred<string>>>();

    private void Awake() {
        Dependencies.Set<GenericDialogManager>(this);
        OkButton.onClick.AddListener(Close);
    }

    public Promise<string> AddMessage(string text) {
        var deferred = new Deferred<string>();
        messages.Enqueue(new KeyValuePair<string, Deferred<string>>(text, deferred));
        if (messages.Count == 1) {
            MessageText.text = text;
        }
        return deferred.Promise();
    }

    private void Close() {
        if (messages.Count == 0) {
            return;
        }
        messages.Dequeue().Value.Resolve(OkButton.name);
        if (messages.Count > 0) {
            MessageText.text = messages.Peek().Key;
        }
    }
}
