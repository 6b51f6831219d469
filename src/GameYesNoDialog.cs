using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Kept across scenes. Dialogs are queued and shown one at a time; OnYes/OnNo are the buttons.
/// </summary>
public class GameYesNoDialog : MonoBehaviour
{
    public enum Result
    {
        YES,
        NO,
        WAIT,
    }

    class Dialog
    {
        public string msg;
        public bool onlyYes;
        public Action<Result> callback;
    }

    public static GameYesNoDialog Instance;

    public GameObject panel;
    public TextMesh text;
    public GameObject noButton;

    Queue<Dialog> dialogs = new Queue<Dialog>();
    Dialog current;
    Result lastResult = Result.WAIT;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            panel.SetActive(false);
        }
    }

    public void ShowDialog(string msg, Action<Result> callback)
    {
        AddDialog(msg, false, callback);
    }

    public void ShowOnlyYesDialog(string msg, Action<Result> callback)
    {
        AddDialog(msg, true, callback);
    }

    void AddDialog(string msg, bool onlyYes, Action<Result> callback)
    {
        Dialog dialog = new Dialog();
        dialog.msg = msg;
        dialog.onlyYes = onlyYes;
        dialog.callback = callback;
        dialogs.Enqueue(dialog);
        ShowNext();
    }

    void ShowNext()
    {
        if (current != null || dialogs.Count == 0)
            return;
        current = dialogs.Dequeue();
        text.text = current.msg;
        noButton.SetActive(!current.onlyYes);
        panel.SetActive(true);
    }

    public void OnYes()
    {
        Close(Result.YES);
    }

    public void OnNo()
    {
        Close(Result.NO);
    }

    void Close(Result result)
    {
        if (current == null)
            return;
        Dialog dialog = current;
        current = null;
        panel.SetActive(false);
        lastResult = result;
        if (dialog.callback != null)
            dialog.callback(result);
        ShowNext();
    }

    /// <summary>
    /// The last answer; WAIT while a dialog is open (queued ones open as soon as one closes).
    /// </summary>
    public Result GetYesNoRet()
    {
        return current != null ? Result.WAIT : lastResult;
    }
}
