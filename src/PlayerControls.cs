/*
 * Builds one Input System action map, named Player, in code. The left and right arrows form a 2D
 * vector composite for Move, and tab, escape, q, e, u, space and j each drive one single-key
 * action. Callers enable the map through Player.Enable so that the actions fire and read values,
 * and Disable stops them.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The class that the Input System generates from PlayerControls.inputactions, with the Player map
/// built in code.
/// </summary>
public class PlayerControls
{
    public PlayerActions Player = new PlayerActions();

    public class PlayerActions
    {
        /// <summary>
        /// Each PlayerActions owns its own map, so enabling one instance leaves the actions of any
        /// other instance off.
        /// </summary>
        private InputActionMap map = new InputActionMap("Player");
        public InputAction Move;
        public InputAction SelectPerson;
        public InputAction Cancel;
        public InputAction ScrollLeft;
        public InputAction ScrollRight;
        public InputAction Upgrade;
        public InputAction Next;
        public InputAction ChangeJobs;

        public PlayerActions()
        {
            Move = map.AddAction("Move");
            // ReadValue<Vector2> then gives x -1 while left is held and 1 while right is held.
            // With both or neither held it gives 0.
            Move.AddCompositeBinding("2DVector")
                .With("Left", "<Keyboard>/leftArrow")
                .With("Right", "<Keyboard>/rightArrow");
            SelectPerson = map.AddAction("SelectPerson", binding: "<Keyboard>/tab");
            Cancel = map.AddAction("Cancel", binding: "<Keyboard>/escape");
            ScrollLeft = map.AddAction("ScrollLeft", binding: "<Keyboard>/q");
            ScrollRight = map.AddAction("ScrollRight", binding: "<Keyboard>/e");
            Upgrade = map.AddAction("Upgrade", binding: "<Keyboard>/u");
            Next = map.AddAction("Next", binding: "<Keyboard>/space");
            ChangeJobs = map.AddAction("ChangeJobs", binding: "<Keyboard>/j");
        }

        public void Enable()
        {
            map.Enable();
        }

        public void Disable()
        {
            map.Disable();
        }
    }
}
