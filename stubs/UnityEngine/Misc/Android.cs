// Stand-in for UnityEngine's Android Java bridge: nothing is called; calls do nothing.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public void CallStatic(string methodName, params object[] args) { }
    }
}
