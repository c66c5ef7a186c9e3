using UnityEngine;

public abstract class AndroidBehaviour<T> : MonoBehaviour where T : AndroidBehaviour<T>
{
    private static T _instance;

    /// <summary>
    /// Each newly constructed subclass instance replaces the stored one; only the last created is
    /// reachable.
    /// </summary>
    protected AndroidBehaviour() { _instance = this as T; }

    protected static T instance { get { return _instance; } }

    /// <summary>
    ///     Method called when instancing the Java class.
    ///     Must be implemented by child class and always return the
    ///     fully qualified java class name (package.name.Class).
    /// </summary>
    protected abstract string javaClassName { get; }

    /// <summary>
    ///     Invoke a static method on a Java class.
    ///     Parameters are encapsulated in an array: new object[] {...}
    /// </summary>
    /// <param name="methodName">Method signature</param>
    /// <param name="args">Method parameters</param>
    protected void CallStatic(string methodName, params object[] args)
    {
        // A fresh Java class handle is made per call and disposed at once, so no JNI reference is
        // held between calls.
        using (var javaClass = new AndroidJavaClass(javaClassName))
        {
            javaClass.CallStatic(methodName, args);
        }
    }

    /// <summary>
    ///     Invoke a static method on a Java class returning a value.
    ///     Parameters are encapsulated in an array: new object[] {...}
    /// </summary>
    /// <param name="methodName">Method signature</param>
    /// <param name="args">Method parameters</param>
    /// <returns>Method return value</returns>
    protected ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
    {
        using (var javaClass = new AndroidJavaClass(javaClassName))
        {
            return javaClass.CallStatic<ReturnType>(methodName, args);
        }
    }

    /// <summary>
    ///     Get a static value on a Java class.
    /// </summary>
    /// <param name="fieldName">Field name</param>
    /// <returns>Field value</returns>
    protected ReturnType GetStatic<ReturnType>(string fieldName)
    {
        using (var javaClass = new AndroidJavaClass(javaClassName))
        {
            return javaClass.GetStatic<ReturnType>(fieldName);
        }
    }
}
