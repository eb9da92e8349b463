// The Fulbito.NoAdsService namespace is only named in a using directive (PlayerPrefsGameSparksSaveData).
namespace Fulbito.NoAdsService
{
}
