/*
 * Colours a Toggle's child text by its state. Off uses changeColor, on restores the colour read in
 * Awake, and a mesh effect on the text is enabled only while on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleTextColor : MonoBehaviour
{
    private Toggle _toggle;
    private Text _text;
    private BaseMeshEffect _textShadow;

    public Color changeColor;
    private Color textDefaultColor;

    void Awake()
    {
        try
        {
            _toggle = GetComponent<Toggle>();
            _text = GetComponentInChildren<Text>();
            // Read before any change so that the on state can restore it.
            textDefaultColor = _text.color;
            _textShadow = _text.gameObject.GetComponent<BaseMeshEffect>();
            _toggle.onValueChanged.AddListener(Change);
            // Applies the initial state; a text without a BaseMeshEffect changes colour only.
            Change(_toggle.isOn);
        }
        catch (System.Exception)
        {
            // Any failure happens before AddListener, so the text is left unchanged and
            // unsubscribed.
            Debug.LogError("ToggleTextColor Error No GetComponent ");
        }
    }

    private void Change(bool isOn)
    {
        if (_textShadow != null)
            _textShadow.enabled = isOn;
        if (!isOn)
        {
            _text.color = changeColor;
        }
        else
        {
            _text.color = textDefaultColor;
        }
    }
}
