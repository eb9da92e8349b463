/// <summary>
/// A per-object network transport that can sync the object's transform position and rotation.
/// </summary>
public interface MessageManager
{
    bool isMine();
    bool shouldUpdatePosition();
    void updatePositionValue(bool val);
    bool shouldUpdateRotation();
    void updateRotationValue(bool val);
    void SetVirtualComunicationComponent();
}
