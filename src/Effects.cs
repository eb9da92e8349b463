/// <summary>
/// Visual effects a character queues for its body to play (particles and screen overlays).
/// </summary>
public enum Effects
{
    Death,
    Hit,
    Shoot,
    Melee,
    StunOn,
    StunOff,
    SpellBlock,
    SpellBlockOff
}
