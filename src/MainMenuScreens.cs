// The value is the index in HudMainMenuOutputV2.screens; index 2 is the screen left visible at start (GoToBattle).
public enum MainMenuScreens
{
    Shop = 0,
    Inventory = 1,
    GoToBattle = 2,
    Map = 3,
    HeroSelection = 4
}
