/*
 * Forwards a Toggle's value changes to a Lua function, passing this GameObject and the new value.
 */
using LuaInterface;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Toggle EventListener
/// </summary> 

[RequireComponent(typeof(Toggle))]
public class ToggleEventListener : MonoBehaviour
{
	private Toggle _toggle;
    public LuaFunction OnValueChange;
    
    void Awake() {
        _toggle = GetComponent<Toggle>();
    }


    /// <summary>
    /// Subscribing on enable and unsubscribing on disable keeps a single listener while active;
    /// Awake has already fetched the Toggle.
    /// </summary>
    void OnEnable() {
        if (_toggle != null) {
            _toggle.onValueChanged.AddListener(ToggleValueChanged);
        }

    }

    void OnDisable() {
        if (_toggle != null) {
            _toggle.onValueChanged.RemoveListener(ToggleValueChanged);
        }
    }

    private void ToggleValueChanged(bool value)
    {
        if(OnValueChange!=null)
            OnValueChange.Call(gameObject, value);
    }

}
