// Stand-in for Unity Test Tools' TestComponent (headless): marks a test object in a scene, with the time the runner gives it.
using System.Collections.Generic;
using UnityEngine;

namespace UnityTest
{
    public class TestComponent : MonoBehaviour
    {
        // Seconds of game time before the runner reports the test as timed out.
        public float timeout = 5f;

        public static List<TestComponent> FindAllTestsOnScene()
        {
            return new List<TestComponent>(Object.FindObjectsOfType<TestComponent>());
        }
    }
}
