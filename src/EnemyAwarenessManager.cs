/*
 * Keeps up to six characters per team in a two-by-six grid and, each time CalculateEnemyAwareness
 * runs, feeds every character's sensor what it perceives of the others. Cross-team pairs get a
 * distance and a map raycast line-of-sight test, and same-team pairs get a distance only. Slots
 * start as NullGameCharacter placeholders and are filled through AddCharacter or the indexer,
 * which also tracks how many slots each team uses. Character ids come from team and slot, with
 * player 1's side numbered from 10 and player 2's from 20 on both clients. Stepping, snapshots and
 * checksums walk all slots with player 1's side first at each index, so the order does not depend
 * on which client runs it.
 */
using System.Text;
using UnityEngine;

public class EnemyAwarenessManager : Steppable, ProvidesChecksumDiagnostics, Snapshotable
{
    public const int MaxCharactersPerTeam = 6;
    /// <summary>
    /// With six per team, ids 10 to 15 belong to player 1's side and 20 to 25 to player 2's side;
    /// any other id makes CharacterIdToTeamAndIndex throw.
    /// </summary>
    public const int FirstCharacterIdOnTeam1 = 10;
    public const int FirstCharacterIdOnTeam2 = 20;
    public static bool USE_COLLIDER_OFFSETS_PER_ANIMATION = false;

    /// <summary>
    /// Indexed by team index, then slot; the constructor fills every slot with a placeholder so the
    /// loops below can read any slot without null checks.
    /// </summary>
    private readonly IGameCharacter[,] characters;
    /// <summary>
    /// Per team, one past the highest slot ever assigned; it only grows, so slots below it may
    /// still be placeholders.
    /// </summary>
    public readonly int[] charactersOnTeam = new int[2];

    public EnemyAwarenessManager()
    {
        characters = new IGameCharacter[2, MaxCharactersPerTeam];

        for (int t = 0; t < 2; t++)
        {
            for (int i = 0; i < MaxCharactersPerTeam; i++)
            {
                characters[t, i] = new NullGameCharacter();
            }
        }
    }

    /// <summary>
    /// Setting a slot raises that team's count to index + 1 when needed. Assigning slot 4 on an
    /// empty team makes the count 5 while slots 0 to 3 stay placeholders. An index of 6 or more
    /// fails in the array access.
    /// </summary>
    public IGameCharacter this[Team team, int index]
    {
        get { return characters[(int) team, index]; }
        set
        {
            int t = (int) team;
            characters[t, index] = value;
            var nowAtIndex = index + 1;
            if (nowAtIndex > charactersOnTeam[t])
            {
                charactersOnTeam[t] = nowAtIndex;
            }
        }
    }

    /// <summary>
    /// The int is cast to byte before the range check, so values above 255 wrap. On player 1's
    /// client, id 23 resolves to Team.Remote, slot 3.
    /// </summary>
    public IGameCharacter GetCharacter(int characterId)
    {
        Team team;
        int index;
        CharacterIdToTeamAndIndex((byte) characterId, out team, out index);
        return this[team, index];
    }

    /// <summary>
    /// Each cross-team pair is visited once, and CalculateAwarenessBetween informs both sensors, so
    /// every non-Void character hears of every non-Void opponent once per call. Player 1's side is
    /// the outer loop, which only sets the visiting order.
    /// </summary>
    public void CalculateEnemyAwareness()
    {
        int playerTeam = GetPlayer1TeamIndex();
        int opponentTeam = 1 - playerTeam;

        for (int playerIdx = 0; playerIdx < charactersOnTeam[playerTeam]; playerIdx++)
        {
            IGameCharacter playerCharacter = characters[playerTeam, playerIdx];

            if (playerCharacter.characterType == EnemyType.Void) continue;

            for (int opponentIdx = 0; opponentIdx < charactersOnTeam[opponentTeam]; opponentIdx++)
            {
                IGameCharacter opponentCharacter = characters[opponentTeam, opponentIdx];

                if (opponentCharacter.characterType == EnemyType.Void) continue;

                CalculateAwarenessBetween(playerCharacter, playerIdx, opponentCharacter, opponentIdx);
            }
        }

        // -- allies

        CalculateAllyAwareness(playerTeam);
        CalculateAllyAwareness(opponentTeam);
    }

    private void CalculateAllyAwareness(int team)
    {
        // IMPORTANT: Don't count anyone twice when calculating allies awareness, because the sensors auto-detect awareness of the same unit.
        // This is opposite to the case when calculating awareness between two different teams, where we have to call CalculateAwarenessBetween(c1, i1, c2, i2) for all combinations.
        for (int firstIdx = team, secondIdx = 0; secondIdx < charactersOnTeam[firstIdx]; secondIdx++)
        {
            var characterFirstIdx = characters[firstIdx, secondIdx];
            if (characterFirstIdx.characterType == EnemyType.Void)
                continue;

            for (int otherIdx = secondIdx + 1; otherIdx < charactersOnTeam[firstIdx]; otherIdx++)
            {
                var characterOtherIdx = characters[firstIdx, otherIdx];
                if (characterOtherIdx.characterType == EnemyType.Void)
                    continue;

                CalculateAllyAwarenessBetween(characterFirstIdx, secondIdx, characterOtherIdx, otherIdx);
            }
        }
    }

    /// <summary>
    /// Reports every non-Void character of _teamToCheck to one sensor, measuring from _position to
    /// the character's position rather than its shooting-at position. No raycast is made, and line
    /// of sight is always passed as false. The index given is the character's slot within that
    /// team.
    /// </summary>
    public void CalculateEnemyAwarenessForSpecificUnit(AiEnemyAwarenessSensor _sensor, Vector3 _position, int _teamToCheck)
    {
        for (int idx = 0; idx < charactersOnTeam[_teamToCheck]; idx++)
        {
            IGameCharacter enemyCharacter = characters[_teamToCheck, idx];

            if (enemyCharacter.characterType == EnemyType.Void) continue;

            Vector3 difference = enemyCharacter.position - _position;
            float distance = difference.magnitude.Rounded();

            bool los = false;

            _sensor.PerceiveEnemy(new EnemyPerceptionDetails(
                idx,
                enemyCharacter.isAlive,
                distance,
                enemyCharacter.characterType,
                enemyCharacter.gameCharacterId,
                los
            ));
        }
    }

    /// <summary>
    /// Builds a debug listing that covers only the counted slots of each team, using each
    /// character's ToString.
    /// </summary>
    private string OutputCharactersOnTeams()
    {
        var sb = new StringBuilder();
        for (int t = 0; t < 2; t++)
        {
            Team team = (Team) t;
            int charactersPerTeam = charactersOnTeam[t];
            sb.AppendFormat("Team {0} has {1} members.\n", team, charactersPerTeam);
            for (int b = 0; b < charactersPerTeam; b++)
            {
                sb.AppendFormat("- {0}\n", this[team, b]);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Both sensors get the same rounded distance and line-of-sight result, each with the other's
    /// slot index, so awareness is symmetric.
    /// </summary>
    private void CalculateAwarenessBetween(IGameCharacter c1, int i1, IGameCharacter c2, int i2)
    {
        Vector3 c1enemyPosition = c1.GetShootingAtPosition();
        Vector3 c2enemyPosition = c2.GetShootingAtPosition();
        float distance = Vector3.Distance(c1enemyPosition, c2enemyPosition).Rounded();

        bool los = DoesLineOfSightExist(c1enemyPosition, c2enemyPosition, distance);

        c1.sensor.PerceiveEnemy(new EnemyPerceptionDetails(i2, c2.isAlive, distance, c2.characterType, c2.gameCharacterId, los));
        c2.sensor.PerceiveEnemy(new EnemyPerceptionDetails(i1, c1.isAlive, distance, c1.characterType, c1.gameCharacterId, los));
    }

    /// <summary>
    /// Returns true when no map model is registered. Otherwise it casts from pos1 toward pos2
    /// within _distance and reports sight when the returned block is empty or not solid.
    /// </summary>
    private bool DoesLineOfSightExist(Vector3 pos1, Vector3 pos2, float _distance)
    {
        Ray fromPos1ToPos2 = new Ray(pos1, pos2 - pos1);

        MapModel mapModel = ServiceLocator.mapModel;
        if (mapModel == null)
        {
            return true;
        }

        DataBlock dataBlock = MapRayIntersection.Raycast(mapModel, fromPos1ToPos2, ref _distance);
        _distance = _distance.Rounded();

        return dataBlock.IsEmpty() || !dataBlock.IsSolid();
    }

    /// <summary>
    /// Measures between plain positions rather than shooting-at positions and does no raycast. Line
    /// of sight is always passed as false, and both sensors are told through PerceiveAlly.
    /// </summary>
    private void CalculateAllyAwarenessBetween(IGameCharacter c1, int i1, IGameCharacter c2, int i2)
    {
        Vector3 motion = c2.position - c1.position;
        float distance = motion.magnitude.Rounded();
        bool los = false;

        c1.sensor.PerceiveAlly(new EnemyPerceptionDetails(i2, c2.isAlive, distance, c2.characterType, c2.gameCharacterId, los));
        c2.sensor.PerceiveAlly(new EnemyPerceptionDetails(i1, c1.isAlive, distance, c1.characterType, c1.gameCharacterId, los));
    }

    /// <summary>
    /// Appends at the team's current count, so slots fill in order; the indexer then raises the
    /// count, and the id is derived from team and slot. A seventh add to one team throws from the
    /// array access.
    /// </summary>
    public void AddCharacter(IGameCharacter character, Team team)
    {
        int i = charactersOnTeam[(int) team];
        this[team, i] = character;
        character.gameCharacterId = TeamIdToGameCharacterId(team, i);
    }

    /// <summary>
    /// Tests a segment from the ray's origin over the given distance against the living characters
    /// of vulnerableTeam. It returns the character whose hit box lies nearest the origin, or null
    /// if none is hit. Unity's Ray keeps a normalized direction, so the segment is distance long.
    /// </summary>
    public IGameCharacter ClosestCharacterHitByRay(Ray ray, float distance, Team vulnerableTeam)
    {
        float closestDistance = float.MaxValue;
        IGameCharacter closestCharacter = null;

        LineSegment line = new LineSegment(ray.origin, ray.origin + ray.direction * distance);

        for (int idx = 0; idx < charactersOnTeam[(int) vulnerableTeam]; idx++)
        {
            IGameCharacter character = characters[(int) vulnerableTeam, idx];
            // Dead characters cannot be hit, even when their boxes overlap the segment.
            if (!character.isAlive) continue;

            AABB headBox = character.GetHeadBox();
            AABB bodyBox = character.GetBodyBox();

            // NOTE: always system priority to head shot over body..
            if (headBox.Overlaps(line))
            {
                // closestDistance holds a squared distance to the box position rather than to the
                // entry point. A body box is only tried when the head box misses, so each
                // character is counted once.
                float squareDistance = (headBox.position - line.start).sqrMagnitude;

                if (squareDistance < closestDistance)
                {
                    closestDistance = squareDistance;
                    closestCharacter = character;
                }
            }
            // check for body shots
            else if (bodyBox.Overlaps(line))
            {
                float squareDistance = (bodyBox.position - line.start).sqrMagnitude;

                if (squareDistance < closestDistance)
                {
                    closestDistance = squareDistance;
                    closestCharacter = character;
                }
            }
        }

        return closestCharacter;
    }

    /// <summary>
    /// Player 1's side is team index 0 on player 1's client and index 1 on player 2's client.
    /// </summary>
    private int GetPlayer1TeamIndex()
    {
        var player1TeamIndex = ServiceLocator.isPlayer1 ? 0 : 1;
        return player1TeamIndex;
    }

    /// <summary>
    /// Ids are numbered from player 1's view on both clients. On player 2's client, team index 1
    /// slot 2 is player 1's side and gets 12, while team index 0 slot 2 gets 22.
    /// </summary>
    public byte TeamIdToGameCharacterId(Team team, int indexWithinTeam)
    {
        var firstCharacterIdForAGivenTeam = FirstCharacterIdOnTeam2;
        var isLocalPlayerTeam = GetPlayer1TeamIndex() == (int) team;
        if (isLocalPlayerTeam)
            firstCharacterIdForAGivenTeam = FirstCharacterIdOnTeam1;

        return (byte)(firstCharacterIdForAGivenTeam + indexWithinTeam);
    }

    /// <summary>
    /// Inverse of TeamIdToGameCharacterId. On player 2's client the Local and Remote results are
    /// swapped, so id 21 gives Local, index 1.
    /// </summary>
    public void CharacterIdToTeamAndIndex(byte characterId, out Team team, out int indexWithinTeam)
    {
        var isLocalPlayer2 = !ServiceLocator.isPlayer1;
        if (characterId >= FirstCharacterIdOnTeam1 && characterId < FirstCharacterIdOnTeam1 + MaxCharactersPerTeam)
        {
            team = Team.Local;
            if (isLocalPlayer2)
            {
                team = Team.Remote;
            }

            indexWithinTeam = characterId - FirstCharacterIdOnTeam1;
            return;
        }

        if (characterId >= FirstCharacterIdOnTeam2 && characterId < FirstCharacterIdOnTeam2 + MaxCharactersPerTeam)
        {
            team = Team.Remote;
            if (isLocalPlayer2)
            {
                team = Team.Local;
            }
            indexWithinTeam = characterId - FirstCharacterIdOnTeam2;
            return;
        }

        // Any id outside both ranges, such as 16 or 26, ends here.
        throw new System.IndexOutOfRangeException();
    }

    /// <summary>
    /// Lists steppable characters, alternating player 1's and player 2's side at each slot index,
    /// in the same order Step uses.
    /// </summary>
    public string GetName()
    {
        var player1TeamIndex = GetPlayer1TeamIndex();
        var player2TeamIndex = 1 - player1TeamIndex;
        var sb = new System.Text.StringBuilder();
        sb.Append("EnemyAwareness: \n");
        for (int i = 0; i < MaxCharactersPerTeam; i++)
        {
            if (characters[player1TeamIndex, i].isSteppable) sb.Append(characters[player1TeamIndex, i].GetName() + "\n");
            if (characters[player2TeamIndex, i].isSteppable) sb.Append(characters[player2TeamIndex, i].GetName() + "\n");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Steps all six slots of both sides regardless of the counts and skips non-steppable ones. At
    /// each slot index player 1's side goes first, so both clients step characters in the same
    /// order.
    /// </summary>
    public void Step(int step, float dt)
    {
        var player1TeamIndex = GetPlayer1TeamIndex();
        var player2TeamIndex = 1 - player1TeamIndex;
        for (int i = 0; i < MaxCharactersPerTeam; i++)
        {
            if (characters[player1TeamIndex, i].isSteppable) characters[player1TeamIndex, i].Step(step, dt);
            if (characters[player2TeamIndex, i].isSteppable) characters[player2TeamIndex, i].Step(step, dt);
        }
    }

    /// <summary>
    /// Maps Remote to team index 1 and any other value to 0, whichever player this client is.
    /// Player and Void types are skipped, and every other character is cast to GoapAgent before
    /// SetSpellEffect.
    /// </summary>
    public void SetEffectToTeamAIs(Team _team, bool _on, SpellType _spell, int _power)
    {
        int teamIndex = 0;
        if (_team == Team.Remote)
            teamIndex = 1;

        for (int idx = 0; idx < MaxCharactersPerTeam; ++idx)
        {
            var ch = characters[teamIndex, idx];
            if (ch.characterType == EnemyType.Player || ch.characterType == EnemyType.Void)
                continue;

            var agent = characters[teamIndex, idx] as GoapAgent;
            agent.SetSpellEffect(_spell, _on, _power);
        }
    }

    /// <summary>
    /// Uses twelve entries: slot idx of player 1's side goes to entry idx*2 and player 2's to
    /// idx*2+1, so slot 2 maps to entries 4 and 5. Non-steppable slots leave their entry null.
    /// </summary>
    public Snapshot CreateSnapshot()
    {
        var allCharacters = new AllCharactersSnapshot(MaxCharactersPerTeam * 2);

        var player1TeamIndex = GetPlayer1TeamIndex();
        var player2TeamIndex = 1 - player1TeamIndex;
        for (int idx = 0; idx < MaxCharactersPerTeam; ++idx)
        {
            if (characters[player1TeamIndex, idx].isSteppable) allCharacters.characterSnapshot[idx * 2] = characters[player1TeamIndex, idx].CreateSnapshot();
            if (characters[player2TeamIndex, idx].isSteppable) allCharacters.characterSnapshot[idx * 2 + 1] = characters[player2TeamIndex, idx].CreateSnapshot();
        }

        return allCharacters;
    }

    /// <summary>
    /// Expects an AllCharactersSnapshot and reads each entry at the position CreateSnapshot wrote
    /// it, restoring only slots that are steppable now.
    /// </summary>
    public void RestoreSnapshot(Snapshot snapshot, int step)
    {
        var allCharacters = snapshot as AllCharactersSnapshot;

        var player1TeamIndex = GetPlayer1TeamIndex();
        var player2TeamIndex = 1 - player1TeamIndex;
        for (int idx = 0; idx < MaxCharactersPerTeam; ++idx)
        {
            if (characters[player1TeamIndex, idx].isSteppable) characters[player1TeamIndex, idx].RestoreSnapshot(allCharacters.characterSnapshot[idx * 2], step);
            if (characters[player2TeamIndex, idx].isSteppable) characters[player2TeamIndex, idx].RestoreSnapshot(allCharacters.characterSnapshot[idx * 2 + 1], step);
        }
    }

    public int CreateChecksum()
    {
        return QuickChecksum();
    }

    /// <summary>
    /// Mixes each checksum in by adding, then multiplying by 149 or 193, so the result depends on
    /// slot order and on which side a value came from. After the first slot pair the hash is ((137
    /// + a) * 149 + b) * 193.
    /// </summary>
    private int NormalChecksum()
    {
        int hash = 137;

        var player1TeamIndex = GetPlayer1TeamIndex();
        var player2TeamIndex = 1 - player1TeamIndex;
        for (int i = 0; i < MaxCharactersPerTeam; ++i)
        {
            hash = (hash + characters[player1TeamIndex, i].CreateChecksum()) * 149;
            hash = (hash + characters[player2TeamIndex, i].CreateChecksum()) * 193;
        }
        return hash;
    }

    /// <summary>
    /// Adds every slot's checksum, steppable or not, to 137, indexing by team enum rather than by
    /// player side. Addition ignores order, so two characters swapping values give the same total.
    /// Overflow wraps in C#'s default unchecked context.
    /// </summary>
    private int QuickChecksum()
    {
        int hash = 137;

        for (int i = 0; i < MaxCharactersPerTeam; ++i)
        {
            hash += (characters[(int) Team.Local, i].CreateChecksum());
            hash += (characters[(int) Team.Remote, i].CreateChecksum());
        }
        return hash;
    }

    /// <summary>
    /// Writes one line per steppable character, tagged p1 or p2, with player 1's side first at each
    /// slot. Each line is followed by that character's own diagnostics one level deeper when it
    /// provides them.
    /// </summary>
    public string ProvideChecksumDiagnostics(int indentationLevel)
    {
        var indentation = indentationLevel.ToIndent();

        var sb = new StringBuilder();
        var player1TeamIndex = GetPlayer1TeamIndex();
        var player2TeamIndex = 1 - player1TeamIndex;
        for (int i = 0; i < MaxCharactersPerTeam; ++i)
        {
            ChecksumDiagnosticsForCharacter(characters[player1TeamIndex, i], sb, i, indentation, indentationLevel, 1);
            ChecksumDiagnosticsForCharacter(characters[player2TeamIndex, i], sb, i, indentation, indentationLevel, 2);
        }

        return sb.ToString();
    }

    private void ChecksumDiagnosticsForCharacter(IGameCharacter character, StringBuilder sb, int i, string indentation,
        int indentationLevel, int playerNum)
    {
        if (!character.isSteppable)
        {
            return;
        }

        // The placeholders are out of argument order: {3} is the checksum, {4} the character's
        // text and {5} its id.
        sb.AppendFormat("{0}p{1}.char{2} [gcid {5}]: {3} {4}\n",
            indentation,
            playerNum,
            i,
            character.CreateChecksum(),
            character,
            character.gameCharacterId);
        // Only characters that implement ProvidesChecksumDiagnostics add nested detail.
        var charDiagnostics = character as ProvidesChecksumDiagnostics;
        if (charDiagnostics != null)
        {
            sb.Append(charDiagnostics.ProvideChecksumDiagnostics(indentationLevel + 1));
        }
    }
}
