/*
 * Every frame, content taller than its parent gets a top-centre pivot so that it grows down from
 * the top; otherwise it is centred. For example, 800 high inside 600 pivots at y 1.
 */
using UnityEngine;

public class UpdateContentPositionReset : MonoBehaviour {
    void Update() {
        RectTransform rect = GetComponent<RectTransform>();
        RectTransform parent = rect.parent.GetComponent<RectTransform>();
        if (rect.rect.height > parent.rect.height) {
            rect.pivot = new Vector2(0.5f, 1);
        }
        else {
            rect.pivot = new Vector3(0.5f, 0.5f);
        }
    }
}
