using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // The gameplay HUD's content on "Game"'s HudOutput: the spell bar (a HudButton per slot, its index its place in the bar,
    // shown by HudOutput for each spell card of the deck), the cancel sprite of a blocked bar, the bounce after a cooldown,
    // and the card backgrounds that turn red when a unit dies.
    public static class GameHudSetup
    {
        public static void Build(GameObject hud)
        {
            HudOutput output = hud.transform.root.GetComponent<HudOutput>();
            output.cancelSpellSprite = new Sprite { name = "Cancel Spell" };
            output.animTime = 0.15f;
            output.minScale = 1f;
            output.maxScale = 1.2f;
            output.initialScale = Vector3.one;

            GameObject bar = new GameObject("Spells");
            bar.transform.SetParent(hud.transform);
            foreach (Image button in output.spellButtons)
            {
                button.transform.SetParent(bar.transform);
                button.gameObject.AddComponent<HudButton>();
                button.gameObject.SetActive(false);
            }

            foreach (HudAIElements face in output.playerAIelements)
            {
                Background(face);
            }
            foreach (HudAIElements face in output.enemyrAIelements)
            {
                Background(face);
            }
        }

        // The spells' objects: the turret on the hero prefab fires from its shoot point, the blank "Spell End Effect" the
        // Teleport and Turret cards show at the end (and at each turret shot), and each unit's Eagle Eye and Haste effects.
        public static void RegisterSpellObjects()
        {
            GameObject effect = new GameObject("Spell End Effect");
            EngineHost.RegisterResource("Spell End Effect", effect);
            GameObject turret = Resources.Load<PlayerBody>("Hero").spellObjects.turret;
            GameObject shootPoint = new GameObject("Shoot Point");
            shootPoint.transform.SetParent(turret.transform);
            shootPoint.transform.localPosition = new Vector3(0f, 1.5f, 0f);
            turret.AddComponent<TurretObject>().shootPoint = shootPoint.transform;

            GoapAgent unit = Resources.Load<GoapAgent>("Unit");
            unit.spellEffectsToCall.EagleEyeFx = Effect(unit, "Eagle Eye Fx");
            unit.spellEffectsToCall.HasteFx = Effect(unit, "Haste Fx");
        }

        static GameObject Effect(GoapAgent unit, string name)
        {
            GameObject effect = new GameObject(name);
            effect.transform.SetParent(unit.transform);
            effect.SetActive(false);
            return effect;
        }

        static void Background(HudAIElements face)
        {
            GameObject background = new GameObject("Card");
            background.transform.SetParent(face.transform);
            face.uiCardBackground = background.AddComponent<Image>();
        }
    }
}
