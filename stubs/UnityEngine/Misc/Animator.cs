// Stand-in for UnityEngine's Animator and animator controllers: plays nothing; it remembers the parameters, triggers and the
// state it was told. A controller made by the host maps triggers to the states they lead to (and state lengths), and bool
// parameters to the state a layer is in while they are true.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        // Host side: trigger name -> state it leads to; state name -> length in seconds (default 1).
        public Dictionary<string, string> triggerStates = new Dictionary<string, string>();
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        // Host side: bool name -> (layer, state that layer is in while the bool is true).
        public Dictionary<string, KeyValuePair<int, string>> boolStates = new Dictionary<string, KeyValuePair<int, string>>();

        internal virtual bool LayerStateFor(string boolName, out KeyValuePair<int, string> layerState)
        {
            return boolStates.TryGetValue(boolName, out layerState);
        }

        internal virtual string StateFor(string trigger)
        {
            string state;
            return triggerStates.TryGetValue(trigger, out state) ? state : null;
        }

        internal virtual float LengthOf(string state)
        {
            float length;
            return stateLengths.TryGetValue(state, out length) ? length : 1f;
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        internal override string StateFor(string trigger)
        {
            string state = base.StateFor(trigger);
            if (state == null && runtimeAnimatorController != null)
                state = runtimeAnimatorController.StateFor(trigger);
            return state;
        }

        internal override bool LayerStateFor(string boolName, out KeyValuePair<int, string> layerState)
        {
            return base.LayerStateFor(boolName, out layerState)
                || (runtimeAnimatorController != null && runtimeAnimatorController.LayerStateFor(boolName, out layerState));
        }

        internal override float LengthOf(string state)
        {
            float length;
            if (stateLengths.TryGetValue(state, out length))
                return length;
            return runtimeAnimatorController != null ? runtimeAnimatorController.LengthOf(state) : 1f;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;
        readonly float stateLength;

        internal AnimatorStateInfo(string name, float length)
        {
            stateName = name;
            stateLength = length;
        }

        public float length { get { return stateLength; } }

        public bool IsName(string name)
        {
            return stateName != null && (stateName == name || stateName.EndsWith("." + name));
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<int, string> layerStates = new Dictionary<int, string>();
        string state;

        /// <summary>
        /// Stored only: nothing plays here, so speed changes no state or timing.
        /// </summary>
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name)
        {
            string next = runtimeAnimatorController != null ? runtimeAnimatorController.StateFor(name) : null;
            if (next != null)
            {
                // The state changes at once here; in Unity the transition starts on a later
                // Animator update, so GetCurrentAnimatorStateInfo still reports the old state
                // within the same frame.
                state = next;
                triggers.Remove(name);
            }
            else
                triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            KeyValuePair<int, string> layerState;
            if (runtimeAnimatorController == null || !runtimeAnimatorController.LayerStateFor(name, out layerState))
                return;
            string current;
            if (value)
                layerStates[layerState.Key] = layerState.Value;
            else if (layerStates.TryGetValue(layerState.Key, out current) && current == layerState.Value)
                layerStates.Remove(layerState.Key);
        }
        /// <summary>
        /// Any name is stored and read back here; Unity warns when the controller has no parameter
        /// of that name.
        /// </summary>
        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void Play(string stateName)
        {
            state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string current;
            if (!layerStates.TryGetValue(layerIndex, out current))
                current = layerIndex == 0 ? state : null;
            float length = current != null && runtimeAnimatorController != null ? runtimeAnimatorController.LengthOf(current) : 1f;
            return new AnimatorStateInfo(current, length);
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        // Host side: a trigger that was set and not yet consumed by a transition.
        public bool HasTrigger(string name) { return triggers.Contains(name); }
    }
}
