// Stand-in for UnityEngine.UI's LayoutGroup and GridLayoutGroup (headless): components that can be enabled or disabled; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }
}
