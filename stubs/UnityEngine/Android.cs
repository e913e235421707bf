// Stand-in for Unity's bridge to Java: a Java class name resolves to the stand-in C# class of that full name, reached by reflection.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            // The extra arguments are ignored here and no Java object exists; Unity's constructor
            // builds the Java object from them.
            this.className = className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        Type type;

        public AndroidJavaClass(string className) : base(className)
        {
            type = Type.GetType(className, true);
        }

        public T GetStatic<T>(string fieldName) => (T)type.GetField(fieldName).GetValue(null);

        public void CallStatic(string methodName, params object[] args)
        {
            type.GetMethod(methodName).Invoke(null, args);
        }
    }

    public class AndroidJavaProxy
    {
        public string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName).Invoke(this, args);
            return null;
        }
    }
}

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityEngine.AndroidJavaObject currentActivity = new UnityEngine.AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
    }
}
