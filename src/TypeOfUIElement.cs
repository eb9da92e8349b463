/// <summary>
/// Kinds of UI component, from plain text and images to several button types.
/// </summary>
public enum TypeOfUIElement
{
    Text,
    Button,
    HudMainMenuComponent,
    UIBehaviour,
    Image,
    ImageGrayed,
    TouchButton,
    GoToBattleButton,
    UIParticleRenderer
}
