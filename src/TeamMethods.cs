/// <summary>
/// Converts between bool and Team: true maps to enum value 0, and Swap returns Local for any value
/// other than Local.
/// </summary>
public static class TeamMethods
{
    public static Team ToTeam(this bool isLocal)
    {
        return (Team) (isLocal ? 0 : 1);
    }

    public static bool ToIsLocal(this Team team)
    {
        return team == Team.Local;
    }

    public static Team Swap(this Team team)
    {
        if (team == Team.Local)
        {
            return Team.Remote;
        }
        return Team.Local;
    }
}
