// Stand-in for Unity's Input System: a keyboard the host presses and releases keys on, and input
// actions bound to its keys (buttons and a 2D-vector composite). Not the package's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public class Keyboard
    {
        public static Keyboard current { get; internal set; } = new Keyboard();
        readonly HashSet<string> down = new HashSet<string>(), struck = new HashSet<string>();

        // Keys by their control names: "w", "space", "upArrow"... A key released and pressed again
        // since the last read is struck anew, as the Input System gets both events.
        public void Press(string key) { if (down.Add(key)) struck.Add(key); }
        public void Release(string key) => down.Remove(key);
        public bool IsPressed(string path) => down.Contains(Control(path));
        internal bool WasStruck(string path) => struck.Contains(Control(path));
        static string Control(string path) => path.Replace("<Keyboard>/", "");
        internal void Read() => struck.Clear();
    }

    public static class InputSystem
    {
        internal static readonly List<InputAction> actions = new List<InputAction>();

        // Reads the keyboard once a frame: an enabled button action starts when one of its keys was
        // struck since the last read.
        public static void Update()
        {
            foreach (InputAction action in actions.ToList())
                if (action.enabled && action.bindings.Any(b => !b.isComposite && !b.isPartOfComposite && Keyboard.current.WasStruck(b.path)))
                    action.OnStarted();
            Keyboard.current.Read();
        }
    }

    public struct InputBinding
    {
        public string name, path;
        public bool isComposite, isPartOfComposite;
    }

    public class InputAction
    {
        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }
        internal readonly List<InputBinding> bindings = new List<InputBinding>();

        public event Action<CallbackContext> started;

        public InputAction(string name = null, InputActionType type = default)
        {
            this.name = name;
            this.type = type;
            InputSystem.actions.Add(this);
        }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        internal void OnStarted() => started?.Invoke(new CallbackContext());

        // A disabled action reads zero. A 2D vector composite gives its parts' sum, normalized; of
        // several bindings the strongest wins.
        public TValue ReadValue<TValue>() where TValue : struct
        {
            var best = Vector2.zero;
            if (enabled)
                for (int i = 0; i < bindings.Count; i++)
                {
                    if (!bindings[i].isComposite)
                        continue;
                    var v = Vector2.zero;
                    for (int j = i + 1; j < bindings.Count && bindings[j].isPartOfComposite; j++)
                        if (Keyboard.current.IsPressed(bindings[j].path))
                            v += bindings[j].name switch { "Up" => new Vector2(0, 1), "Down" => new Vector2(0, -1), "Left" => new Vector2(-1, 0), _ => new Vector2(1, 0) };
                    if (v.normalized.magnitude > best.magnitude)
                        best = v.normalized;
                }
            return (TValue)(object)best;
        }

        public struct CallbackContext { }
    }

    public class InputActionMap
    {
        public string name { get; }
        internal readonly List<InputAction> actions = new List<InputAction>();
        public InputActionMap(string name) { this.name = name; }
        public InputAction FindAction(string actionName) => actions.FirstOrDefault(a => a.name == actionName);
        public void Enable() => actions.ForEach(a => a.Enable());
        public void Disable() => actions.ForEach(a => a.Disable());
    }

    public static class InputActionSetupExtensions
    {
        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default, string binding = null)
        {
            var action = new InputAction(name, type);
            if (binding != null)
                action.bindings.Add(new InputBinding { path = binding });
            map.actions.Add(action);
            return action;
        }

        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite)
        {
            action.bindings.Add(new InputBinding { path = composite, isComposite = true });
            return new CompositeSyntax(action);
        }

        public struct CompositeSyntax
        {
            readonly InputAction action;
            internal CompositeSyntax(InputAction action) { this.action = action; }

            public CompositeSyntax With(string name, string binding)
            {
                action.bindings.Add(new InputBinding { name = name, path = binding, isPartOfComposite = true });
                return this;
            }
        }
    }
}
