/*
 * Editor-created asset listing the hero definitions in one array.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HeroesDeck", menuName = "Heroes/HeroDeck", order = 1)]
public class HeroDeck : ScriptableObject
{
    public HeroeData[] heroesDeck;

}
