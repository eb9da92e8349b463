using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    // "MainMenu": the base scene. Build makes the backend's part (below); other parts of the menu add one line each to Build.
    // Backend: "GameSparksService" (GameSparksDeviceLogin, GameSparksMessageManager, GameSparksErrorManager), "ObjectsForGamesparks"
    // with its references, "PlayerPrefsX" (PlayerPrefsXGameSparksSaveData), and on "Canvas": the name panel "LoginPanel"
    // (LoginPanelData), the platoon panel "PlatoonPanel" (MainMenuPlatoonSetup), the feedback panel and the error pop-up.
    public static class MainMenuSetup
    {
        public static void Build()
        {
            GameObject canvas = new GameObject("Canvas");
            BuildBackend(canvas);
            MainMenuV2Setup.Build();
            MainMenuBattleSetup.Build();
            // The name panel, and the pop-up it shows when the tutorial is over, enable the V2 menu's deck.
            LoginPanelData login = Object.FindObjectOfType<LoginPanelData>();
            login.hud = login.TutorialCompleted.GetComponent<PopUpDestroy>().hud = Object.FindObjectOfType<HudMainMenuOutputV2>();
            TutorialMenuSetup.Build();
        }

        public static void BuildBackend(GameObject canvas)
        {
            GameObject service = new GameObject("GameSparksService");
            GameSparksDeviceLogin login = service.AddComponent<GameSparksDeviceLogin>();
            service.AddComponent<GameSparksMessageManager>();
            GameSparksErrorManager errors = service.AddComponent<GameSparksErrorManager>();
            new GameObject("PlayerPrefsX").AddComponent<PlayerPrefsXGameSparksSaveData>();

            ObjectsForGamesparks objects = new GameObject("ObjectsForGamesparks").AddComponent<ObjectsForGamesparks>();
            objects.platoonPanel = MainMenuPlatoonSetup.Build(canvas, objects);
            objects.loginPanel = BuildLoginPanel(canvas, login, objects.platoonPanel);
            login.loginPanel = objects.loginPanel;

            objects.errorPanelPopUp = Child(canvas, "ErrorPopUp");
            objects.errorText = Label(objects.errorPanelPopUp, "ErrorText", "");
            Button(objects.errorPanelPopUp, "ClosePopUpButton", "OK", errors.ClosePopUp);
            objects.errorPanelPopUp.SetActive(false);
            errors.errorPopUp = objects.errorPanelPopUp;
            errors.errorTxt = objects.errorText;

            BuildFeedbackPanel(canvas);
        }

        // The name panel, as the scene opens: "Logging in..." until the login asks for a name.
        static LoginPanelData BuildLoginPanel(GameObject canvas, GameSparksDeviceLogin login, GameObject platoonPanel)
        {
            GameObject panel = Child(canvas, "LoginPanel");
            LoginPanelData data = panel.AddComponent<LoginPanelData>();
            data.popupTitle = Label(panel, "PopupTitle", "Welcome!");
            data.loginTitle = Label(panel, "LoginTitle", "Your name:");
            data.loggingInTitle = Label(panel, "LoggingInTitle", "Logging in...");
            data.loginInput = Input(panel, "LoginInput");
            data.errorString = Label(panel, "LoginError", "");
            data.loginButton = Button(panel, "LoginButton", "OK", data.UpdateUserName);
            data.loginText = data.loginButton.GetComponentsInChildren<Text>(true)[0];
            data.gameSparkConfig = login;
            data.platoonPanel = platoonPanel;
            // Shown once the name is chosen (beside the panel, which then closes): the pop-up for leaving the tutorial, whose
            // button takes the connection back from the tutorial's mock for the next battle.
            data.TutorialCompleted = Child(canvas, "TutorialCompleted");
            PopUpDestroy exit = data.TutorialCompleted.AddComponent<PopUpDestroy>();
            exit.isTutorialFinished = true;
            exit.canvas = data.TutorialCompleted;
            Label(data.TutorialCompleted, "TutorialCompletedText", "Tutorial completed!");
            Button(data.TutorialCompleted, "TutorialCompletedButton", "OK", exit.Destroy);
            data.TutorialCompleted.SetActive(false);
            data.loginTitle.gameObject.SetActive(false);
            data.loginInput.gameObject.SetActive(false);
            data.loginButton.SetActive(false);
            return data;
        }

        // FeedbackMessageLogic: "FeedbackInput", "SendFeedbackButton"; a sent message switches the form for "FeedbackSent".
        static void BuildFeedbackPanel(GameObject canvas)
        {
            GameObject panel = Child(canvas, "FeedbackPanel");
            GameObject form = Child(panel, "FeedbackForm");
            FeedbackMessageLogic feedback = panel.AddComponent<FeedbackMessageLogic>();
            feedback.messageInput = Input(form, "FeedbackInput");
            feedback.errorString = Label(form, "FeedbackError", "");
            Button(form, "SendFeedbackButton", "Send", feedback.SendPlayerFeedback);
            GameObject sent = Label(panel, "FeedbackSent", "Thank you for your feedback!").gameObject;
            sent.SetActive(false);
            feedback.panelSwitcher = panel.AddComponent<PanelSwitch>();
            feedback.panelSwitcher.toSwitch = new[] { form, sent };
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        public static Text Label(GameObject parent, string name, string text)
        {
            Text label = Child(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static InputField Input(GameObject parent, string name)
        {
            GameObject field = Child(parent, name);
            field.AddComponent<Image>();
            return field.AddComponent<InputField>();
        }

        public static GameObject Button(GameObject parent, string name, string text, UnityAction onClick)
        {
            GameObject button = Child(parent, name);
            button.AddComponent<Image>();
            button.AddComponent<Button>().onClick.AddListener(onClick);
            Label(button, "Text", text);
            return button;
        }
    }
}
