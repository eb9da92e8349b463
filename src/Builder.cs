/*
 * Lets a player edit the voxel map, but only in offline mode. Each frame it casts a ray from the
 * child camera and outlines the hit block with a cursor object. Left click removes the block;
 * right click toggles a door or places the selected block. Either Control key logs light values.
 * GetCursor supplies the hit cell and the cell before it, GetBlockBounds sizes the outline, and
 * GetBlockDirection orients placed blocks.
 */
using UnityEngine;

public class Builder : MonoBehaviour
{
	public GameObject cursor;
	new private Transform camera;

	internal Block selectedBlock;

	public bool monitorCursor;
	public Vector3 cursorPosition;
	public string voxelIdAtCursor;

	void Start()
	{
		camera = GetComponentInChildren<Camera>().transform;

		// The serialized cursor is replaced by a scene instance of itself, so Update moves and
		// shows that copy.
		cursor = Instantiate(cursor);
	}

	void Update()
	{
		if (!PhotonNetwork.offlineMode)
		{
			return;
		}

		if (ControlFreak2.CFCursor.visible)
		{
			cursor.SetActive(false);
			return;
		}

		var map = ServiceLocator.map;
		var mapManager = ServiceLocator.mapManager;

		Vector3i pos, prevPos;
		var hitBlock = GetCursor(out pos, out prevPos);

		if (monitorCursor)
		{
			cursorPosition = new Vector3(pos.x, pos.y, pos.z);

			string v1 = string.Empty;
			if (hitBlock.block != null)
			{
				v1 = hitBlock.block.DebugDetails(hitBlock);
			}

			voxelIdAtCursor = string.Format("{0}:{1} - {2} {3}", hitBlock.blockID, hitBlock.data, hitBlock, v1);
		}

		cursor.SetActive(!hitBlock.IsEmpty());

		if (!hitBlock.IsEmpty())
		{
			Box b = GetBlockBounds(hitBlock, pos);

			cursor.transform.position = b.center;
			// Slightly larger than the block so the outline encloses its faces.
			cursor.transform.localScale = b.size + Vector3.one * 0.02f;
		}

		if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.LeftControl) && !hitBlock.IsEmpty())
		{
			// Left Control reads light at prevPos, the open cell in front of the hit face; Right
			// Control below reads the hit cell itself.
			int hp = DirectSunLightmap.instance.GetLight(prevPos);
			int sp = SunLightmap.instance.GetIndirectLight(prevPos);
			int gp = GlowLightmap.instance.GetLight(prevPos);
			Debug.Log(string.Format("Sun: {0} {1}  Glow: {2}", hp, sp, gp));
		}

		if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.RightControl) && !hitBlock.IsEmpty())
		{
			string n = map.GetBlock(pos).ToString();
			int hp = DirectSunLightmap.instance.GetLight(pos);
			int sp = SunLightmap.instance.GetIndirectLight(pos);
			int gp = GlowLightmap.instance.GetLight(pos);
			Debug.Log(string.Format("{0} Sun: {1} {2}  Glow: {3}", n, hp, sp, gp));
		}

		if (ControlFreak2.CF2Input.GetMouseButtonDown(1) && hitBlock.block is DoorBlock)
		{
			DoorBlock.Toggle(pos);
			// Clearing the hit stops the placement branch below from also running on the same
			// right click.
			hitBlock = new DataBlock();
		}

		if (ControlFreak2.CF2Input.GetMouseButtonDown(0) && !hitBlock.IsEmpty())
		{
			mapManager.SetBlockAndRebuild(pos, new DataBlock());
		}

		if (ControlFreak2.CF2Input.GetMouseButtonDown(1) && !hitBlock.IsEmpty() && selectedBlock != null)
		{
			var prevBlock = map.GetBlock(prevPos);

			// A solid block may only go where this editor's character does not touch the cell.
			// Non-solid blocks can go anywhere.
			bool expr1 = !selectedBlock.IsSolid() || BoxCollision.GetContactBlockCharacter(prevPos, GetComponent<CharacterCollider>()) == null;
			bool expr2 = !prevBlock.IsSolid();

			if (expr1 && expr2)
			{
				// The negated forward vector points back at the player, so the placed block faces
				// them.
				var dir = GetBlockDirection(-transform.forward);
				var block = selectedBlock.Create(dir);

				mapManager.SetBlockAndRebuild(prevPos, block);
			}
		}
	}

	static Box GetBlockBounds(DataBlock block, Vector3i pos)
	{
		if (block.block is MeshBlock)
		{
			var mesh = (MeshBlock)block.block;
			var dir = block.direction;

			return Box.TransformBox(mesh.bounds, pos, dir);
		}

		if (block.block is DoorBlock)
		{
			// Doors span several cells, so the outline uses the main part's position and final
			// direction.
			DoorBlock.GetMainPart(ref block, ref pos);
			var dir = DoorBlock.GetFinalBlockDirection(block);
			return Box.TransformBox(DoorBlock.box, pos, dir);
		}

		// Fallback bounds are the full unit cell.
		return Box.MinMax(pos, pos + Vector3i.one);
	}

	DataBlock GetCursor(out Vector3i pos, out Vector3i prevPos)
	{
		Ray ray = new Ray(camera.position, camera.forward);

		bool pickFluid = false;

		var r = MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, 10f, out pos, out prevPos, pickFluid);

		// For a hit that is neither solid nor fluid, placement targets the hit cell itself instead
		// of the cell before it.
		if (!r.IsSolid() && !r.IsFluid())
		{
			prevPos = pos;
		}

		return r;
	}

	static BlockDirection GetBlockDirection(Vector3 dir)
	{
		// Picks the dominant horizontal axis, with ties going to z, and ignores y; for example
		// (0.3, 0, -0.8) gives Backward.
		if (Mathf.Abs(dir.z) >= Mathf.Abs(dir.x))
		{
			return (dir.z >= 0f) ? BlockDirection.Forward : BlockDirection.Backward;
		}
		else
		{
			return (dir.x >= 0f) ? BlockDirection.Right : BlockDirection.Left;
		}
	}
}
