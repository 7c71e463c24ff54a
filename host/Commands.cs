using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    // The typed commands: click Name [value] (or Type.Method [arg]), press Action, hold Action Value, wait Seconds, leave, return, show.
    public static class Commands
    {
        public static string Execute(string line)
        {
            // Splits into at most three words, so the third word keeps its spaces. In "click Name
            // some value", words[2] is "some value".
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // A blank or all-space line does nothing and returns an empty reply.
            if (words.Length == 0) return "";
            try
            {
                switch (words[0])
                {
                    case "click":
                        // A name with a dot is read as Type.Method, so a control whose name holds
                        // a dot can't be clicked by name. One frame runs after the click so its
                        // effects show before the next command.
                        string said = words[1].Contains('.') ? Call(words[1], words.Length > 2 ? words[2] : null) : Click(words[1], words.Length > 2 ? words[2] : null);
                        Engine.RunFrame(1f / 60f);
                        return said;
                    case "press":
                        Press(words[1]);
                        return "";
                    case "hold":
                        // Numbers are read with the invariant culture, so "0.5" parses the same on
                        // every locale.
                        Rewired.ReInput.Hold(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                        Engine.RunFrame(1f / 60f);
                        return "";
                    case "leave":
                    case "return":
                        // "leave" pauses the application and "return" resumes it. A frame runs so
                        // paused handlers see the change.
                        Engine.ApplicationPause(words[0] == "leave");
                        Engine.RunFrame(1f / 60f);
                        return "";
                    case "wait":
                        Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                        return "";
                    case "show":
                        return Show();
                    default:
                        return "unknown command: " + words[0] + "\n";
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                return "can't read: " + line.Trim() + "\n";
            }
        }

        // What a player's click does on the control of that name that is active, seen and interactable.
        static string Click(string name, string value)
        {
            // Several controls can share a name. The Map options menu and the options panel both
            // hold "MusicToggle", for example. Only active, enabled ones count.
            Selectable[] controls = Object.FindObjectsOfType<Selectable>().Where(s => s.name == name && s.isActiveAndEnabled).ToArray();
            if (controls.Length == 0) return "no control named " + name + "\n";
            // The first of them that is seen and interactable is used. The two replies tell "no
            // such control" apart from "can't be clicked".
            Selectable control = controls.FirstOrDefault(c => Seen(c.transform) && c.IsInteractable());
            if (control == null) return name + " can't be clicked\n";
            // A toggle is flipped rather than set. A slider takes the given value. Other
            // Selectables are found but left unchanged.
            if (control is Button button) button.onClick.Invoke();
            else if (control is Toggle toggle) toggle.isOn = !toggle.isOn;
            else if (control is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            return "";
        }

        // A test's direct call of a public method on the first active component of that type.
        static string Call(string target, string arg)
        {
            // Splits at the last dot, so namespaced types work.
            // "DailyReward.DailyRewardController_CS.Foo" gives the type
            // "DailyReward.DailyRewardController_CS" and the method "Foo".
            int dot = target.LastIndexOf('.');
            // Only types in the assembly that holds GameController_CS are found.
            Type type = typeof(GameController_CS).Assembly.GetType(target.Substring(0, dot));
            // The overload is picked by parameter count: none without an argument, exactly one
            // with it.
            MethodInfo method = type?.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (arg == null ? 0 : 1));
            Behaviour component = method == null ? null : Object.FindObjectsOfType(type).Cast<Behaviour>().FirstOrDefault(b => b.isActiveAndEnabled);
            if (component == null) return "nothing to call: " + target + "\n";
            // The argument text is converted to the parameter's type with the invariant culture,
            // so "3" becomes 3 for an int parameter.
            object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            method.Invoke(component, args);
            return "";
        }

        // A key read through Input (such as Menu) or a Rewired action, down for one frame.
        static void Press(string action)
        {
            // IsDefined rejects numeric text such as "42", which TryParse accepts though it names
            // no key. Anything that is not a KeyCode name goes to Rewired as an action.
            if (Enum.TryParse(action, out KeyCode key) && Enum.IsDefined(key))
            {
                // The key is down for exactly one frame and released after it. No frame runs after
                // the release.
                Input.SetKey(key, true);
                Engine.RunFrame(1f / 60f);
                Input.SetKey(key, false);
            }
            else
            {
                Rewired.ReInput.Press(action);
                Engine.RunFrame(1f / 60f);
            }
        }

        static string Show()
        {
            var text = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
            // Only active controls that are seen are listed. Text, toggles, sliders, filled images
            // and greyed-out buttons are included; everything else is left out.
            foreach (UIBehaviour ui in Object.FindObjectsOfType<UIBehaviour>().Where(u => u.isActiveAndEnabled && Seen(u.transform)))
            {
                if (ui is Text t) text.Append(t.name).Append(": ").Append(t.text).Append('\n');
                else if (ui is Toggle toggle) text.Append(toggle.name).Append(": ").Append(toggle.isOn ? "on" : "off").Append('\n');
                else if (ui is Slider slider) text.Append(slider.name).Append(": ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
                else if (ui is Image image && image.type == Image.Type.Filled) text.Append(image.name).Append(": fill ").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
                else if (ui is Button button && !button.IsInteractable()) text.Append(button.name).Append(": greyed out\n");
            }
            return text.ToString();
        }

        // A control under a faded-out CanvasGroup is not seen.
        static bool Seen(Transform t)
        {
            // Walks from the control up to the root. Any CanvasGroup on the way with alpha 0 hides
            // it. Alphas are not multiplied, so 0.5 under 0.5 still counts as seen.
            for (; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup group && group.alpha <= 0) return false;
            return true;
        }
    }
}
