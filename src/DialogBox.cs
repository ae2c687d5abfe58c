/*
 * Sets the dialog's object name and its four Text labels in one call; each Text field must already
 * be set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Yes/no dialog.
/// </summary>
public class DialogBox : MonoBehaviour
{
    public Text title, yes, no, message;

    public void SetPopUpDetails(string name, string title, string yes, string no, string message)
    {
        gameObject.name = name;
        this.title.text = title;
        this.yes.text = yes;
        this.no.text = no;
        this.message.text = message;
    }
}
