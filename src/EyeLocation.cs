/*
 * MonoBehaviour whose only content is a public OutlineSystem reference field.
 */
using UnityEngine;

public class EyeLocation : MonoBehaviour {

    public OutlineSystem outlineSystem;

}
