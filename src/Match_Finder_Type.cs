/// <summary>
/// Kind of match finder.
/// </summary>
public enum Match_Finder_Type
{
    Mock = 0,
    Photon
}
