// Stand-in for Unity Test Tools' TestComponent (headless): marks a test object in a scene.
using System.Collections.Generic;
using UnityEngine;

namespace UnityTest
{
    public class TestComponent : MonoBehaviour
    {
        public static List<TestComponent> FindAllTestsOnScene()
        {
            return new List<TestComponent>(Object.FindObjectsOfType<TestComponent>());
        }
    }
}
