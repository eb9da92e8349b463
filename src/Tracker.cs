/*
 * Shows the local player's tracker object while the spell runs and hides it on the end step. The
 * object is looked up once and cached, whatever the caster's team.
 */
using UnityEngine;

public class Tracker : Spell
{
    private GameObject tracker;

    public void Execute(int _power, Team _team, bool _isEndStep, bool _isStartStep)
    {
        if(tracker == null){
            tracker = ServiceLocator.simulation.GetLocalPlayer().playerBody.transformReferences.tracker;
        }

        if (_isEndStep)
        {
            tracker.SetActive (false);
            return;
        }

        tracker.SetActive (true);
    }

    public SpellType GetSpellType()
    {
        return SpellType.Tracker;
    }
}
