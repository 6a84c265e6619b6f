/*
 * Reads up to four XInput controllers by P/Invoke into xinput1_3.dll and turns each raw poll into
 * an immutable GamePadState. That state holds the buttons, the sticks and triggers scaled after a
 * dead zone, and the buttons newly pressed or released. GamePad.GetState keeps the last state of
 * each pad in PrevState and passes it to CompareAndCreateState, so edges are relative to the
 * previous call for that pad, not to the frame. A pad seen as disconnected is not polled again for
 * two unscaled seconds. Vibration and enabling go straight to the native calls.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// Holds stick and trigger values that already have the dead zone applied and are normalized; only
/// this assembly constructs it.
/// </summary>
public class GamePadAxes
{
    internal GamePadAxes(Vector2 lStick, Vector2 rStick, float lTrigger, float rTrigger)
    {
        LStick = lStick;
        RStick = rStick;
        LTrigger = lTrigger;
        RTrigger = rTrigger;
    }

    public Vector2 LStick { get; private set; }
    public Vector2 RStick { get; private set; }
    public float LTrigger { get; private set; }
    public float RTrigger { get; private set; }
}


public struct GamePadState
{
    /// <summary>
    /// A default GamePadState, which is what PrevState starts with, reads as disconnected with no
    /// buttons and a null Axes.
    /// </summary>
    private readonly bool isConnected;
    private readonly uint packetNumber;
    private readonly GamePadButtons buttons;
    private readonly GamePadButtons buttonsPressed;
    private readonly GamePadButtons buttonsReleased;
    private readonly GamePadAxes axes;


    internal GamePadState(
        GamePadState oldState,
        bool isConnected,
        GamePad.RawState rawState,
        GamePad.Utils.GamePadDeadZone deadZone)
    {
        this.isConnected = isConnected;
        // A disconnected pad is zeroed, so buttons held before the disconnect appear in
        // ButtonsReleased.
        if (!isConnected)
        {
            rawState.dwPacketNumber = 0;
            rawState.stateData.wButtons = 0;
            rawState.stateData.bLeftTrigger = 0;
            rawState.stateData.bRightTrigger = 0;
            rawState.stateData.sThumbLX = 0;
            rawState.stateData.sThumbLY = 0;
            rawState.stateData.sThumbRX = 0;
            rawState.stateData.sThumbRY = 0;
        }


        this.packetNumber = rawState.dwPacketNumber;
        this.buttons = (GamePadButtons)rawState.stateData.wButtons;
        this.axes = new GamePadAxes(
            GamePad.Utils.ApplyLeftStickDeadZone(rawState.stateData.sThumbLX, rawState.stateData.sThumbLY, deadZone),
            GamePad.Utils.ApplyRightStickDeadZone(rawState.stateData.sThumbRX, rawState.stateData.sThumbRY, deadZone),
            GamePad.Utils.ApplyTriggerDeadZone(rawState.stateData.bLeftTrigger, deadZone),
            GamePad.Utils.ApplyTriggerDeadZone(rawState.stateData.bRightTrigger, deadZone));


        // Pressed means held now but not before, and released means held before but not now: old
        // 0b0011 and new 0b0110 give pressed 0b0100 and released 0b0001.
        this.buttonsPressed = this.buttons & ~oldState.Buttons;
        this.buttonsReleased = oldState.Buttons & ~this.buttons;
    }


    public uint PacketNumber
    {
        get { return this.packetNumber; }
    }


    public bool IsConnected
    {
        get { return this.isConnected; }
    }


    public GamePadButtons Buttons
    {
        get { return this.buttons; }
    }


    public GamePadButtons ButtonsPressed
    {
        get { return this.buttonsPressed; }
    }


    public GamePadButtons ButtonsReleased
    {
        get { return this.buttonsReleased; }
    }


    public GamePadAxes Axes
    {
        get { return this.axes; }
    }


    public bool GetButton(GamePadButtons button)
    {
        return (this.Buttons & button) != 0;
    }


    public bool GetButtonPressed(GamePadButtons button)
    {
        return (this.ButtonsPressed & button) != 0;
    }


    public bool GetButtonReleased(GamePadButtons button)
    {
        return (this.ButtonsReleased & button) != 0;
    }


    internal static GamePadState CompareAndCreateState(
        GamePadState oldState,
        bool isConnected,
        GamePad.RawState rawState,
        GamePad.Utils.GamePadDeadZone deadZone)
    {
        // The old state is reused only when the connection and packet number are unchanged and it
        // carries no edges; otherwise a new state is built against it, so on a connected pad an
        // edge clears on the next poll.
        if (isConnected == oldState.isConnected &&
            rawState.dwPacketNumber == oldState.packetNumber &&
            oldState.buttonsPressed == 0 && oldState.buttonsReleased == 0)
        {
            return oldState;
        }
        return new GamePadState(oldState, isConnected, rawState, deadZone);
    }
}

public static class GamePad
{
    /// <summary>
    /// PrevState and DisconnectedTime are indexed by player index 0 to 3; a larger index throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static readonly int NumGamePads = 4;
    private static readonly GamePadState[] PrevState = new GamePadState[GamePad.NumGamePads];
    private static readonly float[] DisconnectedTime = new float[GamePad.NumGamePads];
    public static readonly bool IsSupported = true;


    public static GamePadState PlayerOne
    {
        get { return GamePad.GetState(0); }
    }


    public static GamePadState PlayerTwo
    {
        get { return GamePad.GetState(1); }
    }


    public static GamePadState PlayerThree
    {
        get { return GamePad.GetState(2); }
    }


    public static GamePadState PlayerFour
    {
        get { return GamePad.GetState(3); }
    }


    public static GamePadState GetState(uint playerIndex)
    {
        return GamePad.GetState(playerIndex, GamePad.Utils.GamePadDeadZone.IndependentAxes);
    }


    private static GamePadState GetState(uint playerIndex, GamePad.Utils.GamePadDeadZone deadZone)
    {
        // Within two unscaled seconds of the last disconnected poll, the cached state is returned
        // without polling, and unscaled time keeps this working while paused. Since both arrays
        // start zeroed, a pad is first polled once unscaledTime reaches 2.
        if (!GamePad.PrevState[playerIndex].IsConnected && Time.unscaledTime - GamePad.DisconnectedTime[playerIndex] < 2)
        {
            return GamePad.PrevState[playerIndex];
        }

        GamePad.RawState pState;
        bool connected = GamePad.NativeMethods.XInputGetState(playerIndex, out pState);
        GamePad.PrevState[playerIndex] = GamePadState.CompareAndCreateState(
            GamePad.PrevState[playerIndex], connected, pState, deadZone);

        if (!GamePad.PrevState[playerIndex].IsConnected)
        {
            // The timestamp is refreshed on every disconnected poll, so a missing pad is polled
            // about every two seconds.
            GamePad.DisconnectedTime[playerIndex] = Time.unscaledTime;
        }

        return GamePad.PrevState[playerIndex];
    }


    public static void SetVibration(uint playerIndex, float leftMotor, float rightMotor)
    {
        GamePad.NativeMethods.XInputSetState(playerIndex, leftMotor, rightMotor);
    }


    public static bool Enable
    {
        set { GamePad.NativeMethods.XInputEnable(value); }
    }


    private static class NativeMethods
    {
        // - XInput version guide (source: http://stackoverflow.com/a/22945720) -
        // XInput 1.4: Windows 8
        // XInput 1.3: DX SDK June 2010
        // XInput 1.2: ?
        // XInput 1.1: Xna Game Studio 4.0
        // XInput 1.0: Xna Game Studio 3.0
        // - XInput.h found in DX SDK June 2010 has an XINPUT_ENABLE_VERSION of 130. -
        // Guide button and XInputEnable exists in XInput 1.3+
        // #100 exists in XInput 1.3+

        internal const bool IsSupported = true;
        private const int ERROR_DEVICE_NOT_CONNECTED = 1167;
        /// <summary>
        /// Set once ordinal 100 is missing from the loaded DLL, so later polls go straight to the
        /// named XInputGetState.
        /// </summary>
        private static bool didOrdinal100Fail = false;


        [DllImport("xinput1_3.dll", EntryPoint = "XInputEnable")]
        internal static extern void XInputEnable(
            [MarshalAs(UnmanagedType.Bool)] bool enable);


        [DllImport("xinput1_3.dll", EntryPoint = "#100")]
        private static extern int
            XInputGetStateBetter(
            uint dwUserIndex,
            out RawState pState);


        [DllImport("xinput1_3.dll", EntryPoint = "XInputGetState")]
        private static extern int
            XInputGetStatePointer(
            uint dwUserIndex,
            out RawState pState);


        /// <summary>
        /// The two-element array holds the left motor speed and then the right motor speed.
        /// </summary>
        [DllImport("xinput1_3.dll", EntryPoint = "XInputSetState")]
        private static extern int
            XInputSetStatePointer(
            uint dwUserIndex,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 2, SizeParamIndex = 0)] short[] pVibration);


        /// <summary>
        /// Returns true when connected and false for ERROR_DEVICE_NOT_CONNECTED, and throws
        /// Win32Exception for any other code; pState is zeroed before the native call.
        /// </summary>
        internal static bool XInputGetState(uint dwUserIndex, out RawState pState)
        {
            int errorCode = 0;
            pState = new RawState();
            if (didOrdinal100Fail)
            {
                errorCode = XInputGetStatePointer(dwUserIndex, out pState);
            }
            else
            {
                // Only EntryPointNotFoundException triggers the switch to the named export; any
                // other exception propagates.
                try
                {
                    errorCode = XInputGetStateBetter(dwUserIndex, out pState);
                }
                catch (System.EntryPointNotFoundException)
                {
                    didOrdinal100Fail = true;
                    errorCode = XInputGetStatePointer(dwUserIndex, out pState);
                }
            }
            if (errorCode == 0)
            {
                return true;
            }
            else if (errorCode == ERROR_DEVICE_NOT_CONNECTED)
            {
                return false;
            }
            else
            {
                throw new Win32Exception(errorCode);
            }
        }


        internal static void XInputSetState(uint dwUserIndex, float leftMotor, float rightMotor)
        {
            // Motor values from 0 to 1 scale to 0–65535, and the cast to short keeps the 16-bit
            // pattern: 1.0 becomes 65535, stored as -1, and 0.5 gives 32767.
            short[] vibration = new[] {
                (short)(int)(leftMotor * ushort.MaxValue),
                (short)(int)(rightMotor * ushort.MaxValue) };
            int errorCode = XInputSetStatePointer(dwUserIndex, vibration);

            // A not-connected result is ignored, so vibrating an absent pad does nothing.
            if (errorCode != 0 && errorCode != NativeMethods.ERROR_DEVICE_NOT_CONNECTED)
            {
                throw new Win32Exception(errorCode);
            }
        }
    }
    internal static class Utils
    {
        private const int LeftStickDeadZone = 7849;
        private const int RightStickDeadZone = 8689;
        private const int TriggerDeadZone = 30;

        /// <summary>
        /// Triggers range from 0 to 255: a raw value of 30 or less gives 0, and 255 gives
        /// (255-30)/(255-30) = 1.
        /// </summary>
        public static float ApplyTriggerDeadZone(byte value, GamePadDeadZone deadZoneMode)
        {
            return ApplyDeadZone(
                value,
                byte.MaxValue,
                deadZoneMode == GamePadDeadZone.None ? 0 : GamePad.Utils.TriggerDeadZone);
        }


        public static Vector2 ApplyLeftStickDeadZone(short valueX, short valueY, GamePadDeadZone deadZoneMode)
        {
            return ApplyStickDeadZone(valueX, valueY, deadZoneMode, GamePad.Utils.LeftStickDeadZone);
        }


        public static Vector2 ApplyRightStickDeadZone(short valueX, short valueY, GamePadDeadZone deadZoneMode)
        {
            return ApplyStickDeadZone(valueX, valueY, deadZoneMode, GamePad.Utils.RightStickDeadZone);
        }


        private static Vector2 ApplyStickDeadZone(
            short valueX,
            short valueY,
            GamePadDeadZone deadZoneMode,
            int deadZoneSize)
        {
            const float maxRange = short.MaxValue;
            float normalX, normalY;
            // Circular mode applies the dead zone to the stick's length and scales both axes by
            // the same ratio, which keeps the direction: a left stick at (20000, 0) gives
            // (20000-7849)/(32767-7849) ≈ 0.488.
            if (deadZoneMode == GamePadDeadZone.Circular)
            {
                float magnitude = (float)Math.Sqrt(
                    (float)valueX * valueX + (float)valueY * valueY);
                float normalizedMagnitude = ApplyDeadZone(magnitude, maxRange, deadZoneSize);
                // The ratio is 0 inside the dead zone, which also avoids dividing by a zero
                // magnitude.
                float ratioMagnitudeToNormalized = normalizedMagnitude > 0 ? normalizedMagnitude / magnitude : 0;
                normalX = Mathf.Clamp(valueX * ratioMagnitudeToNormalized, -1, 1);
                normalY = Mathf.Clamp(valueY * ratioMagnitudeToNormalized, -1, 1);
            }
            else if (deadZoneMode == GamePadDeadZone.IndependentAxes)
            {
                normalX = ApplyDeadZone(valueX, maxRange, deadZoneSize);
                normalY = ApplyDeadZone(valueY, maxRange, deadZoneSize);
            }
            else
            {
                normalX = ApplyDeadZone(valueX, maxRange, 0 /* no dead zone */);
                normalY = ApplyDeadZone(valueY, maxRange, 0 /* no dead zone */);
            }
            return new Vector2(normalX, normalY);
        }


        /// <summary>
        /// Subtracts the dead zone from the magnitude and rescales the rest so it reaches 1 at
        /// maxValue: a raw -20000 with dead zone 8689 gives (-20000+8689)/24078 ≈ -0.47, and -32768
        /// slightly exceeds -1, so the clamp holds it at -1.
        /// </summary>
        private static float ApplyDeadZone(float value, float maxValue, float deadZoneSize)
        {
            if (value < -deadZoneSize)
            {
                value += deadZoneSize;
            }
            else if (value > deadZoneSize)
            {
                value -= deadZoneSize;
            }
            else
            {
                return 0;
            }
            value /= (maxValue - deadZoneSize);
            return Mathf.Clamp(value, -1, 1);
        }


        public enum GamePadDeadZone
        {
            Circular,
            IndependentAxes,
            None,
        }
    }

    /// <summary>
    /// Managed copy of the native state that the imported calls fill; its field order and types
    /// must match the native layout for marshalling.
    /// </summary>
    internal struct RawState
    {
        public uint dwPacketNumber;
        public GamePad stateData;
        public struct GamePad
        {
            public ushort wButtons;
            public byte bLeftTrigger;
            public byte bRightTrigger;
            public short sThumbLX;
            public short sThumbLY;
            public short sThumbRX;
            public short sThumbRY;
        }
    }
}
