// Stand-in for UnityEngine's CanvasGroup and CanvasRenderer (headless): they hold alpha/interactable/blocksRaycasts and cull; nothing is drawn.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    public sealed class CanvasRenderer : Component
    {
        [SerializeField]
        private bool m_Cull;

        public bool cull
        {
            get { return m_Cull; }
            set { m_Cull = value; }
        }
    }
}
