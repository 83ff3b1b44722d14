using System;
using UnityEngine;

/// <summary>
/// A small question box inside a menu: a message with one button (a notice) or two (yes and no).
/// The answer's action runs when its button is clicked and the box closes; the menus that own it
/// wait while isPlaying is true.
/// </summary>
public class RequestMenuHelper : MonoBehaviour
{
    public UILabel TL_Content;
    public UILabel TL_Yes;
    public UILabel TL_No;
    public GameObject BTN_No;

    private Action mOnYes;
    private Action mOnNo;

    /// <summary>
    /// True while the box is shown and waits for an answer.
    /// </summary>
    public bool isPlaying
    {
        get;
        private set;
    }

    /// <summary>
    /// Shows a notice with a single button; onOk runs when it is clicked.
    /// </summary>
    public void Play(string content, string ok, Action onOk)
    {
        Show(content, ok, null, onOk, null);
    }

    /// <summary>
    /// Asks a question with a yes and a no button; onYes or onNo runs with the answer.
    /// </summary>
    public void Play(string content, string yes, string no, Action onYes, Action onNo = null)
    {
        Show(content, yes, no, onYes, onNo);
    }

    private void Show(string content, string yes, string no, Action onYes, Action onNo)
    {
        mOnYes = onYes;
        mOnNo = onNo;
        TL_Content.text = content;
        TL_Yes.text = yes;
        bool hasNo = no != null;
        if (TL_No != null)
        {
            TL_No.text = hasNo ? no : string.Empty;
            TL_No.gameObject.SetActive(hasNo);
        }
        if (BTN_No != null)
        {
            BTN_No.SetActive(hasNo);
        }
        isPlaying = true;
        gameObject.SetActive(true);
    }

    private void Close(Action answer)
    {
        if (!isPlaying)
        {
            return;
        }
        isPlaying = false;
        mOnYes = null;
        mOnNo = null;
        gameObject.SetActive(false);
        if (answer != null)
        {
            answer();
        }
    }

    private void OnYesClick(GameObject go)
    {
        Close(mOnYes);
    }

    private void OnNoClick(GameObject go)
    {
        Close(mOnNo);
    }
}
