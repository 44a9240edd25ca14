using System;
using UnityEngine.InputSystem;

/// <summary>
/// The class Unity generates from the project's input actions asset, written by hand in the same
/// shape because the asset is not in the project. The maps are built from binding paths instead of
/// the asset's JSON.
/// </summary>
public class PlayerControlActions : IDisposable
{
    public InputActionAsset asset { get; }

    private readonly InputActionMap m_Stage;
    private readonly InputAction m_Stage_StageLeft;
    private readonly InputAction m_Stage_StageRight;
    private readonly InputAction m_Stage_Confirm;

    private readonly InputActionMap m_Guitarra;
    private readonly InputAction m_Guitarra_Exit;
    private readonly InputAction m_Guitarra_LeftStick;

    private readonly InputActionMap m_Teclado;
    private readonly InputAction m_Teclado_Exit;
    private readonly InputAction m_Teclado_A;
    private readonly InputAction m_Teclado_S;
    private readonly InputAction m_Teclado_K;
    private readonly InputAction m_Teclado_L;

    private readonly InputActionMap m_UI;

    public PlayerControlActions()
    {
        asset = new InputActionAsset();

        m_Stage = asset.AddActionMap("Stage");
        m_Stage_StageLeft = m_Stage.AddAction("StageLeft", binding: "<Keyboard>/leftArrow");
        m_Stage_StageRight = m_Stage.AddAction("StageRight", binding: "<Keyboard>/rightArrow");
        m_Stage_Confirm = m_Stage.AddAction("Confirm", binding: "<Keyboard>/enter");

        m_Guitarra = asset.AddActionMap("Guitarra");
        m_Guitarra_Exit = m_Guitarra.AddAction("Exit", binding: "<Keyboard>/escape");
        m_Guitarra_LeftStick = m_Guitarra.AddAction("LeftStick", binding: "<Gamepad>/leftStick");

        m_Teclado = asset.AddActionMap("Teclado");
        m_Teclado_Exit = m_Teclado.AddAction("Exit", binding: "<Keyboard>/escape");
        m_Teclado_A = m_Teclado.AddAction("A", binding: "<Keyboard>/a");
        m_Teclado_S = m_Teclado.AddAction("S", binding: "<Keyboard>/s");
        m_Teclado_K = m_Teclado.AddAction("K", binding: "<Keyboard>/k");
        m_Teclado_L = m_Teclado.AddAction("L", binding: "<Keyboard>/l");

        m_UI = asset.AddActionMap("UI");
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(asset);
    }

    public void Enable()
    {
        asset.Enable();
    }

    public StageActions Stage => new StageActions(this);
    public struct StageActions
    {
        private PlayerControlActions m_Wrapper;
        public StageActions(PlayerControlActions wrapper) { m_Wrapper = wrapper; }
        public InputAction StageLeft => m_Wrapper.m_Stage_StageLeft;
        public InputAction StageRight => m_Wrapper.m_Stage_StageRight;
        public InputAction Confirm => m_Wrapper.m_Stage_Confirm;
        public InputActionMap Get() { return m_Wrapper.m_Stage; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
    }

    public GuitarraActions Guitarra => new GuitarraActions(this);
    public struct GuitarraActions
    {
        private PlayerControlActions m_Wrapper;
        public GuitarraActions(PlayerControlActions wrapper) { m_Wrapper = wrapper; }
        public InputAction Exit => m_Wrapper.m_Guitarra_Exit;
        public InputAction LeftStick => m_Wrapper.m_Guitarra_LeftStick;
        public InputActionMap Get() { return m_Wrapper.m_Guitarra; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
    }

    public TecladoActions Teclado => new TecladoActions(this);
    public struct TecladoActions
    {
        private PlayerControlActions m_Wrapper;
        public TecladoActions(PlayerControlActions wrapper) { m_Wrapper = wrapper; }
        public InputAction Exit => m_Wrapper.m_Teclado_Exit;
        public InputAction A => m_Wrapper.m_Teclado_A;
        public InputAction S => m_Wrapper.m_Teclado_S;
        public InputAction K => m_Wrapper.m_Teclado_K;
        public InputAction L => m_Wrapper.m_Teclado_L;
        public InputActionMap Get() { return m_Wrapper.m_Teclado; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
    }

    public UIActions UI => new UIActions(this);
    public struct UIActions
    {
        private PlayerControlActions m_Wrapper;
        public UIActions(PlayerControlActions wrapper) { m_Wrapper = wrapper; }
        public InputActionMap Get() { return m_Wrapper.m_UI; }
        public void Enable() { Get().Enable(); }
    }
}
