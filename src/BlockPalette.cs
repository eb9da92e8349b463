/*
 * Editor-created asset that only holds an array of BlockSet entries.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Palette", menuName = "BlockSet/Block Palette", order = 15)]
public class BlockPalette : ScriptableObject
{
    public BlockSet[] blockSet;
}
