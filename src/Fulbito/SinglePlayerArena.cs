// The Fulbito.SinglePlayer.Arena namespace is only named in a using directive (PlayerPrefsGameSparksSaveData).
namespace Fulbito.SinglePlayer.Arena
{
}
