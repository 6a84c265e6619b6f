using System;
using System.Collections.Generic;

public class InputManager {
    public static readonly InputManager Instance = new InputManager();

    // packet number of the last state read for each button name
    private readonly Dictionary<string, uint> readPackets = new Dictionary<string, uint>();

    // name: "GamePad<index>.<GamePadButtons name>", e.g. "GamePad0.Start"
    public bool WasButtonPressed(string name) {
        string[] parts = name.Split('.');
        uint index = uint.Parse(parts[0].Substring("GamePad".Length));
        GamePadButtons button = (GamePadButtons)Enum.Parse(typeof(GamePadButtons), parts[1]);

        GamePadState state = GamePad.GetState(index);

        // ButtonsPressed stays set until the packet number changes: count each press once
        uint readPacket;
        if (readPackets.TryGetValue(name, out readPacket) && readPacket == state.PacketNumber)
            return false;

        readPackets[name] = state.PacketNumber;
        return state.GetButtonPressed(button);
    }
}
