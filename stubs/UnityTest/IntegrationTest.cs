// Stand-in for Unity Test Tools' integration-test API (headless): a test scene reports pass or fail
// here; the last result is kept for whoever runs the test, and printed.
using UnityEngine;

public static class IntegrationTest
{
    public static bool? lastResult;
    public static string lastMessage;

    public static void Pass()
    {
        Pass(null);
    }

    public static void Pass(GameObject go)
    {
        Report(true, go, null);
    }

    public static void Fail()
    {
        Fail(null, null);
    }

    public static void Fail(GameObject go)
    {
        Fail(go, null);
    }

    public static void Fail(GameObject go, string reason)
    {
        Report(false, go, reason);
    }

    static void Report(bool passed, GameObject go, string reason)
    {
        lastResult = passed;
        lastMessage = reason;
        Debug.Log("[IntegrationTest] " + (passed ? "Pass" : "Fail") + (go != null ? " " + go.name : "") + (reason != null ? ": " + reason : ""));
    }
}
