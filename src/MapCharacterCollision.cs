using UnityEngine;

public static class MapCharacterCollision
{
    /// <summary>
    /// Three passes. Each searches again after the previous push, so up to three blocks resolve per
    /// move; a pass with no contact does not end the loop.
    /// </summary>
    public static void Collision(MapModel map, ICharacterCollider character)
    {
        //this way the character can never be directly in a wall, only on a ground.
        //process and repeat
        //3 is the biggest colliding blocks on the three directions
        for (int i = 0; i < 3; i++)
        {
            //check the closest contact to the character
            Vector3i blockPos = Vector3i.zero;
            Contact contact = GetClosestContact(map, character, ref blockPos);
            if(contact == null)
            {
                continue;
            }
            
            //make clean movement, move the character in 'steps'
            float fromY = character.position.y;
            float delta = (contact.blockPoint.y) - (fromY);
            // Taken before GetFloorY rewrites characterPoint, so it still points out of the block.
            Vector3 normal = contact.normal;
            // Contacts up to 1.15 above the feet, including any below them, push the character
            // straight up until the bottom sphere rests on the point.
            if (delta <= 1.15f)  //is this a 'step' ? true = 1.15 false=1.2
            {
                //y under step limit, move character up to point
                contact.characterPoint = GetFloorY(character, contact.blockPoint);
            }
            //set character data
            character.OnCollision(contact.characterPoint, normal, blockPos, character.position + contact.delta);
        }
    }

    /// <summary>
    /// Scans every cell in the capsule's bounds, inclusive of the rounded-up edge. blockPos
    /// receives the winning cell. Returns null when no contact lies within the radius.
    /// </summary>
    static Contact GetClosestContact(MapModel map, ICharacterCollider character, ref Vector3i blockPos)
    {
        Vector3 pos = character.position;

        //get all block inside character bounding box
        int minX = Mathf.FloorToInt(pos.x - character.radius);
        int minY = Mathf.FloorToInt(pos.y);
        int minZ = Mathf.FloorToInt(pos.z - character.radius);
        int maxX = Mathf.CeilToInt(pos.x + character.radius);
        int maxY = Mathf.CeilToInt(pos.y + character.height);
        int maxZ = Mathf.CeilToInt(pos.z + character.radius);

        //get the bottom/top sphere centers (assert: chider.height > 2*chider.radius)
        Vector3 bottom = character.GetBottomSphereCenter();
        float top = character.GetTopSphereCenter().y;

        //check each block for the closest contact
        Contact contact = null;
        for (int x = minX; x <= maxX; x++)
        {
            for (int y = minY; y <= maxY; y++)
            {
                for (int z = minZ; z <= maxZ; z++)
                {
                    Vector3i blockPosition = new Vector3i(x, y, z);
                    DataBlock block = map.GetBlock(blockPosition);
                    Contact contact2 = BlockCollision.GetContactBlockCharacter(block, blockPosition, bottom, top);
                    if(contact2 != null)
                    {
                        if(contact == null)
                        {
                            contact = contact2;
                            blockPos = blockPosition;
                            continue;
                        }
                        contact = Contact.ClosestToLine(contact, contact2);
                        // Reference comparison tells whether the new block won.
                        if(contact2 == contact)
                        {
                            blockPos = blockPosition;
                        }
                    }
                }
            }
        }

        if (contact == null)
        {
            return null;
        }

        //move point
        return Contact.MovePointToCapsuleEdge(character, contact);
    }

    /// <summary>
    /// Prevent clean steps from popping up.
    /// </summary>
    static Vector3 GetFloorY(ICharacterCollider character, Vector3 point)
    {
        // Point on the bottom sphere's lower surface straight above or below point. The horizontal
        // offset is under the contact distance, already under radius, so the root is real.
        // Example: radius 0.5, offset 0.3 gives 0.4 below the center.
        Vector3 sphere = character.GetBottomSphereCenter();
        float r = character.radius;
        //https://www.wolframalpha.com/input/?i=sphere+%3D+(sphereX+%2B+(radius+*+sin(2*pi*t)),+shereY+%2B+radius+*+cos(2*pi*t),+sphereZ),+y+%3D+pointY,+x+%3D+point.X+%2B+(sphereX+%2B+(radius+*+sin(2*pi*t)))+%2B+x,+%5Cleft(x-pointX+%5Cright)%5E2+%2B+(y+-+shereY)%5E2+%2B+(z+-+pointZ)%5E2+%3D+radius%5E2,+0+%3C+t+%3C+1
        float dx = sphere.x - point.x;
        float dz = sphere.z - point.z;
        float d = dx * dx + dz * dz;
        float s = Mathf.Sqrt(r * r - d);
        return new Vector3(point.x, sphere.y - s, point.z);
    }
}
