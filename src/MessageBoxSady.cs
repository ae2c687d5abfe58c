/*
 * Sets the text of its message label, which must already be set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxSady : MonoBehaviour
{
    public Text message;

    public void UpdateMessage(string text)
    {
        message.text = text;
    }
}
