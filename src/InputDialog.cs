/*
 * Shows a titled text prompt with an initial value. On OK it passes the entered text to the
 * callback given to Show and then closes. It toggles dialogObject when one is set, and otherwise
 * its own GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;



public class InputDialog : MonoBehaviour
{
    public Text titleText;

    public InputField input;

    Action<string> dialogOKCallback;

    public GameObject dialogObject;


    public void Show(string title, string initialText, Action<string> okCallBack = null)
    {
        titleText.text = title;

        input.text = initialText;

        this.dialogOKCallback = okCallBack;

        if (dialogObject == null)
        {
            gameObject.SetActive(true);
        }
        else
        {
            dialogObject.SetActive(true);
        }   
    }

    public void OnOKButton()
    {
        if (dialogOKCallback != null)
        {
            dialogOKCallback(input.text);
        }

        Close();
    }

    public void Close()
    {
        // Cleared on every close, so a later OK never calls a callback left over from an earlier
        // Show.
        dialogOKCallback = null;

        if (dialogObject == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            dialogObject.SetActive(false);
        }
  
    }
}
