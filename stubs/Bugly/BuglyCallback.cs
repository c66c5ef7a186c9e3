// Stand-in for the Bugly crash reporter: the callback base class only.
using UnityEngine;

public abstract class BuglyCallback
{
    public virtual void OnApplicationLogCallbackHandler(string condition, string stackTrace, LogType type)
    {
    }
}
