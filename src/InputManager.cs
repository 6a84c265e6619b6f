/*
 * Splits a name like GamePad0.Start into pad index 0 and the Start flag, then asks that pad's
 * state whether the button was just pressed.
 */
using System;

public class InputManager {
    public static readonly InputManager Instance = new InputManager();

    // name: "GamePad<index>.<GamePadButtons name>", e.g. "GamePad0.Start"
    public bool WasButtonPressed(string name) {
        string[] parts = name.Split('.');
        uint index = uint.Parse(parts[0].Substring("GamePad".Length));
        GamePadButtons button = (GamePadButtons)Enum.Parse(typeof(GamePadButtons), parts[1]);

        return GamePad.GetState(index).GetButtonPressed(button);
    }
}
