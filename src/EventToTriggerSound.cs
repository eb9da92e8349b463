/// <summary>
/// Two trigger events, OnEnable (0) and OnClick (1), numbered in declaration order.
/// </summary>
public enum EventToTriggerSound
{
    OnEnable,
    OnClick
}
