// Stand-in for SpriteParticleEmitter's UIParticleRenderer (headless): a behaviour that can be enabled or disabled; nothing is drawn.
using UnityEngine;

namespace SpriteParticleEmitter
{
    public class UIParticleRenderer : MonoBehaviour
    {
    }
}
