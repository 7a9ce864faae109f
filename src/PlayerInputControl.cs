/*
 * The input actions of the project's input asset: the GamePlayer map (Move on W/A/S/D and the
 * arrow keys as a 2D vector, Jump on Space, Attack on J) and the UI map (Restart on R).
 */
using UnityEngine.InputSystem;

public class PlayerInputControl
{
    private readonly InputActionMap m_GamePlayer = new InputActionMap("GamePlayer");
    private readonly InputActionMap m_UI = new InputActionMap("UI");

    public PlayerInputControl()
    {
        var move = m_GamePlayer.AddAction("Move", InputActionType.Value);
        move.AddCompositeBinding("2DVector")
            .With("Up", "<Keyboard>/w")
            .With("Down", "<Keyboard>/s")
            .With("Left", "<Keyboard>/a")
            .With("Right", "<Keyboard>/d");
        move.AddCompositeBinding("2DVector")
            .With("Up", "<Keyboard>/upArrow")
            .With("Down", "<Keyboard>/downArrow")
            .With("Left", "<Keyboard>/leftArrow")
            .With("Right", "<Keyboard>/rightArrow");
        m_GamePlayer.AddAction("Jump", InputActionType.Button, "<Keyboard>/space");
        m_GamePlayer.AddAction("Attack", InputActionType.Button, "<Keyboard>/j");
        m_UI.AddAction("Restart", InputActionType.Button, "<Keyboard>/r");
    }

    public void Enable()
    {
        m_GamePlayer.Enable();
        m_UI.Enable();
    }

    public void Disable()
    {
        m_GamePlayer.Disable();
        m_UI.Disable();
    }

    public GamePlayerActions GamePlayer => new GamePlayerActions(this);
    public UIActions UI => new UIActions(this);

    public struct GamePlayerActions
    {
        private readonly PlayerInputControl m_Wrapper;
        public GamePlayerActions(PlayerInputControl wrapper) { m_Wrapper = wrapper; }
        public InputAction Move => m_Wrapper.m_GamePlayer.FindAction("Move");
        public InputAction Jump => m_Wrapper.m_GamePlayer.FindAction("Jump");
        public InputAction Attack => m_Wrapper.m_GamePlayer.FindAction("Attack");
        public void Enable() => m_Wrapper.m_GamePlayer.Enable();
        public void Disable() => m_Wrapper.m_GamePlayer.Disable();
    }

    public struct UIActions
    {
        private readonly PlayerInputControl m_Wrapper;
        public UIActions(PlayerInputControl wrapper) { m_Wrapper = wrapper; }
        public InputAction Restart => m_Wrapper.m_UI.FindAction("Restart");
    }
}
