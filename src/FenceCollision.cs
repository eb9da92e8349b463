using UnityEngine;

/// <summary>
/// Tests a fence block against the character. The post box is always tested, and rail boxes are
/// added only on the axes where ComputeBoxes reports a connection. Of all the tested boxes, the
/// contact nearest the character's line wins.
/// </summary>
public static class FenceCollision
{
    public static Contact GetContactFenceCharacter(DataBlock block, Vector3i pos, Vector3 bottom, float top)
    {
        ChunkBlockIndex index = WorldPosition.ToChunkAndBlockIndex(pos);
        Chunk chunk = ServiceLocator.map.GetChunk(index.chunk);
        Box stackBox;
        Box box1, box2, box3, box4;
        bool connectXAxis;
        bool connectZAxis;
        // ComputeBoxes gets the chunk and the block index within it, not the world position. The
        // resulting boxes are local and moved to world space with pos.
        FenceBlock.ComputeBoxes(chunk, index.block, out stackBox, out box1, out box2, out box3, out box4, out connectXAxis, out connectZAxis);

        Contact contact1 = BoxCollision.GetContactBoxCharacter(Box.TransformBox(stackBox, pos), bottom, top);
        if (connectXAxis)
        {
            Contact contact2 = BoxCollision.GetContactBoxCharacter(Box.TransformBox(box1, pos), bottom, top);
            Contact contact3 = BoxCollision.GetContactBoxCharacter(Box.TransformBox(box2, pos), bottom, top);
            // Box contacts are never null, so ClosestToLine can compare them directly. On a tie
            // the higher character point wins.
            contact1 = Contact.ClosestToLine(Contact.ClosestToLine(contact2, contact3), contact1);
        }
        if (connectZAxis)
        {
            Contact contact2 = BoxCollision.GetContactBoxCharacter(Box.TransformBox(box3, pos), bottom, top);
            Contact contact3 = BoxCollision.GetContactBoxCharacter(Box.TransformBox(box4, pos), bottom, top);
            contact1 = Contact.ClosestToLine(Contact.ClosestToLine(contact2, contact3), contact1);
        }
        return contact1;
    }
}
