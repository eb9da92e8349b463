/// <summary>
/// Holds a ray height and two block counts, all set once by the constructor; ToString prints all
/// three on one line.
/// </summary>
public class PlaceUnitSystemValues
{
    public float heightForRay;
    public int blocksToCheckAbove;
    public int blocksToCheckAround;
    public PlaceUnitSystemValues(float _heightForRay, int _blocksToCheckAbove, int _blocksToCheckAround)
    {
        heightForRay = _heightForRay;
        blocksToCheckAbove = _blocksToCheckAbove;
        blocksToCheckAround = _blocksToCheckAround;
    }

    public override string ToString()
    {
        return $"HeightForRay:{heightForRay} / blocksToCheckAbove:{blocksToCheckAbove} / blocksToCheckAround:{blocksToCheckAround}";
    }
}
