// Stand-in for the Unity engine's Input System, not Unity: actions bound to keys by name, which the
// host presses and releases. Only what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputActionMap
    {
        internal static readonly List<InputActionMap> enabled = new List<InputActionMap>();
        internal static readonly HashSet<string> held = new HashSet<string>();
        private readonly List<InputAction> actions = new List<InputAction>();

        public InputActionMap(string name)
        {
        }

        public InputAction AddAction(string name, string binding = null)
        {
            var action = new InputAction();
            if (binding != null)
            {
                action.keys[KeyOf(binding)] = default;
            }
            actions.Add(action);
            return action;
        }

        public void Enable()
        {
            if (!enabled.Contains(this))
            {
                enabled.Add(this);
            }
        }

        public void Disable()
        {
            enabled.Remove(this);
        }

        internal static string KeyOf(string path) => path.Substring(path.LastIndexOf('/') + 1);

        /// <summary>
        /// Every enabled action bound to the key gets started then performed on a press, canceled on a release.
        /// </summary>
        internal static void Key(string key, bool down)
        {
            if (down)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
            foreach (var action in enabled.SelectMany(map => map.actions).Where(a => a.keys.ContainsKey(key)).ToList())
            {
                action.Fire(down);
            }
        }
    }

    public class InputAction
    {
        /// <summary>
        /// The keys bound to this action, each with what it adds to the value while held.
        /// </summary>
        internal readonly Dictionary<string, Vector2> keys = new Dictionary<string, Vector2>();

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public struct CallbackContext
        {
        }

        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        public T ReadValue<T>() where T : struct =>
            (T)(object)keys.Where(k => InputActionMap.held.Contains(k.Key)).Aggregate(default(Vector2), (sum, k) => sum + k.Value);

        internal void Fire(bool down)
        {
            if (down)
            {
                started?.Invoke(default);
                performed?.Invoke(default);
            }
            else
            {
                canceled?.Invoke(default);
            }
        }

        /// <summary>
        /// A 2D vector composite: the value is the sum of the held parts.
        /// </summary>
        public class CompositeSyntax
        {
            private static readonly Dictionary<string, Vector2> parts = new Dictionary<string, Vector2>
            {
                ["Left"] = new Vector2(-1, 0),
                ["Right"] = new Vector2(1, 0),
            };
            private readonly InputAction action;

            internal CompositeSyntax(InputAction action)
            {
                this.action = action;
            }

            public CompositeSyntax With(string part, string path)
            {
                action.keys[InputActionMap.KeyOf(path)] = parts[part];
                return this;
            }
        }
    }
}
