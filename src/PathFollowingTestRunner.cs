using UnityEngine;

/// <summary>
/// Test harness for path following that uses the first Remote and first Local characters as the
/// objective and the follower. It polls until both exist, then clicks alternate between teleporting
/// the follower to a start cell and the objective to a goal cell. Ctrl+click clears the block under
/// the clicked cell instead.
/// </summary>
public class PathFollowingTestRunner : MonoBehaviour
{
    public enum State
    {
        AwaitingStart,
        Ready
    }

    public State state = State.AwaitingStart;

    /// <summary>
    /// Both fields stay null until GetCharacter returns an actual GoapAgent for each team.
    /// </summary>
    GoapAgent objectiveCharacter;
    GoapAgent followingCharacter;

    public enum PickState
    {
        PickStart,
        PickGoal
    }

    public PickState pickState = PickState.PickStart;

    public Vector3 start;
    public Vector3 goal;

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

    private void UpdateAwaitingStartState()
    {
        objectiveCharacter = GetCharacter(Team.Remote);
        followingCharacter = GetCharacter(Team.Local);

        // If either slot is empty or not a GoapAgent, this is retried next frame.
        if (objectiveCharacter != null && followingCharacter != null)
        {
            InitializeCharacters();
            state = State.Ready;
        }
    }

    private void UpdateReadyState()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3i position = RaycastFromCameraToWorld();

            // Either Ctrl key turns the click into block deletion instead of a pick.
            bool deleteMode = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);

            if (!deleteMode)
            {
                switch (pickState)
                {
                    case PickState.PickStart:
                        start = position;
                        TeleportCharacter(followingCharacter, position);

                        // The follower stays halted after the start is placed, and it resumes only
                        // once a goal is chosen.
                        followingCharacter.stopActions = true;
                        teleportSource.pitch = 0.9f;
                        break;
                    case PickState.PickGoal:
                        goal = position;
                        TeleportCharacter(objectiveCharacter, position);

                        followingCharacter.stopActions = false;
                        teleportSource.pitch = 1.1f;
                        break;
                }
            }
            else
            {
                // This undoes the y+1 added in RaycastFromCameraToWorld, so the block that was
                // actually hit gets replaced by an empty DataBlock.
                position.y--;
                ServiceLocator.mapManager.SetBlockAndRebuild(position, new DataBlock());
                explosionSource.Play();
            }

            // Toggles 0 and 1 on every click, including delete clicks, so a deletion also advances
            // the pick order.
            pickState = (PickState)(1 - (int)pickState);
        }
    }

    private GoapAgent GetCharacter(Team team)
    {
        IGameCharacter character = ServiceLocator.simulation.enemyAwarenessManager[team, 0];
        // Returns null when the slot holds a character that is not a GoapAgent.
        return character as GoapAgent;
    }

    private void InitializeCharacters()
    {
        Debug.LogFormat("The characters are {0} and {1}", objectiveCharacter, followingCharacter);

        //Disable goap artificial intelligence
        objectiveCharacter.stopActions = true;
        followingCharacter.stopActions = true;

        // Gives the follower a very large view range and zero attack range. It also raises the
        // base cost of actions 0 and 2 to 100000.
        followingCharacter.stats.rangeOfView = 100000;
        ((AiEnemyAwarenessSensor)followingCharacter.sensor).UpdateViewRange(100000);
        followingCharacter.stats.rangeOfAttack = 0;
        followingCharacter.stats.actions[0].baseCost = 100000;
        followingCharacter.stats.actions[2].baseCost = 100000;
    }

    private void TeleportCharacter(GoapAgent character, Vector3 destination)
    {
        // HP is first reduced by maxHp and then set back to maxHp after the teleport and sound, so
        // the character ends at full health.
        character.TakeDamage(character.stats.maxHp);
        character.TeleportTo(destination);
        teleportSource.Play();
        character.stats.hp = character.stats.maxHp; 
    }

    private Vector3i RaycastFromCameraToWorld()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float maxDistance = 3000f;
        Vector3i hit, adjacentToFace;

        MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, maxDistance, out hit, out adjacentToFace, false);
        // Returns the cell directly above the block the ray hit, up to 3000 units away.
        hit.y++;

        return hit;
    }
}
