/*
 * An empty component that CharacterInputController turns off while swimming.
 */
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public CharacterMotor(){}
}
