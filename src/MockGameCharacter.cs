/// <summary>
/// Two IGameCharacter implementations that have no behaviour. NullGameCharacter is a dead, typeless
/// character at the origin whose actions do nothing and whose sensor drops every report.
/// MockGameCharacter holds settable state in the same shape. Neither steps, both return a checksum
/// of 0 and null hit boxes, and creating a snapshot throws, so a snapshotting loop that includes
/// them fails.
/// </summary>
public class NullGameCharacter : IGameCharacter, Steppable, Snapshotable {
	readonly IEnemyAware nullSensor = new NullEnemyAwareness();
	public NullGameCharacter() {
	}

	public bool isAlive => false;

	public EnemyType characterType => EnemyType.Null;

	public byte gameCharacterId { get; set; }

	public UnityEngine.Vector3 position => UnityEngine.Vector3.zero;

	public IEnemyAware sensor => nullSensor;

	public void TakeDamage(StrStats _damage) {
	}

	public UnityEngine.Vector3 GetShootingAtPosition() {
		return UnityEngine.Vector3.zero;
	}

	public AABB GetHeadBox() {
		return null;
	}

	public AABB GetBodyBox() {
		return null;
	}

	public bool isSteppable {
		get {
			return false;
		}
	}

	public void Step(int step, float dt) {
	}

	public Snapshot CreateSnapshot() {
		throw new System.NotSupportedException();
	}

	public void RestoreSnapshot(Snapshot snapshot, int step) {
	}

	public int CreateChecksum() {
		return 0;
	}
	public string GetName() {
		return "NullGameCharacter";
	}

	public void TeleportTo(UnityEngine.Vector3 position) {
	}

	public IGameCharacterStats unitStats {
		get {
			return null;
		}
	}
}

public class MockGameCharacter : IGameCharacter, Steppable, Snapshotable {
	/// <summary>
	/// The character is alive unless told otherwise, and a null sensor is replaced by a
	/// NullEnemyAwareness, so sensor is never null.
	/// </summary>
	public MockGameCharacter(EnemyType _type, UnityEngine.Vector3 _position, IEnemyAware _sensor = null, bool _isAlive = true) {
		isAlive = _isAlive;
		characterType = _type;
		position = _position;
		sensor = _sensor ?? new NullEnemyAwareness();
	}

	public bool isAlive { get; set; }

	public EnemyType characterType { get; set; }

	public byte gameCharacterId { get; set; }

	public UnityEngine.Vector3 position { get; set; }

	public IEnemyAware sensor { get; set; }

	public void TakeDamage(StrStats _damage) {
	}

	public bool isSteppable {
		get {
			return false;
		}
	}

	public void Step(int step, float dt) {
	}

	public Snapshot CreateSnapshot() {
		throw new System.NotSupportedException();
	}

	public void RestoreSnapshot(Snapshot snapshot, int step) {
	}

	public int CreateChecksum() {
		return 0;
	}
	public string GetName() {
		return "MockGameCharacter";
	}

	public UnityEngine.Vector3 GetShootingAtPosition() {
		// Aim point is 1.5 units above the stored position and follows TeleportTo.
		return position + UnityEngine.Vector3.up * 1.5f;
	}

	public AABB GetHeadBox() {
		return null;
	}

	public AABB GetBodyBox() {
		return null;
	}
	public void TeleportTo(UnityEngine.Vector3 _position) {
		position = _position;
	}

	public IGameCharacterStats unitStats {
		get {
			return null;
		}
	}
}
