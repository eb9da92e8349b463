/*
 * Marker attribute with no members; it carries no data of its own.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{

}
