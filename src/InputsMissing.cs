/// <summary>
/// Holds a batch of missing input steps plus a countdown to re-request them.
/// </summary>
public class InputsMissing
{
	public ushort[] stepsMissing;
	public ushort stepsToAskAgain  =  10;

	public InputsMissing(ushort[] _steps) {
		this.stepsMissing  =  _steps;
	}
}
