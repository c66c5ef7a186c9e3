using System;
using UnityEngine;

/// <summary>
/// Hands the 2D trigger messages of its object to the steps. IsOnTriggerEnter is the callers' own flag.
/// </summary>
public class CheckTrigger : MonoBehaviour
{
    public bool IsOnTriggerEnter;

    public event Action<Collider2D> OnTriggerEnterAction;
    public event Action<Collider2D> OnTriggerStayAction;
    public event Action<Collider2D> OnTriggerExitAction;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (OnTriggerEnterAction != null)
            OnTriggerEnterAction(other);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (OnTriggerStayAction != null)
            OnTriggerStayAction(other);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (OnTriggerExitAction != null)
            OnTriggerExitAction(other);
    }
}
