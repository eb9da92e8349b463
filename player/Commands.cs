/*
 * Drives a running game from text commands. Run splits each line into words, honouring quotes, and
 * dispatches on the first word. The handlers advance the engine through EngineHost, feed fake
 * input through Input, or act on UI objects that Find looks up by name or path. Lookups are fresh
 * on every command and see only active objects, so a command reaches only what is active at that
 * moment. Screen uses the same walk and paths to print what each active object shows, and those
 * names can be passed back to click, type, set and drag. Bad commands are reported on the console
 * rather than thrown, so a script carries on past them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Player
{
    // The typed commands: wait, frames, click, type, set, axis, button, screen, quit.
    public static class Commands
    {
        /// <summary>
        /// Appended to both the unknown-command and the wrong-arguments messages, so every rejected
        /// line repeats the syntax.
        /// </summary>
        const string help = "commands: wait SECONDS | frames N | click NAME | drag NAME X,Y | type NAME TEXT | set NAME VALUE | axis NAME VALUE | button NAME | screen | quit";

        // Runs one command line; false when the player should stop.
        public static bool Run(string line)
        {
            // Program skips blank lines before calling, so at least one word is expected; a quoted
            // empty string still counts as a word.
            List<string> words = Split(line);
            // Lowercased so "Wait" and "WAIT" match, while words[0] keeps its case for the
            // unknown-command message.
            string command = words[0].ToLowerInvariant();
            try
            {
                // Each case returns on success; a wrong word count breaks out of the switch to the
                // shared message below.
                switch (command)
                {
                    case "wait":
                        if (words.Count != 2) break;
                        EngineHost.RunSeconds(ParseFloat(words[1]));
                        return true;
                    case "frames":
                        if (words.Count != 2) break;
                        EngineHost.RunFrames(int.Parse(words[1], CultureInfo.InvariantCulture));
                        return true;
                    case "click":
                        if (words.Count < 2) break;
                        // Everything after "click" is rejoined with single spaces, so an unquoted
                        // name with spaces works: "click Play Button" looks up "Play Button".
                        Click(string.Join(" ", words.GetRange(1, words.Count - 1)));
                        return true;
                    case "drag":
                        if (words.Count != 3) break;
                        Drag(words[1], words[2]);
                        return true;
                    case "type":
                        if (words.Count < 2) break;
                        // The text is the rest of the line rejoined with single spaces; "type
                        // Name" alone passes an empty string, which empties the field.
                        Type(words[1], string.Join(" ", words.GetRange(2, words.Count - 2)));
                        return true;
                    case "set":
                        if (words.Count != 3) break;
                        Set(words[1], words[2]);
                        return true;
                    case "axis":
                        if (words.Count != 3) break;
                        Input.SetAxis(words[1], ParseFloat(words[2]));
                        return true;
                    case "button":
                        if (words.Count != 2) break;
                        PressButton(words[1]);
                        return true;
                    case "screen":
                        Screen();
                        return true;
                    // "exit" is an unlisted synonym, and these two are the only words for which
                    // Run returns false.
                    case "quit":
                    case "exit":
                        return false;
                    default:
                        Console.WriteLine("Unknown command: " + words[0] + ". " + help);
                        return true;
                }
                // Reached only through a break, that is, a known command with the wrong number of
                // words.
                Console.WriteLine("Wrong arguments for " + command + ". " + help);
            }
            catch (FormatException)
            {
                // Any float or int parse failure inside the handlers lands here, including those
                // in Set and Drag; the line is reported and the player keeps going.
                Console.WriteLine("Not a number in: " + line);
            }
            return true;
        }

        static void Click(string name)
        {
            // A name made of two numbers joined by a comma is a screen point, not an object:
            // "click 100,200" touches pixel (100, 200), while "Ok,Cancel" fails the parse and is
            // looked up as a name.
            string[] point = name.Split(',');
            float x, y;
            if (point.Length == 2 && float.TryParse(point[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(point[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                // A touch on the screen at that point, over no UI: what the game reads from Input.
                Input.SetMousePosition(new Vector3(x, y, 0f));
                // Only the game's Input reads see this press; a point click goes through no
                // EventSystem dispatch here.
                Input.PressMouseButton(0);
                return;
            }
            GameObject target = Find(name);
            if (target == null)
            {
                // No object of that name: the IMGUI button with that label takes the click at the next OnGUI.
                GUI.PressButton(name);
                Console.WriteLine("Nothing active named " + name + ": pressing the IMGUI button \"" + name + "\"");
                return;
            }
            bool taken;
            // Raised only for the duration of the simulated click; the finally clears it even if a
            // click handler throws, so it never stays set.
            EngineHost.dispatchingInput = true;
            try
            {
                taken = EventSystem.SimulateClick(target);
            }
            finally
            {
                EngineHost.dispatchingInput = false;
            }
            // SimulateClick reports whether anything handled the click; a miss is only printed,
            // and the mouse press below still happens.
            if (!taken)
            {
                Console.WriteLine("Nothing took the click on " + name + " (not hit, or no enabled handler)");
            }
            // A touch is also the first mouse button for the game's Input reads.
            Input.PressMouseButton(0);
        }

        // A drag from the named object to a screen point "X,Y": the object's click, the mouse held and moved there for a
        // fifth of a second, then released over the point.
        static void Drag(string name, string point)
        {
            GameObject target = Find(name);
            string[] xy = point.Split(',');
            // The object's own click must be taken first; a missing object, a point without
            // exactly one comma, or an untaken click stops here before any mouse state changes.
            if (target == null || xy.Length != 2 || !EventSystem.SimulateClick(target))
            {
                Console.WriteLine("Nothing to drag from " + name + " to " + point);
                return;
            }
            // The button goes down, the pointer moves to the point, and 0.2 s of engine time runs
            // before the release, so the game sees a held drag; a non-numeric coordinate throws
            // FormatException, which Run reports.
            Input.SetMouseButton(0, true);
            Input.SetMousePosition(new Vector3(ParseFloat(xy[0]), ParseFloat(xy[1]), 0f));
            EngineHost.RunSeconds(0.2f);
            Input.SetMouseButton(0, false);
        }

        static void Type(string name, string text)
        {
            GameObject target = Find(name);
            // Only a UnityEngine.UI InputField counts; an object found without one gets the same
            // message as no object at all.
            InputField field = target != null ? target.GetComponent<InputField>() : null;
            if (field == null)
            {
                Console.WriteLine("No active input field named " + name);
                return;
            }
            // Replaces the whole contents in one assignment, which in Unity UI raises
            // onValueChanged once with the full new text.
            field.text = text;
        }

        static void Set(string name, string value)
        {
            GameObject target = Find(name);
            if (target == null)
            {
                Console.WriteLine("Nothing active named " + name);
                return;
            }
            // All five components are fetched, but only the first one present is set, in this
            // order: slider, toggle, dropdown, TMP dropdown, knob.
            Slider slider = target.GetComponent<Slider>();
            Toggle toggle = target.GetComponent<Toggle>();
            Dropdown dropdown = target.GetComponent<Dropdown>();
            TMP_Dropdown tmpDropdown = target.GetComponent<TMP_Dropdown>();
            UI_Knob knob = target.GetComponent<UI_Knob>();
            if (slider != null)
            {
                slider.value = ParseFloat(value);
            }
            else if (toggle != null)
            {
                // Only "1", "true" or "on" (the words in any case) turn it on; any other value,
                // such as "yes" or "0", turns it off.
                toggle.isOn = value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("on", StringComparison.OrdinalIgnoreCase);
            }
            else if (dropdown != null)
            {
                // The value is the zero-based option index, so "set Rarity 2" selects the third
                // option.
                dropdown.value = int.Parse(value, CultureInfo.InvariantCulture);
            }
            else if (tmpDropdown != null)
            {
                tmpDropdown.value = int.Parse(value, CultureInfo.InvariantCulture);
            }
            else if (knob != null)
            {
                // Turning a knob sets its value and reports it, as a drag does.
                knob.knobValue = ParseFloat(value);
                knob.OnValueChanged.Invoke(knob.knobValue);
            }
            else
            {
                Console.WriteLine("No slider, toggle, dropdown or knob on " + name);
            }
        }

        // A named game button (CF2/Input) pressed for one frame; key names (Escape...) press the key too,
        // and "Mouse0".."Mouse2" the mouse button.
        static void PressButton(string name)
        {
            Input.PressButton(name);
            // Exactly "Mouse" plus one digit: "Mouse1" presses mouse button 1, while "Mouse12" is
            // not matched here.
            if (name.StartsWith("Mouse") && name.Length == 6 && char.IsDigit(name[5]))
            {
                Input.PressMouseButton(name[5] - '0');
            }
            KeyCode key;
            // Case-sensitive KeyCode lookup; Enum.TryParse also accepts numeric strings such as
            // "27", so names starting with a digit are excluded. "Mouse0" is a KeyCode name as
            // well, so it reaches both branches.
            if (Enum.TryParse(name, false, out key) && !char.IsDigit(name[0]))
            {
                Input.PressKey(key);
            }
        }

        static void Screen()
        {
            // Prints, for example, "[screen] t=3.50s scenes: Game (+1 additive)", then one
            // indented line for each active object that shows something: its path followed by its
            // description.
            string scenes = SceneManager.GetActiveScene().name;
            if (SceneManager.sceneCount > 1)
            {
                scenes += " (+" + (SceneManager.sceneCount - 1) + " additive)";
            }
            Console.WriteLine("[screen] t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s scenes: " + scenes);
            // Same walk and order as Find, so a printed path can be passed back to click, set or
            // type.
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                string shown = Describe(go);
                // Objects with an empty description, meaning no text and no usable control, are
                // left out.
                if (shown.Length > 0)
                {
                    Console.WriteLine("  " + PathOf(go) + shown);
                }
            }
        }

        // What an object shows: its text and the controls a player can use on it.
        static string Describe(GameObject go)
        {
            // Each part begins with a space so the result can follow the path directly; an empty
            // result means there is nothing to show.
            StringBuilder s = new StringBuilder();
            Button button = go.GetComponent<Button>();
            // A disabled Button is ignored, and the object may then still be listed as clickable
            // through another enabled pointer handler.
            if (button != null && button.enabled)
            {
                s.Append(button.interactable ? " [button]" : " [button, not interactable]");
            }
            else if (HasPointerHandler(go))
            {
                s.Append(" [clickable]");
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.enabled)
            {
                s.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null && slider.enabled)
            {
                s.Append(" [slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + "]");
            }
            InputField field = go.GetComponent<InputField>();
            if (field != null && field.enabled)
            {
                s.Append(" [input \"" + field.text + "\"]");
            }
            Image image = go.GetComponent<Image>();
            // Listed only while partly filled: a fillAmount of 0.25 prints " [fill 0.25]", and a
            // full 1 prints nothing.
            if (image != null && image.enabled && image.fillAmount < 1f)
            {
                s.Append(" [fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + "]");
            }
            if (image != null && image.enabled && Tinted(image.color))
            {
                // A tint as drawn (each channel clamped to 0..1): a spell in cooldown, a dead unit's card.
                s.Append(" [tint " + Channel(image.color.r) + " " + Channel(image.color.g) + " " + Channel(image.color.b) + "]");
            }
            // Legacy Text and TextMeshProUGUI are both checked, so an object carrying either shows
            // its string in quotes.
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                s.Append(" \"" + text.text + "\"");
            }
            TextMeshProUGUI tmp = go.GetComponent<TextMeshProUGUI>();
            if (tmp != null && tmp.enabled)
            {
                s.Append(" \"" + tmp.text + "\"");
            }
            return s.ToString();
        }

        static bool Tinted(Color color)
        {
            // Alpha is ignored and over-bright channels clamp to 1: (1.2, 1, 1) counts as
            // untinted, while (1, 0.5, 0.5) counts as tinted.
            return Mathf.Clamp01(color.r) < 1f || Mathf.Clamp01(color.g) < 1f || Mathf.Clamp01(color.b) < 1f;
        }

        static string Channel(float value)
        {
            // Up to two decimals with trailing zeros dropped: 0.5 gives "0.5", 0.333 gives "0.33",
            // and 1.7 clamps to "1".
            return Mathf.Clamp01(value).ToString("0.##", CultureInfo.InvariantCulture);
        }

        static bool HasPointerHandler(GameObject go)
        {
            // The search includes inactive children, but the check keeps only enabled components
            // on this object itself that handle a pointer click, down or up.
            foreach (MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (behaviour.gameObject == go && behaviour.enabled && (behaviour is IPointerClickHandler || behaviour is IPointerDownHandler || behaviour is IPointerUpHandler))
                {
                    return true;
                }
            }
            return false;
        }

        // The first active object whose name, full path ("A/B/C") or path ending matches.
        public static GameObject Find(string name)
        {
            // Returns the first match in EngineHost.AllGameObjects order, so a duplicate name
            // resolves to whichever comes first; inactive objects never match.
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go.name == name)
                {
                    return go;
                }
                // Path matching runs only for names containing "/": "Panel/Ok" matches
                // "Canvas/Panel/Ok" through its ending, and the leading "/" in the EndsWith keeps
                // "el/Ok" from matching part of a name.
                if (name.Contains("/"))
                {
                    string path = PathOf(go);
                    if (path == name || path.EndsWith("/" + name))
                    {
                        return go;
                    }
                }
            }
            return null;
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            // Builds from the object up to the root: Ok under Panel under Canvas gives
            // "Canvas/Panel/Ok".
            for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
            {
                path = parent.gameObject.name + "/" + path;
            }
            return path;
        }

        static float ParseFloat(string s)
        {
            // Invariant culture makes "0.5" parse the same under every machine locale; a failure
            // throws FormatException for Run to report.
            return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        // Words split on spaces; "double quotes" keep spaces in a name.
        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            // any marks that a word has started, so "" still yields an empty word, while a run of
            // spaces yields none.
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    // The quote characters themselves are dropped, and a quote may open mid-word:
                    // ab"c d" becomes the single word abc d.
                    quoted = !quoted;
                    any = true;
                }
                else if (c == ' ' && !quoted)
                {
                    // A space outside quotes ends the current word.
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                }
                else
                {
                    word.Append(c);
                    any = true;
                }
            }
            // Flushes the last word, which has no trailing space; after an unclosed quote,
            // everything to the end of the line stays in that word.
            if (any) words.Add(word.ToString());
            return words;
        }
    }
}
