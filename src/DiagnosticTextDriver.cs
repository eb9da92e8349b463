/*
 * Creates a DiagnosticText at start, then on each frame posts the current time with a chance of
 * about one percent.
 */
using UnityEngine;

public class DiagnosticTextDriver : MonoBehaviour {

    private DiagnosticText dt;

    private void Start() {
        dt = DiagnosticText.CreateInScene();
    }

    private void Update() {
        if (Random.Range(0f, 1f) < 0.01) {
            dt.AddMessage(string.Format("It is now {0:F2}", Time.time));
        }
    }
}
