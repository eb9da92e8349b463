/*
 * Effect with no motion; it only shows and hides with its SpellBody.
 */
using UnityEngine;

public class ParticleEffect_Stay : ParticleEffectCall
{


}
