// Stand-in for PUN classic's PhotonPlayer: a client in the in-process room (actor number, nick name, user id).
public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; internal set; }
    public string UserId { get; internal set; }

    internal PhotonPlayer(int id, string nickName, string userId)
    {
        ID = id;
        NickName = nickName;
        UserId = userId;
    }

    public string ToStringFull()
    {
        return string.Format("#{0:00} '{1}' (user {2})", ID, NickName, UserId);
    }
}
