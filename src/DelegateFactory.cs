/*
 * Builds typed .NET delegates that forward their calls to Lua functions. The static constructor
 * calls Register once, which fills a map from each supported delegate type to a builder method.
 * CreateDelegate looks up that builder by exact type and calls it. Each builder either returns an
 * empty delegate of that type when given no function, or wraps the function in a nested
 * LuaDelegate subclass and returns that wrapper's Call method. Call pushes the arguments onto the
 * Lua stack and runs the function. RemoveDelegate reverses an earlier combination: it finds the
 * wrapper that holds a given Lua function in a multicast delegate, removes it, and passes the
 * function to DelayDispose on its Lua state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DelegateFactory
{
    /// <summary>
    /// Maps each registered delegate type to the builder that wraps a Lua function in that type.
    /// Keys are matched by exact Type. Closed generics such as Action&lt;float, long, long&gt; and
    /// Action&lt;byte[]&gt; are therefore separate keys from Action. A delegate type with the same
    /// signature but a different name finds no builder.
    /// </summary>
    static Dictionary<Type, DelegateValue> dict = new Dictionary<Type, DelegateValue>();

    /// <summary>
    /// A static constructor runs once, before the first use of any static member. So dict is
    /// already filled when CreateDelegate or RemoveDelegate is first called, with no explicit setup
    /// step required from callers.
    /// </summary>
    static DelegateFactory()
    {
        Register();
    }

    /// <summary>
    /// The builder signature stored in dict. It takes the Lua function, which may be null, and
    /// returns a Delegate whose runtime type is the key it was registered under, so callers can
    /// cast the result to that type.
    /// </summary>
    delegate Delegate DelegateValue(LuaInterface.LuaFunction func);

    /// <summary>
    /// Rebuilds the type-to-builder table from scratch. It is public, so it can run again after the
    /// static constructor has already filled the table.
    /// </summary>
    [LuaInterface.NoToLua]
    public static void Register()
    {
        // Clearing first matters because Dictionary.Add throws ArgumentException on a duplicate
        // key. Without it, a second call to Register would fail on its first entry.
        dict.Clear();

        // Each entry pairs a delegate type with the builder method of the matching name.
        // Supporting a further delegate type takes three pieces: an entry here, a builder method
        // below, and a nested LuaDelegate subclass whose Call method has that delegate's exact
        // signature.
        dict.Add(typeof(UnityEngine.Application.LogCallback), new DelegateValue(UnityEngine_Application_LogCallback));

        dict.Add(typeof(UnityEngine.Application.AdvertisingIdentifierCallback), new DelegateValue(UnityEngine_Application_AdvertisingIdentifierCallback));

        dict.Add(typeof(UnityEngine.RectTransform.ReapplyDrivenProperties), new DelegateValue(UnityEngine_RectTransform_ReapplyDrivenProperties));

        dict.Add(typeof(UnityEngine.Camera.CameraCallback), new DelegateValue(UnityEngine_Camera_CameraCallback));

        dict.Add(typeof(UnityEngine.AudioClip.PCMReaderCallback), new DelegateValue(UnityEngine_AudioClip_PCMReaderCallback));

        dict.Add(typeof(UnityEngine.AudioClip.PCMSetPositionCallback), new DelegateValue(UnityEngine_AudioClip_PCMSetPositionCallback));

        // UnityAction and System.Action have the same shape, no parameters and no result, but they
        // are distinct types. Each therefore needs its own key and its own builder.
        dict.Add(typeof(UnityEngine.Events.UnityAction), new DelegateValue(UnityEngine_Events_UnityAction));

        dict.Add(typeof(UnityEngine.UI.InputField.OnValidateInput), new DelegateValue(UnityEngine_UI_InputField_OnValidateInput));

        dict.Add(typeof(System.Action), new DelegateValue(System_Action));

        // A closed generic needs its own key for each type argument list. An Action<float, long>
        // or Action<int[]> would find no builder and make CreateDelegate throw.
        dict.Add(typeof(System.Action<float, long, long>), new DelegateValue(System_Action_float_long_long));

        dict.Add(typeof(System.Action<byte[]>), new DelegateValue(System_Action_bytes));

        // The type and the builder method are both named CSFunction. In typeof the name resolves
        // to the type, and in the DelegateValue constructor it resolves to the method group.
        dict.Add(typeof(CSFunction), new DelegateValue(CSFunction));

        // Several GameVoice handlers share a parameter list, such as (int, string, int) or (int,
        // string, string). Each still needs its own key because lookups are by type, not by
        // signature.
        dict.Add(typeof(GameVoice.JoinRoomCompleteHandler), new DelegateValue(GameVoice_JoinRoomCompleteHandler));

        dict.Add(typeof(GameVoice.QuitRoomCompleteHandler), new DelegateValue(GameVoice_QuitRoomCompleteHandler));

        dict.Add(typeof(GameVoice.MemberVoiceHandler), new DelegateValue(GameVoice_MemberVoiceHandler));

        dict.Add(typeof(GameVoice.ApplyMessageKeyCompleteHandler), new DelegateValue(GameVoice_ApplyMessageKeyCompleteHandler));

        dict.Add(typeof(GameVoice.UploadReccordFileCompleteHandler), new DelegateValue(GameVoice_UploadReccordFileCompleteHandler));

        dict.Add(typeof(GameVoice.DownloadRecordFileCompleteHandler), new DelegateValue(GameVoice_DownloadRecordFileCompleteHandler));

        dict.Add(typeof(GameVoice.PlayRecordFilCompleteHandler), new DelegateValue(GameVoice_PlayRecordFilCompleteHandler));

        dict.Add(typeof(GameVoice.SpeechToTextHandler), new DelegateValue(GameVoice_SpeechToTextHandler));

        dict.Add(typeof(GameVoice.StreamSpeechToTextHandler), new DelegateValue(GameVoice_StreamSpeechToTextHandler));

        dict.Add(typeof(GameVoice.StatusUpdateHandler), new DelegateValue(GameVoice_StatusUpdateHandler));

        dict.Add(typeof(UnityEngine.Canvas.WillRenderCanvases), new DelegateValue(UnityEngine_Canvas_WillRenderCanvases));

        // Most Spine wrappers below pass their Spine arguments with PushObject rather than Push.
        // The SkeletonRendererDelegate wrapper is the exception and uses Push.
        dict.Add(typeof(Spine.Unity.SkeletonRenderer.SkeletonRendererDelegate), new DelegateValue(Spine_Unity_SkeletonRenderer_SkeletonRendererDelegate));

        dict.Add(typeof(Spine.Unity.UpdateBonesDelegate), new DelegateValue(Spine_Unity_UpdateBonesDelegate));

        dict.Add(typeof(Spine.Unity.SkeletonRenderer.InstructionDelegate), new DelegateValue(Spine_Unity_SkeletonRenderer_InstructionDelegate));

        dict.Add(typeof(Spine.AnimationState.StartEndDelegate), new DelegateValue(Spine_AnimationState_StartEndDelegate));

        dict.Add(typeof(Spine.AnimationState.EventDelegate), new DelegateValue(Spine_AnimationState_EventDelegate));

        dict.Add(typeof(Spine.AnimationState.CompleteDelegate), new DelegateValue(Spine_AnimationState_CompleteDelegate));
    }

    /// <summary>
    /// Looks up the builder for t and invokes it with func. Leaving func at its default null yields
    /// a do-nothing delegate of type t; for example, CreateDelegate(typeof(System.Action)) returns
    /// an Action with an empty body. A type with no entry raises LuaException with the name given
    /// by LuaMisc.GetTypeName. A null t makes TryGetValue throw ArgumentNullException.
    /// </summary>
    [LuaInterface.NoToLua]
    public static Delegate CreateDelegate(Type t, LuaInterface.LuaFunction func = null)
    {
        DelegateValue d = null;

        if (!dict.TryGetValue(t, out d))
        {
            throw new LuaInterface.LuaException(string.Format("Delegate {0} not register", LuaInterface.LuaMisc.GetTypeName(t)));
        }

        // The builder's result is returned as the base Delegate type. The caller casts it to t,
        // which succeeds because every builder returns exactly its registered type.
        return d(func);
    }

    /// <summary>
    /// Detaches from a multicast delegate the first entry whose target is a LuaDelegate wrapping
    /// func. It scans obj's invocation list in order and compares each wrapper's func with ==. On a
    /// match it removes that entry, passes the Lua function to DelayDispose on its state, and
    /// stops. If nothing matches, obj is returned unchanged and nothing is disposed.
    /// </summary>
    [LuaInterface.NoToLua]
    public static Delegate RemoveDelegate(Delegate obj, LuaInterface.LuaFunction func)
    {
        Delegate[] ds = obj.GetInvocationList();
        // The Lua state is read from func before the loop runs. So func must be non-null even when
        // no entry ends up matching.
        LuaInterface.LuaState state = func.GetLuaState();

        for (int i = 0; i < ds.Length; i++)
        {
            // Only delegates made by this class's builders have a LuaDelegate as their Target.
            // Handlers attached from C# with any other target give null here and are passed over.
            var ld = ds[i].Target as LuaInterface.LuaDelegate;
            if (ld != null && ld.func == func)
            {
                // Delegates are immutable, so Delegate.Remove returns a new combined delegate and
                // the caller must store the returned value back. Removing ds[i], a single-entry
                // delegate with its own wrapper as Target, takes out exactly that entry. When it
                // was the only entry, the result is null.
                obj = Delegate.Remove(obj, ds[i]);
                state.DelayDispose(ld.func);
                // The break limits each call to one removal. If the same Lua function was added
                // twice, as entries 0 and 2 of three, one call removes entry 0 and a second call
                // is needed for entry 2.
                break;
            }
        }

        return obj;
    }

    /// <summary>
    /// Every builder below has this shape. With a null function, it returns an empty lambda of the
    /// exact delegate type, so the caller always gets something it can invoke. Otherwise, it
    /// creates the matching _Event wrapper around func and returns its Call method. That wrapper
    /// becomes the delegate's Target, which RemoveDelegate relies on to find it.
    /// </summary>
    public static Delegate UnityEngine_Application_LogCallback(LuaInterface.LuaFunction func)
    {

        if (func == null)
        {
            UnityEngine.Application.LogCallback fd = (string param0, string param1, UnityEngine.LogType param2) => { };
            return fd;
        }
        else
        {
            UnityEngine_Application_LogCallback_Event target = new UnityEngine_Application_LogCallback_Event(func);
            // Converting the method group target.Call binds the wrapper instance as the delegate's
            // Target. The typed variable also makes the compiler check that Call matches
            // LogCallback's parameters (string, string, LogType).
            UnityEngine.Application.LogCallback d = target.Call;
            return d;
        }
    }

    public static Delegate UnityEngine_Application_AdvertisingIdentifierCallback(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            UnityEngine.Application.AdvertisingIdentifierCallback fd = (string param0, bool param1, string param2) => { };
            return fd;
        }
        else
        {
            // The Lua side receives the three values in the order (string, bool, string), as
            // pushed by the wrapper's Call.
            UnityEngine_Application_AdvertisingIdentifierCallback_Event target = new UnityEngine_Application_AdvertisingIdentifierCallback_Event(func);
            UnityEngine.Application.AdvertisingIdentifierCallback d = target.Call;
            return d;
        }
    }

    public static Delegate UnityEngine_RectTransform_ReapplyDrivenProperties(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            UnityEngine.RectTransform.ReapplyDrivenProperties fd = (UnityEngine.RectTransform param0) => { };
            return fd;
        }
        else
        {
            UnityEngine_RectTransform_ReapplyDrivenProperties_Event target = new UnityEngine_RectTransform_ReapplyDrivenProperties_Event(func);
            UnityEngine.RectTransform.ReapplyDrivenProperties d = target.Call;
            return d;
        }
    }

    public static Delegate UnityEngine_Camera_CameraCallback(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            UnityEngine.Camera.CameraCallback fd = (UnityEngine.Camera param0) => { };
            return fd;
        }
        else
        {
            UnityEngine_Camera_CameraCallback_Event target = new UnityEngine_Camera_CameraCallback_Event(func);
            UnityEngine.Camera.CameraCallback d = target.Call;
            return d;
        }
    }

    /// <summary>
    /// The reader callback's empty version leaves the float[] buffer it is handed untouched.
    /// </summary>
    public static Delegate UnityEngine_AudioClip_PCMReaderCallback(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            UnityEngine.AudioClip.PCMReaderCallback fd = (float[] param0) => { };
            return fd;
        }
        else
        {
            UnityEngine_AudioClip_PCMReaderCallback_Event target = new UnityEngine_AudioClip_PCMReaderCallback_Event(func);
            UnityEngine.AudioClip.PCMReaderCallback d = target.Call;
            return d;
        }
    }

    public static Delegate UnityEngine_AudioClip_PCMSetPositionCallback(LuaInterface.LuaFunction func)
    {

        if (func == null)
        {
            UnityEngine.AudioClip.PCMSetPositionCallback fd = (int param0) => { };
            return fd;
        }
        else
        {
            UnityEngine_AudioClip_PCMSetPositionCallback_Event target = new UnityEngine_AudioClip_PCMSetPositionCallback_Event(func);
            UnityEngine.AudioClip.PCMSetPositionCallback d = target.Call;
            return d;
        }
    }

    /// <summary>
    /// The non-null branch returns a UnityAction bound to a wrapper that calls the Lua function
    /// with no arguments.
    /// </summary>
    public static Delegate UnityEngine_Events_UnityAction(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            UnityEngine.Events.UnityAction fd = () => { };
            return fd;
        }
        else
        {
            UnityEngine_Events_UnityAction_Event target = new UnityEngine_Events_UnityAction_Event(func);
            UnityEngine.Events.UnityAction d = target.Call;

            return d;
        }
    }

    /// <summary>
    /// OnValidateInput returns a char, so its empty version cannot have an empty body; it returns
    /// '\0' for every input. The Lua-backed version returns whatever character code the Lua
    /// function gives back.
    /// </summary>
    public static Delegate UnityEngine_UI_InputField_OnValidateInput(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            UnityEngine.UI.InputField.OnValidateInput fd = (string param0, int param1, char param2) => { return '\0'; };
            return fd;
        }
        else
        {
            UnityEngine_UI_InputField_OnValidateInput_Event target = new UnityEngine_UI_InputField_OnValidateInput_Event(func);
            UnityEngine.UI.InputField.OnValidateInput d = target.Call;
            return d;
        }
    }

    public static Delegate System_Action(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            System.Action fd = () => { };
            return fd;
        }
        else
        {
            System_Action_Event target = new System_Action_Event(func);
            System.Action d = target.Call;
            return d;
        }
    }

    public static Delegate System_Action_float_long_long(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            System.Action<float, long, long> fd = (float param0, long param1, long param2) => { };
            return fd;
        }
        else
        {
            System_Action_float_long_long_Event target = new System_Action_float_long_long_Event(func);
            System.Action<float, long, long> d = target.Call;
            return d;
        }
    }

    public static Delegate System_Action_bytes(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            System.Action<byte[]> fd = (byte[] param0) => { };
            return fd;
        }
        else
        {
            System_Action_bytes_Event target = new System_Action_bytes_Event(func);
            System.Action<byte[]> d = target.Call;
            return d;
        }
    }

    /// <summary>
    /// CSFunction takes a single object[] parameter, so one delegate type can carry any number of
    /// values to Lua. The empty version ignores the array.
    /// </summary>
    public static Delegate CSFunction(LuaInterface.LuaFunction func)
    {

        if (func == null)
        {
            CSFunction fd = (object[] param0) => { };
            return fd;
        }
        else
        {
            CSFunction_Event target = new CSFunction_Event(func);
            CSFunction d = target.Call;

            return d;
        }
    }

    /// <summary>
    /// JoinRoomCompleteHandler and QuitRoomCompleteHandler have the same (int, string, int)
    /// parameter list. Each builder must still return its own delegate type, because a delegate of
    /// one named type cannot be assigned to another.
    /// </summary>
    public static Delegate GameVoice_JoinRoomCompleteHandler(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            GameVoice.JoinRoomCompleteHandler fd = (int param0, string param1, int param2) => { };
            return fd;
        }
        else
        {
            GameVoice_JoinRoomCompleteHandler_Event target = new GameVoice_JoinRoomCompleteHandler_Event(func);
            GameVoice.JoinRoomCompleteHandler d = target.Call;
            return d;
        }
    }

    public static Delegate GameVoice_QuitRoomCompleteHandler(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            GameVoice.QuitRoomCompleteHandler fd = (int param0, string param1, int param2) => { };
            return fd;
        }
        else
        {
            GameVoice_QuitRoomCompleteHandler_Event target = new GameVoice_QuitRoomCompleteHandler_Event(func);
            GameVoice.QuitRoomCompleteHandler d = target.Call;
            return d;
        }
    }

    public static Delegate GameVoice_MemberVoiceHandler(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            GameVoice.MemberVoiceHandler fd = (string param0, int param1) => { };
            return fd;
        }
        else
        {
            GameVoice_MemberVoiceHandler_Event target = new GameVoice_MemberVoiceHandler_Event(func);
            GameVoice.MemberVoiceHandler d = target.Call;
            return d;
        }
    }

    /// <summary>
    /// ApplyMessageKeyCompleteHandler takes a single int, so its wrapper pushes exactly one
    /// argument before the call.
    /// </summary>
    public static Delegate GameVoice_ApplyMessageKeyCompleteHandler(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            GameVoice.ApplyMessageKeyCompleteHandler fd = (int param0) => { };
            return fd;
        }
        else
         {
            GameVoice_ApplyMessageKeyCompleteHandler_Event target = new GameVoice_ApplyMessageKeyCompleteHandler_Event(func);
            GameVoice.ApplyMessageKeyCompleteHandler d = target.Call;
            return d;
        }
    }

    public static Delegate GameVoice_UploadReccordFileCompleteHandler(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            GameVoice.UploadReccordFileCompleteHandler fd = (int param0, string param1, string param2) => { };
            return fd;
        }
        else
        {
            GameVoice_UploadReccordFileCompleteHandler_Event target = new GameVoice_UploadReccordFileCompleteHandler_Event(func);
            GameVoice.UploadReccordFileCompleteHandler d = target.Call;
            return d;
        }
    }

    public static Delegate GameVoice_DownloadRecordFileCompleteHandler(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            GameVoice.DownloadRecordFileCompleteHandler fd = (int param0, string param1, string param2) => { };
            return fd;
        }
        else
        {
            GameVoice_DownloadRecordFileCompleteHandler_Event target = new GameVoice_DownloadRecordFileCompleteHandler_Event(func);
            GameVoice.DownloadRecordFileCompleteHandler d = target.Call;
            return d;
        }
    }

    /// <summary>
    /// PlayRecordFilCompleteHandler takes (int, string). The wrapper pushes those two values in
    /// that order.
    /// </summary>
    public static Delegate GameVoice_PlayRecordFilCompleteHandler(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            GameVoice.PlayRecordFilCompleteHandler fd = (int param0, string param1) => { };
            return fd;
        }
        else
        {
            GameVoice_PlayRecordFilCompleteHandler_Event target = new GameVoice_PlayRecordFilCompleteHandler_Event(func);
            GameVoice.PlayRecordFilCompleteHandler d = target.Call;
            return d;
        }
    }

    public static Delegate GameVoice_SpeechToTextHandler(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            GameVoice.SpeechToTextHandler fd = (int param0, string param1, string param2) => { };
            return fd;
        }
        else
        {
            GameVoice_SpeechToTextHandler_Event target = new GameVoice_SpeechToTextHandler_Event(func);
            GameVoice.SpeechToTextHandler d = target.Call;
            return d;
        }
    }

    /// <summary>
    /// StreamSpeechToTextHandler differs from SpeechToTextHandler in its second parameter, an int
    /// rather than a string. The two builders and wrappers are therefore not interchangeable.
    /// </summary>
    public static Delegate GameVoice_StreamSpeechToTextHandler(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            GameVoice.StreamSpeechToTextHandler fd = (int param0, int param1, string param2) => { };
            return fd;
        }
        else
        {
            GameVoice_StreamSpeechToTextHandler_Event target = new GameVoice_StreamSpeechToTextHandler_Event(func);
            GameVoice.StreamSpeechToTextHandler d = target.Call;
            return d;
        }
    }

    public static Delegate GameVoice_StatusUpdateHandler(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            GameVoice.StatusUpdateHandler fd = (int param0, string param1, int param2) => { };
            return fd;
        }
        else
        {
            GameVoice_StatusUpdateHandler_Event target = new GameVoice_StatusUpdateHandler_Event(func);
            GameVoice.StatusUpdateHandler d = target.Call;
            return d;
        }
    }

    /// <summary>
    /// WillRenderCanvases has no parameters, so like System.Action its wrapper uses the single
    /// func.Call().
    /// </summary>
    public static Delegate UnityEngine_Canvas_WillRenderCanvases(LuaInterface.LuaFunction func)
    {
        if (func == null)
        {
            UnityEngine.Canvas.WillRenderCanvases fd = () => { };
            return fd;
        }
        else
        {
            UnityEngine_Canvas_WillRenderCanvases_Event target = new UnityEngine_Canvas_WillRenderCanvases_Event(func);
            UnityEngine.Canvas.WillRenderCanvases d = target.Call;
            return d;
        }
    }

    public static Delegate Spine_Unity_SkeletonRenderer_SkeletonRendererDelegate(LuaInterface.LuaFunction func)
    {

        if (func == null)
        {
            Spine.Unity.SkeletonRenderer.SkeletonRendererDelegate fd = (Spine.Unity.SkeletonRenderer param0) => { };
            return fd;
        }
        else
        {
            Spine_Unity_SkeletonRenderer_SkeletonRendererDelegate_Event target = new Spine_Unity_SkeletonRenderer_SkeletonRendererDelegate_Event(func);
            Spine.Unity.SkeletonRenderer.SkeletonRendererDelegate d = target.Call;

            return d;
        }
    }

    /// <summary>
    /// UpdateBonesDelegate receives an ISkeletonAnimation interface value. Its wrapper pushes that
    /// value with PushObject.
    /// </summary>
    public static Delegate Spine_Unity_UpdateBonesDelegate(LuaInterface.LuaFunction func)
    {

        if (func == null)
        {
            Spine.Unity.UpdateBonesDelegate fd = (Spine.Unity.ISkeletonAnimation param0) => { };
            return fd;
        }
        else            
        {
            Spine_Unity_UpdateBonesDelegate_Event target = new Spine_Unity_UpdateBonesDelegate_Event(func);
            Spine.Unity.UpdateBonesDelegate d = target.Call;

            return d;
        }
    }

    /// <summary>
    /// Instruction is a type nested in SmartMesh inside SkeletonRenderer. The wrapper passes it to
    /// Lua with PushObject.
    /// </summary>
    public static Delegate Spine_Unity_SkeletonRenderer_InstructionDelegate(LuaInterface.LuaFunction func)
    {

        if (func == null)
        {
            Spine.Unity.SkeletonRenderer.InstructionDelegate fd = (Spine.Unity.SkeletonRenderer.SmartMesh.Instruction param0) => { };
            return fd;
        }
        else
        {
            Spine_Unity_SkeletonRenderer_InstructionDelegate_Event target = new Spine_Unity_SkeletonRenderer_InstructionDelegate_Event(func);
            Spine.Unity.SkeletonRenderer.InstructionDelegate d = target.Call;

            return d;
        }
    }

    /// <summary>
    /// The three AnimationState builders differ only in their trailing parameters: (int), (int,
    /// Event) and (int, int). Each maps to its own wrapper class.
    /// </summary>
    public static Delegate Spine_AnimationState_StartEndDelegate(LuaInterface.LuaFunction func)
    {

        if (func == null)
        {
            Spine.AnimationState.StartEndDelegate fd = (Spine.AnimationState param0, int param1) => { };
            return fd;
        }
        else
        {
            Spine_AnimationState_StartEndDelegate_Event target = new Spine_AnimationState_StartEndDelegate_Event(func);
            Spine.AnimationState.StartEndDelegate d = target.Call;

            return d;
        }
    }

    public static Delegate Spine_AnimationState_EventDelegate(LuaInterface.LuaFunction func)
    {

        if (func == null)
        {
            Spine.AnimationState.EventDelegate fd = (Spine.AnimationState param0, int param1, Spine.Event param2) => { };
            return fd;
        }
        else
        {
            Spine_AnimationState_EventDelegate_Event target = new Spine_AnimationState_EventDelegate_Event(func);
            Spine.AnimationState.EventDelegate d = target.Call;

            return d;
        }
    }

    public static Delegate Spine_AnimationState_CompleteDelegate(LuaInterface.LuaFunction func)
    {

        if (func == null)
        {
            Spine.AnimationState.CompleteDelegate fd = (Spine.AnimationState param0, int param1, int param2) => { };
            return fd;
        }
        else
        {
            Spine_AnimationState_CompleteDelegate_Event target = new Spine_AnimationState_CompleteDelegate_Event(func);
            Spine.AnimationState.CompleteDelegate d = target.Call;

            return d;
        }
    }

    /// <summary>
    /// Adapts a Lua function to Application.LogCallback; the func field it uses is stored by the
    /// LuaDelegate base constructor. Call brackets the invocation with BeginPCall and EndPCall.
    /// Between them it pushes one value per parameter in declaration order, so param0 becomes the
    /// Lua function's first argument, then runs PCall. Nothing the Lua function returns is read.
    /// </summary>
    class UnityEngine_Application_LogCallback_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_Application_LogCallback_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(System.String param0, System.String param1, UnityEngine.LogType param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();

            func.EndPCall();
        }
    }

    /// <summary>
    /// Pushes (string, bool, string) in declaration order, so the bool reaches Lua as the second
    /// argument.
    /// </summary>
    class UnityEngine_Application_AdvertisingIdentifierCallback_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_Application_AdvertisingIdentifierCallback_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(System.String param0, System.Boolean param1, System.String param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();

            func.EndPCall();
        }
    }

    /// <summary>
    /// Wraps ReapplyDrivenProperties; the RectTransform passed in becomes the Lua function's only
    /// argument.
    /// </summary>
    class UnityEngine_RectTransform_ReapplyDrivenProperties_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_RectTransform_ReapplyDrivenProperties_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(UnityEngine.RectTransform param0)
        {
            func.BeginPCall();
            func.Push(param0);

            func.PCall();

            func.EndPCall();
        }
    }

    /// <summary>
    /// The Camera argument is pushed with Push and reaches Lua as its single argument.
    /// </summary>
    class UnityEngine_Camera_CameraCallback_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_Camera_CameraCallback_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(UnityEngine.Camera param0)
        {
            func.BeginPCall();
            func.Push(param0);

            func.PCall();

            func.EndPCall();
        }
    }

    /// <summary>
    /// The sample buffer is pushed as one float[] value, not element by element, so Lua receives a
    /// single argument.
    /// </summary>
    class UnityEngine_AudioClip_PCMReaderCallback_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_AudioClip_PCMReaderCallback_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(System.Single[] param0)
        {
            func.BeginPCall();
            func.Push(param0);

            func.PCall();

            func.EndPCall();
        }
    }

    /// <summary>
    /// Forwards the int position as the Lua function's only argument.
    /// </summary>
    class UnityEngine_AudioClip_PCMSetPositionCallback_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_AudioClip_PCMSetPositionCallback_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(System.Int32 param0)
        {
            func.BeginPCall();
            func.Push(param0);

            func.PCall();

            func.EndPCall();
        }
    }

    class UnityEngine_Events_UnityAction_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_Events_UnityAction_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// With nothing to push, the single func.Call() is used in place of the BeginPCall, Push,
        /// PCall and EndPCall sequence.
        /// </summary>
        public void Call()
        {
            func.Call();
        }
    }

    class UnityEngine_UI_InputField_OnValidateInput_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_UI_InputField_OnValidateInput_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// The only wrapper here that returns a value. The result is read with CheckNumber after
        /// PCall and before EndPCall, then cast to char, so the Lua function must return a
        /// character code: 65 gives 'A', and 0 gives '\0'.
        /// </summary>
        public System.Char Call(System.String param0, System.Int32 param1, System.Char param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();
            System.Char ret = (System.Char)func.CheckNumber();

            func.EndPCall();
            return ret;
        }
    }

    class System_Action_Event : LuaInterface.LuaDelegate
    {
        public System_Action_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call()
        {
            // Same no-argument path as the UnityAction wrapper. The Lua function is called once
            // per invocation of the Action.
            func.Call();
        }
    }

    class System_Action_float_long_long_Event : LuaInterface.LuaDelegate
    {
        public System_Action_float_long_long_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// Pushes the float and then both longs, so Lua receives them as its first, second and
        /// third arguments.
        /// </summary>
        public void Call(float param0, long param1, long param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);
            func.PCall();
            func.EndPCall();
        }
    }

    class System_Action_bytes_Event : LuaInterface.LuaDelegate
    {
        public System_Action_bytes_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// The byte array is pushed as a single value, so Lua receives one argument however long
        /// the array is.
        /// </summary>
        public void Call(byte[] param0)
        {
            func.BeginPCall();
            func.Push(param0);
            func.PCall();
            func.EndPCall();
        }
    }

    class CSFunction_Event : LuaInterface.LuaDelegate
    {
        public CSFunction_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// Spreads the array: each element is pushed as a separate argument. For example, new
        /// object[] { 1, "a" } calls the Lua function with two arguments, and an empty array calls
        /// it with none.
        /// </summary>
        public void Call(params System.Object[] param0)
        {
            func.BeginPCall();
            
            for(int i = 0; i < param0.Length; i++)
            {
                func.Push(param0[i]);
            }

            func.PCall();
            
            func.EndPCall();
        }
    }

    /// <summary>
    /// Each GameVoice wrapper from here on pushes its parameters in declaration order between
    /// BeginPCall and PCall, then ends with EndPCall. None of them reads a value back from Lua.
    /// </summary>
    class GameVoice_JoinRoomCompleteHandler_Event : LuaInterface.LuaDelegate
    {
        public GameVoice_JoinRoomCompleteHandler_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// The values arrive in Lua in the order (int, string, int).
        /// </summary>
        public void Call(System.Int32 param0, System.String param1, System.Int32 param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class GameVoice_QuitRoomCompleteHandler_Event : LuaInterface.LuaDelegate
    {
        public GameVoice_QuitRoomCompleteHandler_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(System.Int32 param0, System.String param1, System.Int32 param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();
            
            func.EndPCall();
        }
    }

    /// <summary>
    /// Unlike the other GameVoice wrappers, this one starts with a string, so Lua receives (string,
    /// int).
    /// </summary>
    class GameVoice_MemberVoiceHandler_Event : LuaInterface.LuaDelegate
    {
        public GameVoice_MemberVoiceHandler_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(System.String param0, System.Int32 param1)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class GameVoice_ApplyMessageKeyCompleteHandler_Event : LuaInterface.LuaDelegate
    {
        public GameVoice_ApplyMessageKeyCompleteHandler_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(System.Int32 param0)
        {
            func.BeginPCall();
            func.Push(param0);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class GameVoice_UploadReccordFileCompleteHandler_Event : LuaInterface.LuaDelegate
    {
        public GameVoice_UploadReccordFileCompleteHandler_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// The upload, download and speech-to-text wrappers all push (int, string, string).
        /// </summary>
        public void Call(System.Int32 param0, System.String param1, System.String param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class GameVoice_DownloadRecordFileCompleteHandler_Event : LuaInterface.LuaDelegate
    {
        public GameVoice_DownloadRecordFileCompleteHandler_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(System.Int32 param0, System.String param1, System.String param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class GameVoice_PlayRecordFilCompleteHandler_Event : LuaInterface.LuaDelegate
    {
        public GameVoice_PlayRecordFilCompleteHandler_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(System.Int32 param0, System.String param1)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class GameVoice_SpeechToTextHandler_Event : LuaInterface.LuaDelegate
    {
        public GameVoice_SpeechToTextHandler_Event(LuaInterface.LuaFunction func) : base(func) { }

        public void Call(System.Int32 param0, System.String param1, System.String param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class GameVoice_StreamSpeechToTextHandler_Event : LuaInterface.LuaDelegate
    {
        public GameVoice_StreamSpeechToTextHandler_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// Pushes two ints before the string, so Lua receives (int, int, string) rather than (int,
        /// string, string).
        /// </summary>
        public void Call(System.Int32 param0, System.Int32 param1, System.String param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class GameVoice_StatusUpdateHandler_Event : LuaInterface.LuaDelegate
    {
        public GameVoice_StatusUpdateHandler_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// Pushes (int, string, int), the same order as the join-room and quit-room wrappers.
        /// </summary>
        public void Call(System.Int32 param0, System.String param1, System.Int32 param2)
        {
            func.BeginPCall();
            func.Push(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class UnityEngine_Canvas_WillRenderCanvases_Event : LuaInterface.LuaDelegate
    {
        public UnityEngine_Canvas_WillRenderCanvases_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// No arguments are pushed; the Lua function is invoked through func.Call().
        /// </summary>
        public void Call()
        {
            func.Call();
        }
    }

    class Spine_Unity_SkeletonRenderer_SkeletonRendererDelegate_Event : LuaInterface.LuaDelegate
    {
        public Spine_Unity_SkeletonRenderer_SkeletonRendererDelegate_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// Pushes the SkeletonRenderer with Push, unlike the other Spine wrappers in this class,
        /// which use PushObject for their Spine arguments.
        /// </summary>
        public void Call(Spine.Unity.SkeletonRenderer param0)
        {
            func.BeginPCall();
            func.Push(param0);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class Spine_Unity_UpdateBonesDelegate_Event : LuaInterface.LuaDelegate
    {
        public Spine_Unity_UpdateBonesDelegate_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// The interface-typed argument goes through PushObject and is the Lua function's only
        /// argument.
        /// </summary>
        public void Call(Spine.Unity.ISkeletonAnimation param0)
        {
            func.BeginPCall();
            func.PushObject(param0);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class Spine_Unity_SkeletonRenderer_InstructionDelegate_Event : LuaInterface.LuaDelegate
    {
        public Spine_Unity_SkeletonRenderer_InstructionDelegate_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// Passes the Instruction value through PushObject as the single argument.
        /// </summary>
        public void Call(Spine.Unity.SkeletonRenderer.SmartMesh.Instruction param0)
        {
            func.BeginPCall();
            func.PushObject(param0);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class Spine_AnimationState_StartEndDelegate_Event : LuaInterface.LuaDelegate
    {
        public Spine_AnimationState_StartEndDelegate_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// Mixes the two push calls: the AnimationState goes through PushObject and the int through
        /// Push. Lua receives the state first, then the int.
        /// </summary>
        public void Call(Spine.AnimationState param0, System.Int32 param1)
        {
            func.BeginPCall();
            func.PushObject(param0);
            func.Push(param1);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class Spine_AnimationState_EventDelegate_Event : LuaInterface.LuaDelegate
    {
        public Spine_AnimationState_EventDelegate_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// Both Spine objects, the state and the Event, use PushObject, while the int between them
        /// uses Push. Lua receives (state, int, event) in that order.
        /// </summary>
        public void Call(Spine.AnimationState param0, System.Int32 param1, Spine.Event param2)
        {
            func.BeginPCall();
            func.PushObject(param0);
            func.Push(param1);
            func.PushObject(param2);

            func.PCall();
            
            func.EndPCall();
        }
    }

    class Spine_AnimationState_CompleteDelegate_Event : LuaInterface.LuaDelegate
    {
        public Spine_AnimationState_CompleteDelegate_Event(LuaInterface.LuaFunction func) : base(func) { }

        /// <summary>
        /// Pushes the state with PushObject and then both ints with Push, so Lua receives (state,
        /// int, int).
        /// </summary>
        public void Call(Spine.AnimationState param0, System.Int32 param1, System.Int32 param2)
        {
            func.BeginPCall();
            func.PushObject(param0);
            func.Push(param1);
            func.Push(param2);

            func.PCall();
            
            func.EndPCall();
        }
    }
}
