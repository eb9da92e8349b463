/*
 * Visual holder for one spell type and team. Initialize instantiates the effect prefabs as
 * children. TurnEffects shows or hides them when the on state changes, and otherwise advances them
 * on each call while on. For Stun and SpellBlock, the effect layers are copied from a player's
 * transform.
 */
using UnityEngine;
public class SpellBody: MonoBehaviour
{
    bool isOn;
    public SpellType spellType;
    public Team team;

    ParticleEffectCall[] effectsToCall;

    public void Initialize(Team _team, ParticleEffectCall[] _effects, SpellType _spellType)
    {
        team = _team;
        spellType = _spellType;
        // The effects are copies, so the prefab array passed in is not kept.
        effectsToCall = new ParticleEffectCall[_effects.Length];

        for (int i = 0; i < effectsToCall.Length; i ++)
        {
            // Each copy starts at this body's position with the prefab's own rotation, parented to
            // the body.
            effectsToCall[i] = Instantiate(_effects[i], this.transform.position, _effects[i].transform.rotation, this.transform);

            //change layers
            if (ServiceLocator.spellService.IsInvertedSpell(_spellType))
            {
                Transform _localPlayer;
                // The layer comes from the player for _team. For inverted spells, SpellService
                // passes the casting team here, not the player the body is parented to.
                if (_team == Team.Local)
                {
                    _localPlayer = ServiceLocator.simulation.GetLocalPlayer().mesh.transform.parent;
                }
                else
                {
                    _localPlayer = ServiceLocator.simulation.GetRemotePlayer().mesh.transform.parent;
                }

                if(_localPlayer != null)
                    effectsToCall[i].gameObject.layer = _localPlayer.transform.gameObject.layer;

                //Iterate chilren to change layer
                for (int j = 0; j < effectsToCall[i].gameObject.transform.childCount; j++)
                {
                    GameObject _childOfParticle = effectsToCall[i].gameObject.transform.GetChild(j).gameObject;
                    _childOfParticle.layer = effectsToCall[i].gameObject.layer;

                    for (int k = 0; k < _childOfParticle.transform.childCount; k++)
                    {
                        GameObject _childOfParticleBis = _childOfParticle.transform.GetChild(k).gameObject;
                        _childOfParticleBis.layer = effectsToCall[i].gameObject.layer;
                    }

                }
            }

        }
    }

    public void TurnEffects (bool _On,float _delta)
    {
        // With the state unchanged, a body that is on advances its effects and a body that is off
        // does nothing. A call that changes the state only toggles visibility, with no Move.
        if(isOn == _On)
        {
            if (isOn) MoveEffects(_delta);

            return;
        }

        isOn = _On;

        for (int i = 0; i < effectsToCall.Length; i++)
        {
            if (effectsToCall[i] != null)
                effectsToCall[i].Activate(_On);
        }
    }

    void MoveEffects(float _delta)
    {
        for (int i = 0; i < effectsToCall.Length; i++)
        {
            effectsToCall[i].Move(_delta);
        }
    }

    public bool areEffectsOn()
    {
        return isOn;
    }

}
