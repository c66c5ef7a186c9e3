using System.Collections.Generic;
using LuaInterface;

/// <summary>
/// A C# or Lua function that a message or a download hands its arguments to.
/// </summary>
public delegate void CSFunction(params object[] args);

/// <summary>
/// Work handed to another thread.
/// </summary>
public delegate void ThreadCallFunc();

public class MessageFunc
{
    CSFunction csFunc;
    LuaFunction luaFunc;

    public MessageFunc(CSFunction func)
    {
        csFunc = func;
    }

    public MessageFunc(LuaFunction func)
    {
        luaFunc = func;
    }

    public void Call(params object[] args)
    {
        if (csFunc != null)
        {
            csFunc(args);
        }
        else if (luaFunc != null)
        {
            luaFunc.Call(args);
        }
    }
}

/// <summary>
/// Messages posted from any thread wait in a queue until DealMessage (called by Main.Update each frame) hands
/// them, in order, to every function registered under their name. A message nobody registered for is dropped.
/// </summary>
public static class MessageCenter
{
    static object syncRoot = new object();
    static Dictionary<string, List<MessageFunc>> funcs = new Dictionary<string, List<MessageFunc>>();
    static Queue<KeyValuePair<string, object[]>> messages = new Queue<KeyValuePair<string, object[]>>();

    public static void Register(string name, MessageFunc func)
    {
        lock (syncRoot)
        {
            List<MessageFunc> list;
            if (!funcs.TryGetValue(name, out list))
            {
                list = new List<MessageFunc>();
                funcs[name] = list;
            }
            list.Add(func);
        }
    }

    public static void Post(string name, params object[] args)
    {
        lock (syncRoot)
        {
            messages.Enqueue(new KeyValuePair<string, object[]>(name, args));
        }
    }

    /// <summary>
    /// Calls func at once, on the caller's thread; a null func is skipped.
    /// </summary>
    public static void Call(MessageFunc func, params object[] args)
    {
        if (func != null)
        {
            func.Call(args);
        }
    }

    public static void DealMessage()
    {
        while (true)
        {
            KeyValuePair<string, object[]> msg;
            List<MessageFunc> list;
            MessageFunc[] targets = null;
            lock (syncRoot)
            {
                if (messages.Count == 0)
                {
                    return;
                }
                msg = messages.Dequeue();
                if (funcs.TryGetValue(msg.Key, out list))
                {
                    targets = list.ToArray();
                }
            }
            if (targets != null)
            {
                foreach (MessageFunc func in targets)
                {
                    func.Call(msg.Value);
                }
            }
        }
    }
}
