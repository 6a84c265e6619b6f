/* Stand-in for the XInput device library (xinput1_3.dll): four pads kept in memory. The host
   (the example or a test) plugs a pad in, sets what is held on it and unplugs it through the
   XInputStub* exports; GamePad.cs reads it through XInput's own exports. There is no ordinal
   #100, so GamePad.cs uses XInputGetState. */
#include <stdint.h>
#include <string.h>

#define PAD_COUNT 4
#define ERROR_DEVICE_NOT_CONNECTED 1167

typedef struct {
    uint16_t wButtons;
    uint8_t bLeftTrigger;
    uint8_t bRightTrigger;
    int16_t sThumbLX, sThumbLY, sThumbRX, sThumbRY;
} XINPUT_GAMEPAD;

typedef struct {
    uint32_t dwPacketNumber;
    XINPUT_GAMEPAD Gamepad;
} XINPUT_STATE;

typedef struct {
    uint16_t wLeftMotorSpeed, wRightMotorSpeed;
} XINPUT_VIBRATION;

static struct {
    int connected;
    XINPUT_STATE state;
    XINPUT_VIBRATION vibration;
} pads[PAD_COUNT];

static int enabled = 1;

uint32_t XInputGetState(uint32_t index, XINPUT_STATE *state) {
    if (index >= PAD_COUNT || !pads[index].connected)
        return ERROR_DEVICE_NOT_CONNECTED;
    *state = pads[index].state;
    if (!enabled)
        memset(&state->Gamepad, 0, sizeof state->Gamepad);
    return 0;
}

uint32_t XInputSetState(uint32_t index, const XINPUT_VIBRATION *vibration) {
    if (index >= PAD_COUNT || !pads[index].connected)
        return ERROR_DEVICE_NOT_CONNECTED;
    pads[index].vibration = *vibration;
    return 0;
}

/* While disabled, pads report neutral data and the motors stop: the state read changes */
void XInputEnable(int enable) {
    enabled = enable;
    for (int i = 0; i < PAD_COUNT; i++)
        pads[i].state.dwPacketNumber++;
}

/* The host's part: plugs pad index in (if it is not) with this state; the packet number moves
   only when what the pad reports changes */
void XInputStubSetPad(uint32_t index, uint16_t buttons, uint8_t leftTrigger, uint8_t rightTrigger,
                      int16_t leftX, int16_t leftY, int16_t rightX, int16_t rightY) {
    XINPUT_GAMEPAD gamepad = { buttons, leftTrigger, rightTrigger, leftX, leftY, rightX, rightY };
    if (!pads[index].connected || memcmp(&gamepad, &pads[index].state.Gamepad, sizeof gamepad) != 0)
        pads[index].state.dwPacketNumber++;
    pads[index].connected = 1;
    pads[index].state.Gamepad = gamepad;
}

void XInputStubUnplug(uint32_t index) {
    pads[index].connected = 0;
}

/* The speeds the motors of pad index run at: none while XInput is disabled */
void XInputStubGetMotors(uint32_t index, uint16_t *left, uint16_t *right) {
    *left = enabled ? pads[index].vibration.wLeftMotorSpeed : 0;
    *right = enabled ? pads[index].vibration.wRightMotorSpeed : 0;
}
