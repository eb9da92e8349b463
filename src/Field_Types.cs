/// <summary>
/// The kind of field a movement test scenario starts on (every kind loads the flat test map).
/// </summary>
public enum Field_Types
{
    Flat
}
