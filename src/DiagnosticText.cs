/*
 * On-screen log that adds lines stamped with Time.time and toggles two child objects for its
 * hidden and shown states. CreateInScene spawns it from a Resources prefab that lasts across scene
 * loads, starting empty and hidden.
 */
using TMPro;
using UnityEngine;

public class DiagnosticText : MonoBehaviour
{
    public TMP_Text text;
    public Transform showWhenRestored;
    public Transform showWhenHidden;

    public void Clear()
    {
        text.text = string.Empty;
    }

    public void AddMessage(string message)
    {
        // Each line is prefixed with the game time to one decimal, for example "12.3 - message".
        text.text += string.Format("{0:F1} - {1}\n", Time.time, message);
    }

    private void FindTextComponent()
    {
        // Searches children only when no text was assigned.
        if (text == null)
        {
            text = GetComponentInChildren<TMP_Text>();
        }
    }

    public void Hide()
    {
        showWhenHidden.gameObject.SetActive(true);
        showWhenRestored.gameObject.SetActive(false);
    }

    public void Show()
    {
        showWhenHidden.gameObject.SetActive(false);
        showWhenRestored.gameObject.SetActive(true);
    }

    public static DiagnosticText CreateInScene() {
        var prefab = Resources.Load<GameObject>("Diagnostic Text Canvas");
        var go = Instantiate(prefab);

        DontDestroyOnLoad(go);

        var component = go.GetComponentInChildren<DiagnosticText>();
        component.FindTextComponent();
        component.Clear();
        component.Hide();
        return component;
    }
}
