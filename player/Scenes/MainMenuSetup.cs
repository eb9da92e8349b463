namespace Player
{
    // "MainMenu": loads; its content comes with a later issue.
    public static class MainMenuSetup
    {
        public static void Build()
        {
            MainMenuV2Setup.Build();
        }
    }
}
