// Stand-in for ControlFreak2's TouchButton: an on-screen touch button component (only enabled/disabled by the game; nothing is drawn).
namespace ControlFreak2
{
    public class TouchButton : UnityEngine.MonoBehaviour
    {
    }
}
