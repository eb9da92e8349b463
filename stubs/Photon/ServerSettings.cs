// Stand-in for PUN classic's ServerSettings (PhotonServerSettings asset) and NetworkingPeer: the preferred and the connected cloud region.
public class ServerSettings
{
    public CloudRegionCode PreferredRegion = CloudRegionCode.eu;
}

public class NetworkingPeer
{
    public CloudRegionCode CloudRegion { get; internal set; }
}
