using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Input.Logic
{
    /// <summary>
    /// An input action: raises OnPerformed when its key is pressed and its layout acts.
    /// </summary>
    public class InputActionHandler
    {
        public event Action OnPerformed;

        internal void Perform() => OnPerformed?.Invoke();
    }

    public class UiInputLayout
    {
        public InputActionHandler ClosePanel { get; } = new InputActionHandler();
        public InputActionHandler CompleteLoading { get; } = new InputActionHandler();
    }

    public class TogglePanelsInputLayout
    {
        public InputActionHandler ToggleGameplayMenu { get; } = new InputActionHandler();
        public InputActionHandler TogglePlayerPanel { get; } = new InputActionHandler();
    }

    public interface IInputSceneManager
    {
        /// <summary>
        /// The UI layout also acts while input is disabled if any of these returns true.
        /// </summary>
        event Func<bool> EnableUiInput;

        UiInputLayout UiInputLayout { get; }
        TogglePanelsInputLayout TogglePanelsInputLayout { get; }
        bool IsInputEnabled { get; }

        void EnableInput();
        void DisableInput();
    }

    /// <summary>
    /// The scene's input: gameplay layouts act only while input is enabled; the UI layout while
    /// input is enabled or an EnableUiInput predicate returns true.
    /// </summary>
    public class InputSceneManager : LogicManager<ISceneContainer>, IInputSceneManager
    {
        public event Func<bool> EnableUiInput;

        public InputSceneManager(ISceneContainer p_container) : base(p_container) { }

        public UiInputLayout UiInputLayout { get; } = new UiInputLayout();
        public TogglePanelsInputLayout TogglePanelsInputLayout { get; } = new TogglePanelsInputLayout();
        public bool IsInputEnabled { get; private set; } = true;

        public void EnableInput() => IsInputEnabled = true;
        public void DisableInput() => IsInputEnabled = false;

        /// <summary>
        /// A key bound to the named action was pressed; true when the action acted.
        /// </summary>
        public bool PerformAction(string p_actionName)
        {
            var actions = new Dictionary<string, (InputActionHandler Action, bool Ui)>
            {
                ["ClosePanel"] = (UiInputLayout.ClosePanel, true),
                ["CompleteLoading"] = (UiInputLayout.CompleteLoading, true),
                ["ToggleGameplayMenu"] = (TogglePanelsInputLayout.ToggleGameplayMenu, false),
                ["TogglePlayerPanel"] = (TogglePanelsInputLayout.TogglePlayerPanel, false)
            };
            if (!actions.TryGetValue(p_actionName, out var entry))
                throw new ArgumentException($"Unknown input action '{p_actionName}'.");

            bool acts = IsInputEnabled || entry.Ui && EnableUiInput != null &&
                        EnableUiInput.GetInvocationList().Cast<Func<bool>>().Any(x => x());
            if (acts)
                entry.Action.Perform();
            return acts;
        }
    }
}
