/*
 * Handles spell casting and playback inside the simulation step. A local cast checks and starts
 * cooldowns and stays pending until GetActiveSpellDataAndSendIt turns it into a SpellMessage for a
 * step and activates it locally. Remote messages are activated through CastRemoteSpell. Activation
 * reuses or builds a pooled SpellBody per spell type and team and records an ActiveSpellData
 * window of steps. Each Step advances cooldowns unless rewinding, then runs every spell whose
 * window contains the step, using this service's own RandomManager state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SpellService : Steppable, ProvidesChecksumDiagnostics, Snapshotable
{
    private CardDatabase cardData;

    /// <summary>
    /// Entries are only ever added here; isActive filters them by step.
    /// </summary>
    private List<ActiveSpellData> activeSpells = new List<ActiveSpellData>();

    public List<CoolDownSpells> coolDownForSpells = new List<CoolDownSpells>();

    /// <summary>
    /// One body per spell type and casting team, reused across casts.
    /// </summary>
    List<SpellBody> spellPool = new List<SpellBody>();

    public int spellsCastedLocal = 0;
    public int spellsCastedRemote = 0;

    public SpellService()
    {
        cardData = ServiceLocator.cardDatabase;
    }

    /// <summary>
    /// Pending local cast waiting to be sent; None means nothing is pending.
    /// </summary>
    SpellType castedSpell = SpellType.None;
    int castedSpellLevel = 0;

    /// <summary>
    /// Global cooldown in steps after any local cast, separate from each spell's own cooldown.
    /// </summary>
    public const int stepsForCoolDown = 20;

    public int GetStepsForCoolDown
    {
        get
        {
            return stepsForCoolDown;
        }
    }

    /// <summary>
    /// Counts down on every non-rewinding step and can go negative; only values above zero block
    /// casting.
    /// </summary>
    public int stepsLeftToBeAbleToCast = 0;

    public RandomManager randomManager;

    public SpellCardData CastSpell(SpellType _spell)
    {

        // Returns null when blocked, so callers must check before using the card data.
        if (IsCoolDownNotReady(_spell))
        {
            return null;
        }

        spellsCastedLocal++;

        stepsLeftToBeAbleToCast = stepsForCoolDown;
        SpellCardData _spelData = cardData.GetSpellCard(_spell);
        // The per-spell cooldown length comes from the card's current level; for example, level 1
        // uses stepsOfCoolDown[1].
        coolDownForSpells.Add(new CoolDownSpells(_spelData.stepsOfCoolDown[_spelData.currentLevel], _spell));
        castedSpell = _spell;
        castedSpellLevel = _spelData.currentLevel;

        return _spelData;
    }

    public void CastRemoteSpell(SpellMessage _spellMsg)
    {
        spellsCastedRemote ++;

        // Remote Tracker casts are counted but never activated on this side.
        if(_spellMsg.spellType == SpellType.Tracker)
        {
            return;
        }
        InstantiateSpell(_spellMsg, Team.Remote);
    }

    public SpellMessage GetActiveSpellDataAndSendIt(int step)
    {
        // With nothing pending, this returns a None message with level 0.
        if (castedSpell == SpellType.None)
            return new SpellMessage(SpellType.None, step, 0);

        SpellMessage s = new SpellMessage(castedSpell, step, castedSpellLevel);
        // The local copy starts at the same step as the sent message, and the pending cast is
        // cleared so it is sent only once.
        InstantiateSpell(s, Team.Local);
        castedSpellLevel = 0;
        castedSpell = SpellType.None;
        return s;
    }

    void InstantiateSpell(SpellMessage _spellMsg, Team team)
    {
        SpellCardData _spellData = cardData.GetSpellCard(_spellMsg.spellType);
        int _level = _spellMsg.levelOfSpell;

        SpellType _type = _spellData.spellType;

        // When a body is reused, the message's level only changes duration and power; its effects
        // stay as first built.
        SpellBody _spellBodyAux = CheckIfSpellIsOnPool(_type, team);
        if(_spellBodyAux == null)
        {
            _spellBodyAux = CreateObjectForSpell(team, _type);
            _spellBodyAux.Initialize(team, _spellData.Effects[_level].objects, _type);
            spellPool.Add(_spellBodyAux);
        }
        // The window runs from the activation step for stepsOfDuration[level] steps; step 100 with
        // 20 steps covers 100 to 119.
        ActiveSpellData _spellData_ = new ActiveSpellData(
            _spellMsg.stepOfActivation,
            _spellData.stepsOfDuration[_level],
            _type,
            team,
            _spellData.power[_level],
            _spellBodyAux
            );
        activeSpells.Add(_spellData_);
    }

    public SpellBody CheckIfSpellIsOnPool(SpellType _typeToCheck, Team _team)
    {
        for (int i = 0; i < spellPool.Count; i++) {

            if(spellPool[i].spellType == _typeToCheck && spellPool[i].team == _team)
            {
                return spellPool[i];
            }

        }
        return null;
    }

    SpellBody CreateObjectForSpell(Team team, SpellType _type)
    {
        // Stun and SpellBlock bodies are attached to the opposing player, while the pool still
        // keys them by the casting team.
        if (IsInvertedSpell(_type))
        {
            team = InvertTeam(team);
        }

        Transform _localPlayer;
        if (team == Team.Local)
        {
            _localPlayer = ServiceLocator.simulation.GetLocalPlayer().mesh.transform.parent;
        }
        else
        {
            _localPlayer = ServiceLocator.simulation.GetRemotePlayer().mesh.transform.parent;
        }

        GameObject _spellParent = new GameObject("Spell_" + _type.ToString());
        _spellParent.transform.parent = _localPlayer;
        _spellParent.transform.localPosition = new Vector3(0, 0, 0);
        // Placed at the player's local origin, so the effects follow that player.
        return _spellParent.AddComponent<SpellBody>();

    }

    public bool IsInvertedSpell(SpellType _type)
    {
        if(_type == SpellType.Stunt || _type == SpellType.SpellBlock)
        {
            return true;
        }
        return false;
    }

    Team InvertTeam(Team _t)
    {
        if (_t == Team.Local)
        {
            return Team.Remote;
        }
        return Team.Local;
    }

    public bool IsCoolDownNotReady(SpellType _spell)
    {
        // The global cooldown blocks every spell; otherwise a spell stays blocked while any entry
        // for it remains.
        if (stepsLeftToBeAbleToCast > 0)
        {
            return true;
        }

        for (int i = 0; i < coolDownForSpells.Count; i++)
        {
            if (coolDownForSpells[i].spell == _spell)
            {
                return true;
            }
        }
        return false;
    }

    void AdvanceCooldown()
    {
        stepsLeftToBeAbleToCast--;

        // Walks backward so RemoveAt does not skip an entry. An entry is removed once it reaches
        // 0, so a cooldown of 3 clears after three steps.
        for (int i = coolDownForSpells.Count - 1; i >= 0; i--)
        {
            coolDownForSpells[i].stepsToFinish--;

            if (coolDownForSpells[i].stepsToFinish <= 0)
            {
                coolDownForSpells.RemoveAt(i);
            }
        }
    }

    public int CountOfSpellList()
    {
        return this.activeSpells.Count;
    }

    public int NumberOfCurrentActiveSpellsOnSpecificStep(int _step)
    {
        int _count = 0;
        for (int i = 0; i< this.activeSpells.Count; i++)
        {
            if (this.activeSpells[i].isActive(_step, 0))
            {
                _count++;
            }
        }
        return _count;
    }

    public int NumberOfSpellsInCoolDown()
    {
        return this.coolDownForSpells.Count;
    }

    public int NumberOfSpellBodies()
    {
        return spellPool.Count;
    }

    public void SetRandomSeed()
    {
        ServiceLocator.simulation.randomManager.SetMyRandom(); //check global seed for safety purpose

        int r = UnityEngine.Random.Range(0,9999999);
        randomManager = new RandomManager(r);
    }

    public void Step(int step, float dt)
    {
        if(randomManager == null)
        {
            SetRandomSeed();
        }
        // SetMyRandom and SaveMyRandom bracket the spell updates so they use and keep this
        // service's own random state.
        randomManager.SetMyRandom();

        // Skipped while rewinding, so replayed steps do not shorten cooldowns again.
        if (!ServiceLocator.simulation.isRewinding()) AdvanceCooldown();

        for (int i = 0; i < activeSpells.Count; i++)
        {
            if (activeSpells[i].isActive(step, dt))
            {
                activeSpells[i].CallSpell(dt, step);
            }
        }
        randomManager.SaveMyRandom();
    }

    public Snapshot CreateSnapshot()
    {
        if(randomManager == null)
        {
            SetRandomSeed();
        }
        // The snapshot holds only the random manager's state; active spells, cooldowns and bodies
        // are not part of it.
        return randomManager.CreateSnapshot();
    }

    public void RestoreSnapshot(Snapshot snapshot, int step)
    {
        randomManager.RestoreSnapshot(snapshot, step);
    }


    /// <summary>
    /// A fixed value, so spell state does not change the simulation checksum.
    /// </summary>
    public int CreateChecksum()
    {
        return 10;
    }

    public string GetName()
    {
        return "Spell Service";
    }

    public string ProvideChecksumDiagnostics(int indentationLevel)
    {
        var sb = new StringBuilder();
        var indent = indentationLevel.ToIndent();

        sb.AppendFormat("{0}{1} active spells:\n", indent, activeSpells.Count);
        for (int i = 0; i < activeSpells.Count; i++)
        {
            sb.AppendFormat("{0}- {1}\n", indent, activeSpells[i]);
        }

        sb.AppendFormat("//{0}{1} cooldown spells.\n", indent, coolDownForSpells.Count);

        sb.AppendFormat("//{0}local spells cast: {1}; remote: {2}\n", indent, spellsCastedLocal, spellsCastedRemote);

        return sb.ToString();
    }

    /// <summary>
    /// One activation of a spell over the steps from its start up to, but not including, its end,
    /// with its own Spell instance.
    /// </summary>
    class ActiveSpellData
    {
        int stepWhereStarted;
        int stepWhereShouldEnd;
        Team side;
        Spell spell;
        int power;
        SpellBody spellBody;

        public bool isActiveNow;

        public ActiveSpellData(int _startStep, int _duration, SpellType _type, Team _side, int _power, SpellBody _spellBody)
        {
            stepWhereStarted = _startStep;
            stepWhereShouldEnd = _startStep + _duration;

            power = _power;
            spellBody = _spellBody;

            // A zero duration still gets one active step; start 100 then ends at 101.
            if (stepWhereStarted == stepWhereShouldEnd)
                stepWhereShouldEnd++;

            spell = GetSpellScript.GetSpellByType(_type);

            side = _side;
        }

        public override string ToString()
        {
            return string
                .Format("{0} Spell {1} pwr {2}; steps {3}-{4}; {5} now",
                side, spell, power, stepWhereStarted, stepWhereShouldEnd,
                this.isActiveNow ? "active" : "inactive");
        }

        public bool isActive(int _step, float _delta)
        {
            if (_step < stepWhereShouldEnd && _step >= stepWhereStarted)
            {
                return true;
            }
            return false;
        }

        public SpellType CallSpell(float _delta, int _step)
        {

            bool _first = _step == stepWhereStarted;
            // The last step in the window is the end step: effects turn off and Execute gets
            // isEndStep true, so a 100 to 120 window ends on step 119. In a one-step window, the
            // first step and the end step coincide.
            this.isActiveNow = !(_step == stepWhereShouldEnd - 1);
            spellBody.TurnEffects(isActiveNow, _delta);

            spell.Execute(power, side, !isActiveNow, _first);
            return spellBody.spellType;
        }

        public int GetHash()
        {
            // Weighted sum of the window bounds, the power and the spell type's hash.
            int _hash = (stepWhereShouldEnd * 23) +
                (stepWhereStarted * 47) + 
                (power * 109) + 
                (spell.GetSpellType().GetHashCode());

            return _hash;
        }


        public SpellType getSpellType()
        {
            return this.spellBody.spellType;
        }

        public Team getTeam()
        {
            return this.side;
        }
    }
}
