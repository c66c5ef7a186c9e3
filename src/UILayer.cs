/*
 * Hands this scene's UI camera, root, message box and canvas rect to Main.inst at Start, so
 * Main.inst must already exist by then.
 */
using UnityEngine;
using LuaFramework;

/// <summary>
/// 挂载到Main物体上，在Start中初始UI节点数据
/// </summary>
public class UILayer : MonoBehaviour
{
    public Camera UICamera;
    public Transform UIRoot;
    public Transform msgBox;
    public RectTransform canvasRect;

    void Start()
    {
        Main.inst.UIRoot = UIRoot;
        Main.inst.UICamera = UICamera;
        Main.inst.InitMsgBox(msgBox);
        Main.inst.rootCanvasRect = canvasRect;
    }
}
