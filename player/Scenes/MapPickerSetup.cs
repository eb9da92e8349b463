using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Player
{
    // "Map Picker" (debug scene): the developer's map pickers. "RandomMaps" (MapAllowRandom, a button) toggles PlayerPrefs
    // "mapsRandom" and shows "MapKnob" (MapSelectionKnob on a UI_Knob) when random maps are off; the knob stores "Dev-Map".
    public static class MapPickerSetup
    {
        public static void Build()
        {
            GameObject canvas = new GameObject("Canvas");

            GameObject knobObject = Child(canvas, "MapKnob");
            knobObject.AddComponent<Text>();
            MapSelectionKnob knob = knobObject.AddComponent<MapSelectionKnob>();
            knob.knob = knobObject.AddComponent<UI_Knob>();

            GameObject button = Child(canvas, "RandomMaps");
            MapAllowRandom allowRandom = button.AddComponent<MapAllowRandom>();
            allowRandom.selfImage = button.AddComponent<Image>();
            button.AddComponent<Button>().onClick.AddListener(allowRandom.OnButtonPressed);
            allowRandom.buttonText = Child(button, "Text").AddComponent<Text>();
            allowRandom.MapKnob = knobObject;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }
    }
}
