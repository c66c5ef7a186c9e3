/*
 * Waits for the network-check callback, then five seconds later flags the home module for entry
 * and loads the Home scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class LauncherPage : MonoBehaviour
{
    public GameObject blaskMask;
    void Start()
    {
        PluginManager.Instance.AddNetworkCheckCallBack((string obj) =>
        {
            StartCoroutine(CheckNet());
        });
    }

    void Update()
    {

    }
    IEnumerator CheckNet()
    {
        yield return new WaitForSeconds(5);

        GameMgr._homePageMoudle = true;
        GameMgr.ChangeScene("Home");
    }


}
