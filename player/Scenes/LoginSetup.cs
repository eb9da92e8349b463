/*
 * Builds the login scene in code. Build puts LoginScene and HudLoginImplementationInspector on one
 * object and sets its updates text, then builds the canvas and records the first-screen analytic.
 * BuildUi is also called on its own: it returns the output and the button so that a caller can
 * bind both to a login model, as LoginMockSetup does.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // "Login": LoginScene + HudLoginImplementationInspector on one object; the output and the button are bound by LoginScene.Awake.
    public static class LoginSetup
    {
        public static void Build()
        {
            GameObject login = new GameObject("Login");
            login.AddComponent<LoginScene>();
            HudLoginImplementationInspector model = login.AddComponent<HudLoginImplementationInspector>();
            model._updatesText = "Checking for updates...";
            BuildUi();
            MainMenuV2Setup.FirstScreenAnalytics<NewUserLoadingAnalytic>(false);
        }

        // The login canvas: loading bar, updates text, error panel (inactive) and login button.
        public static HudLoginComponent[] BuildUi()
        {
            GameObject canvas = new GameObject("Canvas");

            GameObject bar = Child(canvas, "LoadingBar");
            Image loadingBar = bar.AddComponent<Image>();
            // Starts at zero, so the bar begins empty.
            loadingBar.fillAmount = 0f;

            Text updatesText = Child(canvas, "UpdatesText").AddComponent<Text>();

            GameObject errorPanel = Child(canvas, "ErrorPanel");
            errorPanel.AddComponent<Image>();
            Child(errorPanel, "ErrorText").AddComponent<Text>().text = "Can't connect to the server.";
            // The error panel and its message are built complete, then hidden.
            errorPanel.SetActive(false);

            GameObject button = Child(canvas, "LoginButton");
            button.AddComponent<Image>();
            HudLoginButton loginButton = button.AddComponent<HudLoginButton>();
            Child(button, "Text").AddComponent<Text>().text = "Login";

            HudLoginOutput output = canvas.AddComponent<HudLoginOutput>();
            output.loadingBar = loadingBar;
            output.updatesText = updatesText;
            output.errorPanel = errorPanel;

            // The output comes first and the button second; callers loop over both.
            return new HudLoginComponent[] { output, loginButton };
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }
    }
}
