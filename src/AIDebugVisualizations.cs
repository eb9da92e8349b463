/*
 * Groups serializable on/off switches, one per kind of AI debug drawing or tracing, so they can be
 * edited together.
 */
using UnityEngine;

[System.Serializable]
    public class AIDebugVisualizations {
        public bool showLookTarget;
        public bool showMapWalker;
        public bool showVelocity;
        public bool showPaths;
        public bool showMovementDetails;
        public bool showCollisionBoxes;
        public bool trace;
    }
