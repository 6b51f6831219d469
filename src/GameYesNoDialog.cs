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
        public Result result = Result.WAIT;
    }

    public static GameYesNoDialog Instance;

    public GameObject panel;
    public TextMesh text;
    public GameObject noButton;

    Queue<Dialog> dialogs = new Queue<Dialog>();
    Dialog current;
    Result lastResult = Result.WAIT;
    // Dialogs whose caller polls GetYesNoRet, oldest first; the one added last and the frame it came in.
    Queue<Dialog> waited = new Queue<Dialog>();
    Dialog added;
    int addedFrame = -1;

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
        added = dialog;
        addedFrame = Time.frameCount;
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
        dialog.result = result;
        if (dialog.callback != null)
            dialog.callback(result);
        ShowNext();
    }

    /// <summary>
    /// For a caller that shows a dialog and then polls this every frame: a call in the frame a dialog was added
    /// makes that dialog a waited one. Each later call answers for the oldest waited dialog: WAIT until it is
    /// answered, then its answer, once. With none waited: the last answer, WAIT while a dialog is open.
    /// </summary>
    public Result GetYesNoRet()
    {
        if (added != null && addedFrame == Time.frameCount)
        {
            waited.Enqueue(added);
            added = null;
            return Result.WAIT;
        }
        if (waited.Count == 0)
            return current != null ? Result.WAIT : lastResult;
        Result result = waited.Peek().result;
        if (result != Result.WAIT)
            waited.Dequeue();
        return result;
    }
}
