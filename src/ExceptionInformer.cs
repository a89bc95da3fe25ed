/*
 * Hooks Unity's log and shows each error or exception in a GenericDialogManager dialog. Each
 * distinct pair of message and stack trace is shown only once for the component's lifetime.
 */
using Promises;
using System.Collections.Generic;
using UnityEngine;

public class ExceptionInformer : MonoBehaviour {
    int queued = 0;
    private List<string> history = new List<string>();

    private void Awake() {
        Application.logMessageReceived += onLog;
    }

    void onLog(string condition, string stackTrace, LogType type) {
        if (type == LogType.Exception || type == LogType.Error) {
            // Repeats are detected by the exact condition plus stack trace text, and the history
            // list grows by one string for every distinct error.
            if (history.Contains(condition + stackTrace)) {
                return;
            } else {
                history.Add(condition + stackTrace);
            }

            string message = condition + "\n" + stackTrace;
            if (message.Length > 300) {
                message = message.Substring(0, 300) + "...";
            }
            int step = 60;
            
            for (int i = 0; i < 300; i += step) {
                if (i >= message.Length) {
                    break;
                }
                message = message.Insert(i, "\n");
            }
            
            // The dialog text is the condition and the stack trace, each cut to 100 characters
            // plus an ellipsis; the dialog's response is ignored.
            if (condition.Length > 100) {
                condition = condition.Substring(0, 100) + "...";
            }
            if (stackTrace.Length > 100) {
                stackTrace = stackTrace.Substring(0, 100) + "...";
            }
            Promise<string> msg = Dependencies.Get<GenericDialogManager>().AddMessage(condition + "\n" + stackTrace);
            msg.Done(delegate(string response) {
            });
        }
    }
}
