// Stand-in for the UnityEngine.Assertions namespace: the exception the game throws on an unexpected case.
namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
        public AssertionException(string message, string userMessage)
            : base(userMessage == null ? message : message + "\n" + userMessage)
        {
        }
    }
}
