using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // "MainMenu", the battle part: "BTN_GoToBattle" (GoToBattleButton) opens "LookingForMatchPanel", which shows the connection
    // status and loads "Game"; its "Cancel" button disconnects and goes back to "MainMenu". "MatchTimer" (kept across scenes)
    // times the search from the button to the match's start.
    public static class MainMenuBattleSetup
    {
        public static void Build()
        {
            GameObject panelObject = new GameObject("LookingForMatchPanel");
            LookingForMatchPanel panel = panelObject.AddComponent<LookingForMatchPanel>();
            Animator anim = panelObject.AddComponent<Animator>();
            RuntimeAnimatorController states = new RuntimeAnimatorController();
            states.triggerStates = new Dictionary<string, string> { { "Display", "LookingForOponentON_Screen" }, { "Hide", "LookingForOponentOFF_Screen" } };
            anim.runtimeAnimatorController = states;
            panel.animDisplayTrigger = "Display";
            panel.animHideTrigger = "Hide";
            SetPrivate(panel, "anim", anim);

            panel.content = GameSetup.Child(panelObject, "Content");
            panel.content.SetActive(false);
            panel.mainText = GameSetup.Child(panel.content, "Status").AddComponent<TextMeshProUGUI>();
            GameObject cancel = GameSetup.Child(panel.content, "Cancel");
            cancel.AddComponent<Image>();
            panel.cancelButton = cancel.AddComponent<Button>();
            panel.cancelButton.onClick.AddListener(panel.CancelMatchMaking);
            cancel.SetActive(false);
            GameObject particles = GameSetup.Child(panel.content, "Particles");
            particles.SetActive(false);
            SetPrivate(panel, "particleToEnable", new[] { particles });
            SetPrivate(panel, "particleTimer", new[] { 0.2f });

            GameObject button = new GameObject("BTN_GoToBattle");
            button.AddComponent<Image>();
            button.AddComponent<GoToBattleButton>().lookingForMatchObject = panel;
            GameSetup.Child(button, "Text").AddComponent<Text>().text = "Battle";
            new GameObject("MatchTimer").AddComponent<MatchTimer>();
        }

        // Inspector-only fields ([SerializeField] private), as the scene sets them.
        static void SetPrivate(object target, string field, object value)
        {
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
