/// <summary>
/// Pairs a block of debug text with its step number.
/// </summary>
public class LargeDebugs
{
	public string text;
	public int step;

	public LargeDebugs(string _text, int _step) {
		this.text  =  _text;
		this.step  =  _step;
	}
}
