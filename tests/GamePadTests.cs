/*
 * Tests GamePad against the XInput library's host entry points, which set a pad's buttons,
 * triggers and sticks, unplug it, and read its motors back. Each test starts 3 s past HostTest's
 * start. The tests cover dead zones per axis, press and release by packet, the 2 s disconnect
 * hold-off, vibration with Enable, and pausing on pad 0's Start.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

// Pads read through the XInput device stand-in; the host plugs them in and holds their buttons
public class GamePadTests : HostTest {
    [DllImport("xinput1_3.dll")]
    private static extern void XInputStubSetPad(uint index, ushort buttons, byte leftTrigger, byte rightTrigger,
        short leftX, short leftY, short rightX, short rightY);

    [DllImport("xinput1_3.dll")]
    private static extern void XInputStubUnplug(uint index);

    [DllImport("xinput1_3.dll")]
    private static extern void XInputStubGetMotors(uint index, out ushort left, out ushort right);

    public GamePadTests() {
        // past the 2 s in which a pad found disconnected is not asked again
        Time.Advance(3);
    }

    private static void Hold(uint index, GamePadButtons buttons) {
        XInputStubSetPad(index, (ushort)buttons, 0, 0, 0, 0, 0, 0);
    }

    [Fact]
    public void GetStateReadsButtonsAndAxesPastIndependentDeadZones() {
        // Each axis is cut on its own: left x 7849 reads 0 while y 20308 reads 0.5. Right x -8690
        // reads just below 0, and -32768 reads -1. Trigger 30 reads 0 and 255 reads 1.
        XInputStubSetPad(2, (ushort)(GamePadButtons.A | GamePadButtons.Start), 30, 255, 7849, 20308, -8690, -32768);
        GamePadState state = GamePad.PlayerThree;
        Assert.True(state.IsConnected);
        Assert.Equal(GamePadButtons.A | GamePadButtons.Start, state.Buttons);
        Assert.Equal(new Vector2(0, 0.5f), state.Axes.LStick);
        Assert.InRange(state.Axes.RStick.x, -0.001f, -0.00001f);
        Assert.Equal(-1, state.Axes.RStick.y);
        Assert.Equal(0, state.Axes.LTrigger);
        Assert.Equal(1, state.Axes.RTrigger);

        // A change makes a new packet. A stays held, so only B reads pressed and Start released.
        Hold(2, GamePadButtons.A | GamePadButtons.B);
        GamePadState next = GamePad.GetState(2);
        Assert.NotEqual(state.PacketNumber, next.PacketNumber);
        Assert.Equal(GamePadButtons.B, next.ButtonsPressed);
        Assert.Equal(GamePadButtons.Start, next.ButtonsReleased);

        // held with nothing changed: the same packet, no press or release read again
        GamePadState held = GamePad.GetState(2);
        Assert.Equal(GamePadButtons.A | GamePadButtons.B, held.Buttons);
        Assert.Equal((GamePadButtons)0, held.ButtonsPressed | held.ButtonsReleased);
    }

    [Fact]
    public void DisconnectedPadIsNotAskedAgainWithinTwoSeconds() {
        // Plugged in again at once, the pad still reads disconnected after 1.9 s and connected
        // after 2.1 s.
        XInputStubUnplug(1);
        Assert.False(GamePad.PlayerTwo.IsConnected);
        Hold(1, GamePadButtons.A);
        Time.Advance(1.9f);
        Assert.False(GamePad.PlayerTwo.IsConnected);
        Time.Advance(0.2f);
        Assert.True(GamePad.PlayerTwo.IsConnected);
    }

    [Fact]
    public void VibrationAndEnableReachTheDevice() {
        // Strength 1 reaches the motor as 65535 and 0.5 as 32767; with Enable false, both motors
        // read 0.
        Hold(3, 0);
        GamePad.SetVibration(3, 1, 0.5f);
        ushort left, right;
        XInputStubGetMotors(3, out left, out right);
        Assert.Equal(new[] { 65535, 32767 }, new int[] { left, right });

        GamePad.Enable = false;
        try {
            XInputStubGetMotors(3, out left, out right);
            Assert.Equal(new[] { 0, 0 }, new int[] { left, right });
        } finally {
            GamePad.Enable = true;
        }
    }

    [Fact]
    public void StartHeldOnPadZeroPausesOnceAndPressedAgainResumes() {
        // The pad reads released first. The second held Update sees the same packet, so Start
        // pauses once; releasing and pressing again resumes.
        GameController controller = Add<GameController>();
        Hold(0, 0);
        controller.gameObject.SendMessage("Update");
        Hold(0, GamePadButtons.Start);
        for (int frame = 0; frame < 2; frame++)
            controller.gameObject.SendMessage("Update");
        Assert.Equal(0, Time.timeScale);

        Hold(0, 0);
        controller.gameObject.SendMessage("Update");
        Hold(0, GamePadButtons.Start);
        controller.gameObject.SendMessage("Update");
        Assert.Equal(1, Time.timeScale);
        XInputStubUnplug(0);
    }
}
