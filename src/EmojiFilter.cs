/*
 * When the input changes, copies the InputField's text into the Text component of its child named
 * "Text", if that child exists.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;

public class EmojiFilter : MonoBehaviour
{
    public InputField input;

    public void OnInputChange()
    {
        Transform inputText = input.transform.FindChild("Text");
        if (inputText != null)
        {
            Text text = inputText.GetComponent<Text>();
            text.text = input.text;
        }
    }
}
