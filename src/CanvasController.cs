/*
 * Shows or hides a UI hierarchy by setting culling on every CanvasRenderer below this object,
 * inactive ones included, rather than deactivating the hierarchy. Init repeats Start's setup for
 * callers that need it earlier.
 */
using UnityEngine;

public class CanvasController : MonoBehaviour {
  GameObject canvas;

  CanvasRenderer[] canvasRenderers;

  // Start is called before the first frame update
  void Start() {
    canvas = gameObject;
    canvasRenderers = canvas.GetComponentsInChildren<CanvasRenderer>(true);
  }

  public void Init() {
    canvas = gameObject;
    canvasRenderers = canvas.GetComponentsInChildren<CanvasRenderer>(true);
  }

  /// <summary>
  /// canvasRenderers is filled only by Start or Init, so one of them must run first.
  /// </summary>
  public void SwitchScreen(bool _value) {
    foreach (CanvasRenderer canvasRenderer in canvasRenderers) {
      canvasRenderer.cull = !_value;
    }

    // Showing also cycles the active state, which runs OnDisable and OnEnable on this object and
    // its active children.
    if (_value) {
      canvas.SetActive(false);
      canvas.SetActive(true);
    }
  }
}
