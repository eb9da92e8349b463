/*
 * Builds the main-menu tutorial in code. Build puts one hidden overlay per overlays entry under a
 * single manager and marks the last overlay as the one that ends the tutorial. It then gates the
 * pages, hero cards, deck slots and battle button by id and step. The manager's canvas array
 * follows the order of overlays, and Build picks the final two overlays by position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // "MainMenu"'s tutorial: TutorialMenuManager with an overlay (TutorialCanvas) per menu step, TutorialUIElement on the
    // buttons the steps gate (ids as Resources "TutorialSteps" lists them), the step each page and hero button completes,
    // and TutorialAdvanceTo on the overlay the player taps away. Hung on the V2 menu after it is built.
    public static class TutorialMenuSetup
    {
        /// <summary>
        /// Each entry pairs an overlay's step with its text. Keep FINISH_TUTORIAL last and
        /// SWITCH_CARD_IN_DECK second to last, because Build reaches them by index.
        /// </summary>
        static readonly KeyValuePair<TutorialActions, string>[] overlays =
        {
            Overlay(TutorialActions.GO_TO_MATCHMAKING, "Press BATTLE to fight"),
            Overlay(TutorialActions.SHOW_HERO_SELECTION_TUTORIAL, "Open the heroes page"),
            Overlay(TutorialActions.SHOW_SELECT_HERO_CARD_TUTORIAL, "Pick your hero"),
            Overlay(TutorialActions.GO_TO_MAINMENU, "Go back to the main page"),
            Overlay(TutorialActions.SHOW_INVENTORY_SELECTION_TUTORIAL, "Open your inventory"),
            Overlay(TutorialActions.SHOW_TROOPS_SELECTION, "Tap your first card"),
            Overlay(TutorialActions.SELECT_LITTLE_BOMBER, "Upgrade it"),
            Overlay(TutorialActions.UPGRADE_LITTLE_BOMBER, "Press Use to take it into battle"),
            Overlay(TutorialActions.SELECT_USE_IN_BATTLE, "Tap the first deck slot to put it there"),
            Overlay(TutorialActions.SWITCH_CARD_IN_DECK, "Your deck is ready. Tap to continue"),
            Overlay(TutorialActions.FINISH_TUTORIAL, "Tutorial complete!")
        };

        public static void Build()
        {
            // Under "Canvas", the scene's first object (MainMenuSetup makes it first), so that the manager is awake and
            // listening before MainMenuV2.Awake makes the tutorial manager and announces the current step.
            GameObject root = new GameObject("Tutorial");
            // GameObject.Find returns null when no active object is named Canvas, and this line
            // then throws. Passing false keeps the new object's local transform rather than its
            // world one.
            root.transform.SetParent(GameObject.Find("Canvas").transform, false);
            TutorialMenuManager manager = root.AddComponent<TutorialMenuManager>();
            manager.hud = Object.FindObjectOfType<HudMainMenuOutputV2>();
            manager.allTutoriaCanvas = new TutorialCanvas[overlays.Length];
            for (int i = 0; i < overlays.Length; i++)
            {
                manager.allTutoriaCanvas[i] = Canvas(root, overlays[i].Key, overlays[i].Value);
            }
            // Only this final overlay sends its step and asks for TURN_OFF_TUTORIAL when it stops.
            // Canvas sets the send flag to false on all the others.
            TutorialCanvas finish = manager.allTutoriaCanvas[overlays.Length - 1];
            finish.shouldSendRelatedTutorialAction = true;
            finish.onStopTutorialAction = TutorialActions.TURN_OFF_TUTORIAL;
            // This is the overlay of SWITCH_CARD_IN_DECK, and its TutorialAdvanceTo names that
            // same step.
            manager.allTutoriaCanvas[overlays.Length - 2].gameObject.AddComponent<TutorialAdvanceTo>().actionToAdvance =
                TutorialActions.SWITCH_CARD_IN_DECK;

            // Page throws if no object has that name or the object has no GoToSpecificScreen. The
            // shop and map pages get NONE as their step but are still gated under their ids.
            Page("Hero Selection Page", "HeroesPage", TutorialActions.SHOW_HERO_SELECTION_TUTORIAL);
            Page("Main Page", "BattlePage", TutorialActions.GO_TO_MAINMENU);
            Page("Inventory Page", "InventoryPage", TutorialActions.SHOW_INVENTORY_SELECTION_TUTORIAL);
            Page("Shop Page", "ShopPage", TutorialActions.NONE);
            Page("Map Page", "MapPage", TutorialActions.NONE);
            // Every hero button completes the same step and is gated under the shared id HeroCard,
            // with a Button component added here.
            foreach (HudCharacterSelectButton hero in Object.FindObjectsOfType<HudCharacterSelectButton>())
            {
                hero.tutorialAction = TutorialActions.SHOW_SELECT_HERO_CARD_TUTORIAL;
                hero.gameObject.AddComponent<Button>();
                Gate(hero.gameObject, "HeroCard", TypeOfUIElement.HudMainMenuComponent);
            }
            foreach (HudMainMenuButtonV2 slot in Object.FindObjectsOfType<HudMainMenuButtonV2>())
            {
                Gate(slot.gameObject, "DeckSlot", TypeOfUIElement.HudMainMenuComponent);
            }
            // Unlike the pages, the battle button is optional: if it is not found, it is left
            // ungated.
            GameObject battle = GameObject.Find("BTN_GoToBattle");
            if (battle != null)
            {
                Gate(battle, "BTN_GoToBattle", TypeOfUIElement.GoToBattleButton);
            }
        }

        static KeyValuePair<TutorialActions, string> Overlay(TutorialActions action, string text)
        {
            return new KeyValuePair<TutorialActions, string>(action, text);
        }

        // An overlay the manager switches on for its step: it fades in and stays until the step after it.
        static TutorialCanvas Canvas(GameObject root, TutorialActions action, string text)
        {
            GameObject go = new GameObject("Tutorial " + action);
            go.transform.SetParent(root.transform, false);
            // The object is deactivated before the TutorialCanvas is added, so Unity holds back
            // that component's Awake until the object is activated, by which time every field
            // below is set.
            go.SetActive(false);
            TutorialCanvas canvas = go.AddComponent<TutorialCanvas>();
            canvas.relatedTutorialAction = action;
            canvas.canvasGroup = go.AddComponent<CanvasGroup>();
            canvas.animatedControllers = new AnimatedElementController[0];
            canvas.shouldSendRelatedTutorialAction = false;
            canvas.autoDestroyAfterStop = false;
            canvas.delayToFadeOutAndStop = 0f;
            // FindObjectOfType returns null if no GameSparksDeviceLogin is in the scene, and every
            // overlay gets the same instance.
            canvas.gamesparksDeviceLogin = Object.FindObjectOfType<GameSparksDeviceLogin>();
            GameObject label = new GameObject("Text");
            label.transform.SetParent(go.transform, false);
            label.AddComponent<Text>().text = text;
            return canvas;
        }

        static void Page(string name, string id, TutorialActions action)
        {
            GameObject page = GameObject.Find(name);
            page.GetComponent<GoToSpecificScreen>().tutorialAction = action;
            Gate(page, id, TypeOfUIElement.Button);
        }

        /// <summary>
        /// Each call adds a new TutorialUIElement, so gating one object twice gives it two
        /// elements. targetsGO starts as an empty array rather than null.
        /// </summary>
        internal static void Gate(GameObject go, string id, TypeOfUIElement type)
        {
            TutorialUIElement element = go.AddComponent<TutorialUIElement>();
            element.elementID = id;
            element.typeOfUI = type;
            element.targetsGO = new GameObject[0];
        }
    }
}
