using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // "SplashScreen": the logo fades in, holds, fades out, then FadeLogo loads "Login" (about 3.5 s).
    public static class SplashScreenSetup
    {
        public static void Build()
        {
            GameObject canvas = new GameObject("Canvas");
            GameObject logo = new GameObject("Logo");
            logo.transform.SetParent(canvas.transform);
            logo.AddComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            FadeLogo fade = logo.AddComponent<FadeLogo>();
            fade.timeToStart = 0.5f;
            fade.fadeduration = 0.75f;
            fade.imageTime = 0.75f;
            MainMenuV2Setup.FirstScreenAnalytics<NewUserLogoAnalytic>(true);
        }
    }
}
