using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    // The typed commands: click Type.Method [arg], press Action, wait Seconds, show.
    public static class Commands
    {
        public static string Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            switch (words[0])
            {
                case "click":
                    Click(words[1], words.Length > 2 ? words[2] : null);
                    Engine.RunFrame(1f / 60f);
                    return "";
                case "press":
                    Rewired.ReInput.Press(words[1]);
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

        static void Click(string target, string arg)
        {
            int dot = target.LastIndexOf('.');
            Type type = typeof(GameController_CS).Assembly.GetType(target.Substring(0, dot), true);
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (arg == null ? 0 : 1));
            Behaviour component = Object.FindObjectsOfType(type).Cast<Behaviour>().First(b => b.isActiveAndEnabled);
            object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            method.Invoke(component, args);
        }

        static string Show()
        {
            var text = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
            foreach (Text t in Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && Seen(t.transform)))
                text.Append(t.name).Append(": ").Append(t.text).Append('\n');
            return text.ToString();
        }

        // A text under a faded-out CanvasGroup is not seen.
        static bool Seen(Transform t)
        {
            for (; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup group && group.alpha <= 0) return false;
            return true;
        }
    }
}
