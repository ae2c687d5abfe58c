using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message popup; action names what its button does.
/// </summary>
public class PopUp : MonoBehaviour
{
    public Text title, message, button;
    public string action;

    public void setPopUp(string title, string message, string button, string action)
    {
        this.title.text = title;
        this.message.text = message;
        this.button.text = button;
        this.action = action;
    }
}
