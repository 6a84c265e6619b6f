// The example scene: does Unity's part for one level built in code, runs it for three seconds
// of frames and prints what changes.
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Awake sizes both render textures from this level and the camera's pixel size; the tests expect
// 1024x512 colour and 256x128 light at 1280x720.
QualitySettings.SetQualityLevel(0);

// Camera.main and the background's FakeParallax find the camera by this tag.
GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
cameraObject.transform.position = new Vector3(0, 0, -10);
Camera camera = cameraObject.AddComponent<Camera>();
camera.orthographic = true;
camera.orthographicSize = 5;
camera.aspect = 16f / 9;
camera.pixelWidth = 1280;
camera.pixelHeight = 720;

// PieceOfLight and CallMethodOnObjectByName find the controller by this tag.
GameObject controllerObject = new GameObject("GameController") { tag = "GameController" };
GameController controller = controllerObject.AddComponent<GameController>();
controller.MainCamera = camera;
controller.ColorTexture = new RenderTexture();
controller.LightTexture = new RenderTexture();
controller.NormalOverlay = Child(controllerObject, "NormalOverlay");
controller.PausedOverlay = Child(controllerObject, "PausedOverlay");
// A pause selects this button, and the loop prints its name when the game pauses.
Child(controller.PausedOverlay, "ResumeButton").AddComponent<Button>();
EventSystem eventSystem = Child(controllerObject, "EventSystem").AddComponent<EventSystem>();
controller.PiecesChanged += (got, total) => Console.WriteLine("  pieces of light got: {0} of {1}", got, total);

GameObject limits = new GameObject("Limits") { tag = "Limits" };
// The 30x12 box spans x -15 to 15 and y -6 to 6. Follow2D keeps the 17.78x10 view (size 5, aspect
// 16/9) inside it, so the camera centre stays within x ±6.11 and y ±1.
limits.AddComponent<BoxCollider2D>().size = new Vector2(30, 12);

GameObject player = new GameObject("Player");
Collider2D playerCollider = player.AddComponent<BoxCollider2D>();
Follow2D follow = cameraObject.AddComponent<Follow2D>();
follow.Target = player;
follow.LimitsTag = "Limits";
cameraObject.AddComponent<DrawPost>().ColorSource = controller.ColorTexture;

GameObject background = new GameObject("Background");
background.AddComponent<FakeParallax>().ParallaxScale = new Vector2(0.5f, 0.25f);

// Piece 1 is reached at frame 17. The pause from frame 10 to 16 holds the player at (2, 0.5); it
// then moves to (2.2, 0.55), 0.97 away. Piece 2 lies beyond the 12 units that 3 s allow.
GameObject[] pieces = { new GameObject("Piece 1"), new GameObject("Piece 2") };
pieces[0].transform.position = new Vector3(3, 0, 0);
pieces[1].transform.position = new Vector3(40, 0, 0);
foreach (GameObject piece in pieces)
    piece.AddComponent<PieceOfLight>();

GameObject mob = new GameObject("Mob");
WeakPoint weakPoint = Child(mob, "WeakPoint").AddComponent<WeakPoint>();
MobController mobController = mob.AddComponent<MobController>();

// Only these objects get messages, and every Awake runs before any Start. Limits is only found by
// tag, and the loop moves the player.
GameObject[] scene = { controllerObject, cameraObject, background, pieces[0], pieces[1], mob };
foreach (string message in new[] { "Awake", "Start" })
    foreach (GameObject gameObject in scene)
        gameObject.SendMessage(message);
Console.WriteLine("quality 0, camera 1280x720: colour texture {0}x{1}, light texture {2}x{3}",
    controller.ColorTexture.width, controller.ColorTexture.height, controller.LightTexture.width, controller.LightTexture.height);
Console.WriteLine("started: time scale {0}, normal overlay shown {1}, pieces {2} of {3}",
    Time.timeScale, controller.NormalOverlay.activeSelf, controller.GotPieces, controller.TotalPieces);

// Pad 0 is plugged in before the first read, because a pad found disconnected is not asked again
// for 2 s.
SetPad(0); // pad 0 plugged in, nothing held
bool paused = false;
// 60 frames of 0.05 s. Advance comes before the Updates, so a pause set in frame 10's Update stops
// movement from frame 11.
for (int frame = 1; frame <= 60; frame++) {
    Time.Advance(0.05f);
    switch (frame) {
        case 10: case 16:
            // The key is cleared after the Updates, so GetKeyDown sees it for one frame: frame 10
            // pauses and frame 16 resumes.
            Input.keysDown.Add(KeyCode.Escape);
            Console.WriteLine("frame {0}: Escape pressed", frame);
            break;
        case 44: case 52:
            // Only the change to held counts as a press: frame 44 pauses and frame 52 resumes, at
            // unscaled 2.20 and 2.60 s.
            SetPad((ushort)GamePadButtons.Start);
            Console.WriteLine("frame {0}: Start held on pad 0 (unscaled time {1:F2} s)", frame, Time.unscaledTime);
            break;
        case 48: case 55:
            SetPad(0);
            Console.WriteLine("frame {0}: Start released", frame);
            break;
        case 30:
            // The weak point comes back inactive and without a parent.
            mobController.OnWeakPointBroken(weakPoint);
            Console.WriteLine("frame 30: the mob's weak point broke: active {0}, parent {1}",
                weakPoint.gameObject.activeSelf, weakPoint.transform.parent == null ? "none" : "mob");
            break;
        case 57:
            new CallMethodOnObjectByName { ObjectTag = "GameController", ComponentTypeName = "GameController", MethodName = "FinishLevel" }
                .OnStateEnter(null, new AnimatorStateInfo(), 0);
            Console.WriteLine("frame 57: level finished (animator state calls GameController.FinishLevel)");
            break;
    }

    player.transform.position += new Vector3(4, 1, 0) * Time.deltaTime;
    // Nothing detects collisions, so the host sends the trigger when the player is within 1 unit.
    // A piece that was got is inactive, so SendMessage skips it and it counts once.
    foreach (GameObject piece in pieces)
        if (Vector3.Distance(player.transform.position, piece.transform.position) < 1)
            piece.SendMessage("OnTriggerEnter2D", playerCollider);
    foreach (GameObject gameObject in scene)
        gameObject.SendMessage("Update");
    cameraObject.SendMessage("OnPostRender");
    Input.keysDown.Clear();

    // Reports each switch once, read from the time scale after the frame's Updates.
    if (paused != (Time.timeScale == 0)) {
        paused = !paused;
        Console.WriteLine(paused
            ? "  paused: time scale 0, paused overlay shown, selected " + eventSystem.currentSelectedGameObject.name
            : "  resumed: time scale 1, normal overlay shown, selection cleared");
    }
    if (frame % 10 == 0)
        Console.WriteLine("frame {0}: play time {1:F2} s, player {2}, camera {3}, background {4}",
            frame, controller.PlayTime, player.transform.position, cameraObject.transform.position, background.transform.position);
}
Console.WriteLine("screen shows the colour texture: {0}, its contents discarded: {1}",
    Graphics.screen == controller.ColorTexture, controller.ColorTexture.contentsDiscarded);

GameObject Child(GameObject parent, string name) {
    GameObject child = new GameObject(name);
    child.transform.SetParent(parent.transform);
    return child;
}

void SetPad(ushort buttons) {
    XInputStubSetPad(0, buttons, 0, 0, 0, 0, 0, 0);
}

// The pad-setting entry of the XInput library that GamePad reads, so the example can hold buttons.
[DllImport("xinput1_3.dll")]
static extern void XInputStubSetPad(uint index, ushort buttons, byte leftTrigger, byte rightTrigger,
    short leftX, short leftY, short rightX, short rightY);
