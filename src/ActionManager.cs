/*
 * Exposes a shared set of UI helpers to Lua. They cover DOTween moves, scales, fades and rotations
 * that call an optional Lua function when done, a cross-fade of a named child of Main, button
 * toggles, battery level and vibration. Each tween helper returns at once without starting
 * anything when given a null transform.
 */
using LuaInterface;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LuaFramework;

public class ActionManager
{
    public static ActionManager inst = new ActionManager();

    /// <summary>
    /// rpCallback runs at once, before any fade starts.
    /// </summary>
    public void UIFadeOut(string outUiName, float dTime, LuaFunction rpCallback = null)
    {
        if (rpCallback != null)
        {
            rpCallback.Call();
        }

        //动画处理
        GameObject outUi = Main.inst.transform.FindChild(outUiName).gameObject;
        // Collects components on outUi and its active children. Graphics snap to alpha 0 with a
        // near-zero duration, so the second pass starts from transparent, and objects holding an
        // Animator are deactivated.
        Component[] childs = outUi.GetComponentsInChildren<Component>();
        foreach (Component c in childs)
        {
            if (c is Graphic)
            {
                (c as Graphic).CrossFadeAlpha(0f, 0.00001f, true);
            }
            else if (c is Animator)
            {
                (c as Animator).gameObject.SetActive(false);
            }
        }

        // Fades each Graphic from 0 toward alpha 1.5 over dTime, ignoring Time.timeScale.
        foreach (Component c in childs)
        {
            if (c is Graphic)
            {
                (c as Graphic).CrossFadeAlpha(1.5f, dTime, true);
            }
            else if (c is Animator)
            {
                (c as Animator).gameObject.SetActive(false);
            }
        }
    }

    public void Pause(Transform obj)
    {
        if (obj == null)
            return;
        obj.DOPause();
    }

    public void MoveTo(Transform obj, Vector3 dstPos, float dTime, LuaFunction callback)
    {
        if (obj == null)
            return;

        obj.DOLocalMove(dstPos, dTime).OnComplete(() =>
        {
            if (callback != null)
            {
                callback.Call();
            }
        });
    }

    public void ScaleTo(Transform obj, Vector3 scale, float dTime, LuaFunction callback)
    {
        if (obj == null)
            return;

        obj.DOScale(scale, dTime).OnComplete(() =>
        {
            if (callback != null)
            {
                callback.Call();
            }
        });
    }

    public void FadeTo(Transform obj, int opacity, float dTime, LuaFunction callback)
    {
        if (obj == null)
            return;

        Graphic gra = obj.GetComponent<Graphic>();
        // opacity is an int, so DOFade only receives whole alpha values: 0 fades out fully and 1
        // fades in fully.
        gra.DOFade(opacity, dTime).OnComplete(() =>
        {
            if (callback != null)
            {
                callback.Call();
            }
        });
    }

    public void RotateTo(Transform obj, Vector3 angle, float dTime, LuaFunction callback)
    {
        if (obj == null)
            return;

        // LocalAxisAdd adds angle to the current local rotation, so z at 90 with angle (0,0,90)
        // ends at 180.
        obj.DOLocalRotate(angle, dTime, RotateMode.LocalAxisAdd).OnComplete(() =>
        {
            if (callback != null)
            {
                callback.Call();
            }
        });
    }

    public void SetAlpha(Image img, float r, float g, float b, float a)
    {
        img.color = new Color(r, g, b, a);
    }

    public void SetBtnEnable(Transform tf, bool b = true)
    {
        Button btn = tf.GetComponent<Button>();
        if (btn == null) return;

        // interactable false blocks clicks and shows the Button's disabled state, while
        // SetBtnCompEnable switches the whole component off.
        btn.interactable = b;
    }

    public float GetBattery()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return XcodeSDKManager.Instance.GetMoblieBattery();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // The plugin reports percent, so 75 becomes 0.75, and a failed call's -1 becomes
            // -0.01. Other platforms report a full 1.
            return AndroidNative.BatteryLevel() * 0.01f;
        }
        return 1f;
    }

    public void SetBtnCompEnable(Transform tf, bool b = true)
    {
        Button btn = tf.GetComponent<Button>();
        if (btn == null) return;

        btn.enabled = b;
    }

    public void PlayShakeEff()
    {
        Handheld.Vibrate();
    }

}
