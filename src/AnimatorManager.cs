/*
 * Plays effect prefabs and Animator clips loaded from asset bundles through ResourceManager, for
 * Lua callers via the shared instance. Effects are tracked in playingEffects under abName plus
 * effectName and usually held inactive. A coroutine on Main.inst then activates them a frame
 * later, waits for their particles to stop or for a fixed delay, calls the Lua completion
 * function, drops the entry and destroys the object. Animators are cached under the same kind of
 * key and reused. They play from the start of a state named after animatorName, with completion
 * signalled through AnimatorComplete or by polling the state's normalized time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using LuaFramework;
using System.Collections;

public class AnimatorManager {

    public static AnimatorManager inst = new AnimatorManager();

    /// <summary>
    /// Cached Animators keyed by abName + animatorName. Entries whose object was destroyed are
    /// pruned in LoadAnimator.
    /// </summary>
    private Dictionary<string, Animator> animators = new Dictionary<string, Animator>();

    /// <summary>
    /// Effects started and not yet finished, keyed by abName + effectName. IsEffectActive reads
    /// this map.
    /// </summary>
    private Dictionary<string, GameObject> playingEffects = new Dictionary<string, GameObject>();

    private void AddAnimator(string key, Animator ani)
    {
        if (!animators.ContainsKey(key))
        {
            animators.Add(key, ani);
        }
    }

    private Animator GetAnimator(string key)
    {
        Animator ret;
        animators.TryGetValue(key, out ret);
        return ret;
    }

    private void AddEffect(string key, GameObject root)
    {
        // An existing key is kept, so a second play of the same effect is not recorded while the
        // first is still registered.
        if (!playingEffects.ContainsKey(key))
        {
            playingEffects.Add(key, root);
        }
    }

    private GameObject GetEffect(string key)
    {
        GameObject ret;
        playingEffects.TryGetValue(key, out ret);
        return ret;
    }

    public GameObject LoadEffect(string abName, string effectName)
    {
        Transform ts = ResourceManager.LoadPrefab(abName, effectName);
        return ts.gameObject;
    }
    
    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="abName"></param>
    /// <param name="effectName"></param>
    /// <param name="startCallback"></param>
    /// <param name="completeCallback"></param>
    /// <returns></returns>
    public Transform PlayEffect(string abName, string effectName, LuaFunction startCallback, LuaFunction completeCallback)
    {
        GameObject effect = LoadEffect(abName, effectName);
        string key = abName + effectName;
        AddEffect(key, effect);
        // A CanvasGroup with blocksRaycasts off lets clicks pass through the effect to the UI
        // beneath it.
        CanvasGroup group = effect.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = effect.AddComponent<CanvasGroup>();
            group.blocksRaycasts = false;
        }
        // The effect stays hidden until the check coroutine activates it a frame later, so
        // startCallback below receives it inactive.
        if (effect.activeSelf)
        {
            effect.SetActive(false);
        }
        // Moving it last among its parent's children draws it above its siblings.
        effect.transform.SetAsLastSibling();
        List<ParticleSystem> ps = new List<ParticleSystem>();

        // true includes inactive children, which matters because the root was just deactivated.
        effect.GetComponentsInChildren<ParticleSystem>(true, ps);
        // An empty list also passes, so an effect with no particle systems finishes on the
        // coroutine's first check.
        if (ps.TrueForAll(e => e != null && !e.loop))
        {
            Main.inst.StartCoroutine(AllEffectCompleteCheck(key, ps, effect, completeCallback));
        }
        else
        {//要延时
            // Looping systems never stop by themselves, so the effect is removed after a fixed 3
            // seconds instead.
            Main.inst.StartCoroutine(EffectCompleteCheck(key, effect, 3f, completeCallback));
        }

        if (startCallback != null)
        {
            startCallback.Call(effect);
        }
        return effect.transform;
    }


    /// <summary>
    /// 专供斗地主出动画用，1出1个动画（总是在出牌区底部绑定飞机动画）
    /// </summary>
    /// <param name="abName"></param>
    /// <param name="effectName"></param>
    /// <param name="startCallback"></param>
    /// <param name="completeCallback"></param>
    /// <returns></returns>
    public Transform DDZPlayEffect(string abName, string effectName, float waitSeconds, LuaFunction startCallback, LuaFunction completeCallback)
    {
        GameObject effect = LoadEffect(abName, effectName);
        string key = abName + effectName;
        AddEffect(key, effect);
        CanvasGroup group = effect.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = effect.AddComponent<CanvasGroup>();
            group.blocksRaycasts = false;
        }
        if (effect.activeSelf)
        {
            effect.SetActive(false);
        }
        effect.transform.SetAsLastSibling();
        //飞机设置 order强制
        UIDepth depTh = effect.AddComponent<UIDepth>();
        depTh.isUI = false;
        depTh.order = 3;
        
        List<ParticleSystem> ps = new List<ParticleSystem>();

        effect.GetComponentsInChildren<ParticleSystem>(true, ps);
        // Only the waitSeconds delay ends this effect. With 0 or less it is activated but never
        // reported complete or destroyed.
        Main.inst.StartCoroutine(DDZAllEffectCompleteCheck(key, effect, waitSeconds, completeCallback));

        if (startCallback != null)
        {
            startCallback.Call(effect);
        }
        return effect.transform;
    }
    public Transform PlayEffectKeepAlive(string abName, string effectName, LuaFunction startCallback, LuaFunction completeCallback, bool keepAlive)
    {
        GameObject effect = LoadEffect(abName, effectName);
        string key = abName + effectName;
        AddEffect(key, effect);
        CanvasGroup group = effect.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = effect.AddComponent<CanvasGroup>();
            group.blocksRaycasts = false;
        }
        // Unlike PlayEffect, the prefab's own active state is left as it is.
        effect.transform.SetAsLastSibling();
        List<ParticleSystem> ps = new List<ParticleSystem>();

        effect.GetComponentsInChildren<ParticleSystem>(true, ps);

        // With keepAlive true no coroutine starts: the effect is not activated, completed or
        // destroyed here, and its entry stays in playingEffects.
        if (!keepAlive)
        {
            if (ps.TrueForAll(e => e != null && !e.loop))
            {
                Main.inst.StartCoroutine(AllEffectCompleteCheck(key, ps, effect, completeCallback));
            }
            else
            {//要延时
                Main.inst.StartCoroutine(EffectCompleteCheck(key, effect, 3f, completeCallback));
            }
        }

        if (startCallback != null)
        {
            startCallback.Call(effect);
        }
        return effect.transform;
    }

    private void DoActive(GameObject effect)
    {
    }

    /// <summary>
    /// 查询是否有特效正在播放
    /// </summary>
    /// <param name="path">传入null或空字符串查询是否有任意特效正在播放</param>
    /// <returns></returns>
    public bool IsEffectActive(string path)
    {
        // path is the abName + effectName key built by the play methods.
        if (!String.IsNullOrEmpty(path))
        {
            GameObject root = GetEffect(path);
            if (root != null && root.activeSelf)
            {
                return true;
            }
            return false;
        }
        else
        {
            foreach (KeyValuePair<string, GameObject> kvp in playingEffects)
            {
                GameObject root = kvp.Value;
                if (root != null && root.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }
    }

    private IEnumerator AllEffectCompleteCheck(string key, List<ParticleSystem> particels, GameObject root, LuaFunction callback)
    {
        // Waits a frame before activating, so the caller's startCallback sees the effect still
        // inactive.
        yield return null;
        root.SetActive(true);
        while (true)
        {
            yield return null;
            yield return null;
            // If the root or any particle system was destroyed elsewhere, the coroutine stops
            // without calling back and leaves the key in playingEffects.
            if (root == null || particels.Exists(e => e == null))
            {
                yield break;
            }
            if (particels.TrueForAll(e => e.isStopped))
            {
                if (callback != null)
                {
                    callback.Call(root);
                }
                if (playingEffects.ContainsKey(key))
                {
                    playingEffects.Remove(key);
                }
                GameObject.Destroy(root);
                yield break;
            }
        }
    }

    private IEnumerator DDZAllEffectCompleteCheck(string key, GameObject root, float waitSecond,  LuaFunction callback)
    {
        yield return null;
        root.SetActive(true);
    
        if (waitSecond > 0f)
        {
            yield return new WaitForSeconds(waitSecond);
            // The callback runs before Destroy, so Lua can still read the effect object.
            if (callback != null)
            {
                callback.Call(root);
            }
            if (playingEffects.ContainsKey(key))
            {
                playingEffects.Remove(key);
            }

            GameObject.Destroy(root);
        }
    }

    /// <summary>
    /// The fixed-delay path for effects with looping particles, following the same steps as
    /// DDZAllEffectCompleteCheck.
    /// </summary>
    private IEnumerator EffectCompleteCheck(string key, GameObject root, float waitSecond, LuaFunction callback)
    {
        yield return null;
        root.SetActive(true);

        if (waitSecond > 0f)
        {
            yield return new WaitForSeconds(waitSecond);
            if (callback != null)
            {
                callback.Call(root);
            }
            if (playingEffects.ContainsKey(key))
            {
                playingEffects.Remove(key);
            }

            GameObject.Destroy(root);
        }
    }

    public Animator LoadAnimator(string abName, string animatorName)
    {
        // Destroyed Animators compare equal to null in Unity. Their keys are collected first
        // because a Dictionary cannot be changed while it is enumerated.
        List<string> deads = new List<string>();
        foreach (KeyValuePair<string, Animator> kvp in animators)
        {
            if (kvp.Value == null)
                deads.Add(kvp.Key);
        }
        for (int i = 0; i < deads.Count; i++)
        {
            animators.Remove(deads[i]);
        }
        string key = abName + animatorName;
        Animator animator = GetAnimator(key);
        // A cache hit reuses the same instance. If the prefab has no Animator, null is returned
        // and nothing is cached.
        if (animator == null)
        {
            Transform ts = ResourceManager.LoadPrefab(abName, animatorName);
            animator = ts.GetComponent<Animator>();
            if (animator != null)
            {
                AddAnimator(key, animator);
            }
        }
        return animator;
    }
    /// <summary>
    /// 动画播放
    /// </summary>
    /// <param name="abName"></param>
    /// <param name="animatorName"></param>
    /// <param name="startCallback"></param>
    /// <param name="completeCallback"></param>
    /// <returns></returns>
    public Transform PlayAnimator(string abName, string animatorName, LuaFunction startCallback, LuaFunction completeCallback)
    {
        Animator animator = LoadAnimator(abName, animatorName);
        // The state played is named exactly like the prefab, not like the cache key.
        string key = animatorName;
        CanvasGroup group = animator.GetComponent<CanvasGroup>();
        if (group != null)
        {
            // Hidden for the frame before the Animator applies its first pose; RestoreAlpha sets
            // alpha back to 1 a frame later.
            group.alpha = 0f;
        }
        animator.gameObject.SetActive(true);
        animator.transform.SetAsLastSibling();
        AnimatorComplete aniComplete = animator.GetComponent<AnimatorComplete>();
        if (aniComplete != null)
        {
            // This replaces any earlier handler, so only the latest call's completeCallback fires.
            // Without an AnimatorComplete on the object, completeCallback is never called.
            aniComplete.onComplete = () =>
            {
                if (completeCallback != null)
                {
                    completeCallback.Call(animator != null ? animator.gameObject : null);
                }
            };
        }
        // Layer -1 plays the first state with this name in any layer, and normalized time 0
        // restarts it from the beginning.
        animator.Play(key, -1, 0f);
        Main.inst.StartCoroutine(RestoreAlpha(group));

        if (startCallback != null)
        {
            startCallback.Call(animator.gameObject);
        }
        return animator.transform;
    }
    /// <summary>
    /// 动画播放（判断播放结束）
    /// </summary>
    /// <param name="abName"></param>
    /// <param name="animatorName"></param>
    /// <param name="startCallback"></param>
    /// <param name="completeCallback"></param>
    /// <returns></returns>
    public Transform PlayAnimator_Complete(string abName, string animatorName, LuaFunction startCallback, LuaFunction completeCallback)
    {
        Animator animator = LoadAnimator(abName, animatorName);
        string key = animatorName;
        CanvasGroup group = animator.GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.alpha = 0f;
        }
        animator.gameObject.SetActive(true);
        animator.transform.SetAsLastSibling();

        // Polling is started before Play, so the callback is wired up before the state begins.
        Main.inst.StartCoroutine(AnimatorIsComplete(animator, completeCallback));

        animator.Play(key, -1, 0f);
        Main.inst.StartCoroutine(RestoreAlpha(group));

        if (startCallback != null)
        {
            startCallback.Call(animator.gameObject);
        }
        return animator.transform;
    }
    /// <summary>
    /// 动画播放完毕回调
    /// </summary>
    /// <param name="ani"></param>
    /// <param name="completeCallback"></param>
    /// <returns></returns>
    public IEnumerator AnimatorIsComplete(Animator ani, LuaFunction completeCallback)
    {
        // Without an Animator or a callback there is nothing to watch.
        if(ani == null || completeCallback == null)
        {
            yield break;
        }

        // The state set by Play is current only from the next frame on.
        yield return null;
        while (true)
        {
            //判断动画是否播放完毕
            AnimatorStateInfo info = ani.GetCurrentAnimatorStateInfo(0);
            // normalizedTime reaches 1 at the end of the first pass, and for a looping state it
            // keeps rising, so this fires after one cycle.
            if (info.normalizedTime >= 1.0f && completeCallback != null)
            {
                completeCallback.Call(ani != null ? ani.gameObject : null);
                yield break;
            }
            yield return null;
        }
    }

    private IEnumerator RestoreAlpha(CanvasGroup group)
    {
        yield return null;
        if (group != null)
        {
            group.alpha = 1f;
        }
    }

    public void StopAnimator(string path)
    {
        // path must be the abName + animatorName cache key. The Animator is only deactivated and
        // stays cached for reuse.
        Animator ani = GetAnimator(path);
        if (ani != null && ani.gameObject != null)
        {
            ani.gameObject.SetActive(false);
        }
    }
}
