using UnityEngine;

/// <summary>
/// Models a stair as two boxes in block space: a full-width lower half, and an upper half covering
/// z from 0 to 0.5. Both are turned to the block direction, and the box contact nearest the
/// character's line is used.
/// </summary>
public class StairCollision
{
    public readonly static Box box1 = Box.CenterSize(new Vector3(0.5f, 0.25f, 0.5f), new Vector3(1, 0.50f, 1));
    /// <summary>
    /// Centre (0.5,0.75,0.25) with size (1,0.5,0.5) covers x 0–1, y 0.5–1 and z 0–0.5.
    /// </summary>
    public readonly static Box box2 = Box.CenterSize(new Vector3(0.5f, 0.75f, 0.25f), new Vector3(1, 0.5f, 0.50f));

    public static Contact GetContactStairCharacter(DataBlock block, Vector3 blockPos, Vector3 bottom, float top)
    {
        BlockDirection direction = block.direction;
        Box box1 = Box.TransformBox(StairCollision.box1, blockPos, direction);
        Box box2 = Box.TransformBox(StairCollision.box2, blockPos, direction);
        Contact contact1 = BoxCollision.GetContactBoxCharacter(box1, bottom, top);
        Contact contact2 = BoxCollision.GetContactBoxCharacter(box2, bottom, top);
        // On a tie the contact with the higher character point wins.
        return Contact.ClosestToLine(contact1, contact2);
    }
}
