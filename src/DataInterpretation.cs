/// <summary>
/// How an imported block's data value is read. The NeedMoreInformation bit marks blocks that also
/// need the data of the block above (a door's lower half).
/// </summary>
public enum DataInterpretation
{
    SubtypeValue = 0,
    Stairs = 1,
    Door = 2,
    NeedMoreInformation = 4,
    StairSubtypeFirstHalf = 8 | NeedMoreInformation
}
