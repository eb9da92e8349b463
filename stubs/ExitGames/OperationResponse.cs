// Stand-in for ExitGames.Client.Photon.OperationResponse (a server's answer to an operation; only named in a callback signature).
namespace ExitGames.Client.Photon
{
    public class OperationResponse
    {
    }
}
