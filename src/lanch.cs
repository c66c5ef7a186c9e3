/*
 * Splash-screen behaviour. Awake turns off multi-touch. Start runs PlaySplash, which shows both
 * objects, sets every Graphic under LoadingView to alpha 0 at once and hides Animator objects.
 * After the end of the frame, LoadMainScene hides the splash picture and fades those graphics in
 * over 1.5 seconds. PlayLogoVedio plays a full-screen movie and calls its callback two frames
 * later.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class lanch : MonoBehaviour {

    public GameObject _main;
	public GameObject _mainPic;

	void Awake()
	{
		Input.multiTouchEnabled = false;
	}

	void Start () {

		 StartCoroutine (PlaySplash(LoadMainScene));
	}


	private IEnumerator PlaySplash(Action callback)
	{
		
		_mainPic.SetActive (true);
		_main.SetActive (true);

		Component[] listcp =  _main.transform.FindChild("Canvas/UICamera/LoadingView").GetComponentsInChildren<Component>();

		foreach(Component tc in listcp)
		{
			// The near-zero duration makes the fade to alpha 0 take effect almost at once, before
			// the first rendered frame.
			if(tc is Graphic)
			{
				(tc as Graphic).CrossFadeAlpha(0,0.00000001f,true);

			}else if(tc is Animator)
			{	
				(tc as Animator).transform.gameObject.SetActive(false);
			}
		}


	    // Waiting one frame lets the hidden state apply before the callback starts the fade-in.
	    yield return new WaitForEndOfFrame();
	 
	    if (callback != null) {
	      callback();
	    }
  }



	private void LoadMainScene()
	{
		
		_mainPic.SetActive (false);
		_main.SetActive (true);

		Component[] listcp =  _main.transform.FindChild("Canvas/UICamera/LoadingView").GetComponentsInChildren<Component>();

		foreach(Component tc in listcp)
		{
			if(tc is Graphic)
			{
				(tc as Graphic).CrossFadeAlpha(1.5f,1.5f,true);
				 
			}else if(tc is Animator)
			{
				(tc as Animator).transform.gameObject.SetActive(false);
			}
		}

	}


	private IEnumerator PlayLogoVedio(Action callback)
	{

		// The movie runs with hidden controls; the two null yields wait two frames before the
		// callback.
		Handheld.PlayFullScreenMovie("Logo.mp4", Color.black, FullScreenMovieControlMode.Hidden);
		
		yield return null;
		yield return null;
		if (callback != null) {
			callback();
		}
	}

}
