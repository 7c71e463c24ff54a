// Stand-in for the Rewired input package: one keyboard, players whose actions read states set by ReInput.Press/Hold/SetAxis.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public class Controller { }
    public sealed class Keyboard : Controller { }
    public sealed class Joystick : Controller { public Guid hardwareTypeGuid; }
    public sealed class ControllerStatusChangedEventArgs : EventArgs { }

    public sealed class Player
    {
        public bool GetButton(string actionName) => ReInput.PressedFrame(actionName) == Time.frameCount || ReInput.Axis(actionName) != 0;
        public bool GetButtonDown(string actionName) => ReInput.PressedFrame(actionName) == Time.frameCount;
        /// <summary>
        /// Rewired reports up on the frame of release, but here a Press counts as released one
        /// frame later. For example, Press in frame 10 gives down in frame 11 and up in frame 12.
        /// Hold(a, 1) blocks that early up, and Hold(a, 0) in frame 20 gives up in frame 21.
        /// </summary>
        public bool GetButtonUp(string actionName) => ReInput.PressedFrame(actionName) == Time.frameCount - 1 && ReInput.Axis(actionName) == 0 || ReInput.ReleasedFrame(actionName) == Time.frameCount;
        public float GetAxis(string actionName) => ReInput.Axis(actionName);
        public float GetAxisRaw(string actionName) => ReInput.Axis(actionName);
    }

    public static class ReInput
    {
        static readonly Dictionary<string, int> _pressed = new Dictionary<string, int>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly Dictionary<string, int> _released = new Dictionary<string, int>();

        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly ControllerHelper controllers = new ControllerHelper();
        /// <summary>
        /// Nothing in this stub raises these events, unlike Rewired, which raises them when a
        /// controller connects or disconnects.
        /// </summary>
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        static ReInput() { Engine.OnReset += () => { _pressed.Clear(); _axes.Clear(); _released.Clear(); }; }

        // Host/test extras: the action's button is down (an axis at 1) during the next frame only; a set axis keeps its value.
        public static void Press(string action) => _pressed[action] = Time.frameCount + 1;
        public static void SetAxis(string action, float value) => _axes[action] = value;
        // A held action (a key or an arrow kept down) goes down in the next frame and stays at its value until held at 0, when it goes up.
        public static void Hold(string action, float value)
        {
            bool held = _axes.TryGetValue(action, out float v) && v != 0;
            if (value != 0 && !held) Press(action);
            if (value == 0 && held) _released[action] = Time.frameCount + 1;
            SetAxis(action, value);
        }

        internal static int PressedFrame(string action) => _pressed.TryGetValue(action, out int f) ? f : int.MinValue;
        internal static int ReleasedFrame(string action) => _released.TryGetValue(action, out int f) ? f : int.MinValue;
        internal static float Axis(string action) => _axes.TryGetValue(action, out float v) && v != 0 ? v : PressedFrame(action) == Time.frameCount ? 1f : 0f;

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> _players = new Dictionary<int, Player>();
            public Player GetPlayer(int playerId) { if (!_players.TryGetValue(playerId, out var p)) _players[playerId] = p = new Player(); return p; }
        }

        public sealed class ControllerHelper
        {
            public Keyboard Keyboard { get; } = new Keyboard();
            /// <summary>
            /// This is fixed at 0, with an empty array below, where Rewired reports the joysticks
            /// actually connected.
            /// </summary>
            public int joystickCount => 0;
            public Joystick[] GetJoysticks() => new Joystick[0];
            public T GetLastActiveController<T>() where T : Controller => Keyboard as T;
            public ControllerType GetLastActiveControllerType() => ControllerType.Keyboard;
        }
    }
}

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : MonoBehaviour { }
}
