/*
 * Sets up a two-unit duel for manual testing. Each frame Update works by state. While the state is
 * AwaitingStart, it looks up the first remote-team and first local-team agents. Once both exist,
 * it freezes them and switches to Ready. In Ready, a left click or Q toggles the team-A unit
 * between placed and killed: placing teleports it to the point under the cursor and restores full
 * HP. A middle click or W does the same for team B. Both units stay frozen until both are placed.
 */
using UnityEngine;

public class AITestRunner : MonoBehaviour
{
    public bool resetUnits;

    public enum State
    {
        AwaitingStart,
        Ready
    }

    public State state;

    private GoapAgent teamAUnit;
    private GoapAgent teamBUnit;

    private bool unitAPlaced;
    private bool unitBPlaced;

    public Vector3 teamAUnitPosition;
    public Vector3 teamBUnitPosition;

    public AudioSource teleportSource;
    public AudioSource explosionSource;

    void Update()
    {
        switch (state)
        {
            case State.AwaitingStart:
                UpdateAwaitingStartState();
                break;

            case State.Ready:
                UpdateReadyState();
                break;
        }
    }

    void UpdateAwaitingStartState()
    {
        // Team A is the Remote team's entry at index 0 and team B is the Local team's. If either
        // lookup yields null, the state stays AwaitingStart and the lookup repeats next frame.
        teamAUnit = GetCharacter(Team.Remote);
        teamBUnit = GetCharacter(Team.Local);

        if (teamAUnit != null && teamBUnit != null)
        {
            InitializeCharacters();
            state = State.Ready;
        }
    }

    private void UpdateReadyState()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Q))
        {
            if (!unitAPlaced)
            {
                var target = RaycastFromCameraToWorld();
                teamAUnitPosition = target;
                TeleportCharacter(teamAUnit, target);

                // Placing either unit freezes both, so a new placement never starts while the
                // units are acting.
                teamAUnit.stopActions = true;
                teamBUnit.stopActions = true;
                // Team-A teleports play at pitch 0.9 and team-B teleports at 1.1; the pitch is set
                // after Play has already been called in TeleportCharacter.
                teleportSource.pitch = 0.9f;
                teamAUnit.stats.hp = teamAUnit.stats.maxHp;

            }
            else
            {
                // A press while the unit is placed deals damage equal to its current HP.
                teamAUnit.TakeDamage(teamAUnit.stats.hp);
            }

            // The flag flips on every press, so presses alternate between placing and removing the
            // unit.
            unitAPlaced = !unitAPlaced;

            // Actions resume only when both flags are true. For example, with A placed and B not,
            // both stay stopped.
            if (unitAPlaced && unitBPlaced)
            {
                teamBUnit.stopActions = false;
                teamAUnit.stopActions = false;
            }
        }

        if (Input.GetMouseButtonDown(2) || Input.GetKeyDown(KeyCode.W))
        {
            if (!unitBPlaced)
            {
                var target = RaycastFromCameraToWorld();

                teamBUnitPosition = target;

                TeleportCharacter(teamBUnit, target);

                teamBUnit.stopActions = true;
                teamAUnit.stopActions = true;
                teleportSource.pitch = 1.1f;
                teamBUnit.stats.hp = teamBUnit.stats.maxHp;
            }
            else
            {
                teamBUnit.TakeDamage(teamBUnit.stats.hp);
            }

            unitBPlaced = !unitBPlaced;
            if (unitAPlaced && unitBPlaced)
            {
                teamBUnit.stopActions = false;
                teamAUnit.stopActions = false;
            }
        }

    }

    GoapAgent GetCharacter(Team team)
    {
        // Yields null when the entry is not a GoapAgent, which keeps UpdateAwaitingStartState
        // waiting.
        var character = ServiceLocator.simulation.enemyAwarenessManager[team, 0];
		return (character as GoapAgent);
    }

    void InitializeCharacters()
    {
        Debug.LogFormat("The characters are {0} and {1}", teamAUnit, teamBUnit);
        teamAUnit.stopActions = true;
        teamBUnit.stopActions = true;
    }

    void TeleportCharacter(GoapAgent character, Vector3 destination)
    {
        character.TeleportTo(destination);
        teleportSource.Play();
    }

    private Vector3i RaycastFromCameraToWorld()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float maxDistance = 3000.0f;
        bool drawDebugRay = false;
        Vector3i loc, normal;

        MapRayIntersection.Raycast(
            ServiceLocator.mapModel, ray, maxDistance,
            out loc, out normal, drawDebugRay);

        // The returned cell is one above the hit location on y.
        loc.y += 1;
        return loc;
    }
}
