/*
 * Accumulates one AI debug message per step in a reused StringBuilder. The clear and append
 * methods are marked Conditional("AI_INSIGHT"), so calls to them vanish unless that symbol is
 * defined.
 */
using UnityEngine;
using System.Diagnostics;

public class AgentDiagnostics {

    GUIStyle aiDebugMessageStyle;
    System.Text.StringBuilder debugMessageForThisStep = new System.Text.StringBuilder("Step hasn't been called");

    public AgentDiagnostics() {
    }

    public void CreateAiDebugMessageStyle() {
    }

    [Conditional("AI_INSIGHT")]
    public void ClearDebugMessageForNewStep() {
        debugMessageForThisStep.Length = 0;
    }

    [Conditional("AI_INSIGHT")]
    public void AppendFormat(string format, params object[] args) {
        // A format string passed with no arguments is dropped, not appended. Use Append for plain
        // text.
        if (args.Length > 0) {
            debugMessageForThisStep.AppendFormat( format, args );
        }
    }

    [Conditional("AI_INSIGHT")]
    public void Append(string text)
    {
        debugMessageForThisStep.Append(text);
    }

    public void ShowDebugMessage( Vector3 characterPosition ) {
    }


}
