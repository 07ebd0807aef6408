// Stands in for Unity's Android Java bridge (AndroidJavaObject/AndroidJavaClass). There is no JVM
// here: calls are logged and do nothing else; object-returning calls give a stand-in object.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[AndroidJava] " + className + "." + methodName + "(" + args.Length + " args)");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Debug.Log("[AndroidJava] " + className + "." + methodName + "(" + args.Length + " args)");
            if (typeof(ReturnType) == typeof(AndroidJavaObject))
                return (ReturnType)(object)new AndroidJavaObject(className);
            return default(ReturnType);
        }
    }
}
