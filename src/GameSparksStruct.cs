// The GameSparksStruct namespace is only named in using directives (CardData, TriggerAudioInUIEvent).
namespace GameSparksStruct
{
}
