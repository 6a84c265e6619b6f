/*
 * Tests GameController on the fresh level HostTest loads. Each test builds a controller tagged
 * GameController with NormalOverlay, PausedOverlay (holding one Button) and EventSystem children.
 * The Paused property reads pause from the time scale and asserts that the overlays and the
 * selection agree, so every use of it also checks the pause screen. The tests drive the controller
 * through the messages Unity would send or its public members, then read static engine state such
 * as the time scale, cursor and loaded level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GameControllerTests : HostTest {
    private readonly GameController controller;
    private readonly GameObject button;
    private readonly EventSystem eventSystem;

    public GameControllerTests() {
        controller = Add<GameController>("GameController");
        controller.NormalOverlay = Child(controller.gameObject, "NormalOverlay");
        controller.PausedOverlay = Child(controller.gameObject, "PausedOverlay");
        button = Child(controller.PausedOverlay, "Button");
        button.AddComponent<Button>();
        eventSystem = Child(controller.gameObject, "EventSystem").AddComponent<EventSystem>();
    }

    // paused or running, with the overlays and the selection that go with it
    private bool Paused {
        get {
            bool paused = Time.timeScale == 0;
            Assert.Equal(paused, controller.PausedOverlay.activeSelf);
            Assert.Equal(!paused, controller.NormalOverlay.activeSelf);
            Assert.Equal(paused ? button : null, eventSystem.currentSelectedGameObject);
            return paused;
        }
    }

    [Fact]
    public void StartRunsTimeAndEscapeTogglesPause() {
        // Starting from a paused state with the cursor locked and hidden shows that Start itself
        // sets time scale 1 and, with enableMouse on, frees and shows the cursor.
        Time.timeScale = 0;
        controller.enableMouse = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        controller.gameObject.SendMessage("Start");
        Assert.False(Paused);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);

        // Escape stays in keysDown across both Updates, so each reads it as pressed and the pause
        // toggles twice.
        Input.keysDown.Add(KeyCode.Escape);
        controller.gameObject.SendMessage("Update");
        Assert.True(Paused);
        controller.gameObject.SendMessage("Update");
        Assert.False(Paused);
    }

    [Fact]
    public void ApplicationPausePausesAndCancelResumesOnlyWhilePaused() {
        // While running, OnCancel must leave the selection and time scale alone; only after
        // OnApplicationPause(true) does it resume.
        CancelMenu menu = controller.PausedOverlay.AddComponent<CancelMenu>();
        controller.gameObject.SendMessage("Start");
        eventSystem.SetSelectedGameObject(button);
        menu.OnCancel(null);
        Assert.Equal(button, eventSystem.currentSelectedGameObject);
        Assert.Equal(1, Time.timeScale);

        controller.gameObject.SendMessage("OnApplicationPause", true);
        Assert.True(Paused);
        menu.OnCancel(null);
        Assert.False(Paused);
    }

    [Fact]
    public void LevelFlowLoadsNextSameAndMenuLevels() {
        // From level 3, StartNewGame is expected to load 4. RestartLevel reloads 4 and resets the
        // 1 s just advanced.
        Application.LoadLevel(3);
        controller.StartNewGame();
        Assert.Equal(4, Application.loadedLevel);
        Time.Advance(1);
        controller.RestartLevel();
        Assert.Equal(4, Application.loadedLevel);
        Assert.Equal(0, Time.timeSinceLevelLoad);
        Assert.Equal("TODO: GAME OVER", Logged(controller.GameOver));
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // Loading by index clears the level name to null, so this MainMenu check proves that
        // LevelOut loaded it.
        Application.LoadLevel(3);
        Assert.Equal("TODO: LOAD NEXT LEVEL", Logged(controller.LevelOut));
        Assert.Equal("MainMenu", Application.loadedLevelName);

        controller.ExitGame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void PiecesRegisterAreGotOnceAndPlayTimeStopsAtFinish() {
        List<string> changes = new List<string>();
        controller.PiecesChanged += (got, total) => changes.Add(got + " of " + total);
        // Both pieces register at Start, so TotalPieces is 2; any collider serves as the trigger
        // argument.
        PieceOfLight[] pieces = { Add<PieceOfLight>(), Add<PieceOfLight>() };
        foreach (PieceOfLight piece in pieces)
            piece.gameObject.SendMessage("Start");
        Assert.Equal(2, controller.TotalPieces);

        pieces[0].gameObject.SendMessage("OnTriggerEnter2D", Add<BoxCollider2D>());
        Assert.Equal(1, controller.GotPieces);
        Assert.Equal(new[] { "1 of 2" }, changes);
        Assert.False(pieces[0].gameObject.activeSelf);

        // PlayTime gains the 0.5 s delta; after FinishLevel, a further 0.5 s leaves it at 0.5.
        Time.Advance(0.5f);
        controller.gameObject.SendMessage("Update");
        Assert.Equal(0.5f, controller.PlayTime);
        controller.FinishLevel();
        Time.Advance(0.5f);
        controller.gameObject.SendMessage("Update");
        Assert.Equal(0.5f, controller.PlayTime);
    }

    /// <summary>
    /// At 1280x720, quality 0 expects 1024x512 colour and 256x128 light, quality 1 the 1x1 set
    /// beforehand, and quality 2 2048x1024 for both.
    /// </summary>
    [Theory]
    [InlineData(0, 1024, 512, 256, 128)]
    [InlineData(1, 1, 1, 1, 1)]
    [InlineData(2, 2048, 1024, 2048, 1024)]
    public void AwakeSizesRenderTexturesForQuality(int quality, int colorWidth, int colorHeight, int lightWidth, int lightHeight) {
        controller.MainCamera = Add<Camera>();
        controller.MainCamera.pixelWidth = 1280;
        controller.MainCamera.pixelHeight = 720;
        controller.ColorTexture = new RenderTexture { width = 1, height = 1 };
        controller.LightTexture = new RenderTexture { width = 1, height = 1 };
        QualitySettings.SetQualityLevel(quality);
        controller.gameObject.SendMessage("Awake");
        Assert.Equal(new[] { colorWidth, colorHeight, lightWidth, lightHeight }, new[] {
            controller.ColorTexture.width, controller.ColorTexture.height,
            controller.LightTexture.width, controller.LightTexture.height });
    }

    [Fact]
    public void TranslatedTextFormatsIdWithArgs() {
        Text text = Add<Text>();
        controller.GetStringTranslated(text, "{0} of {1}", new[] { "2", "5" });
        Assert.Equal("2 of 5", text.text);
    }

    [Fact]
    public void StateEnterCallsNamedMethodOnTaggedObject() {
        // Called with no Animator; MethodArgs passes true to Pause.
        new CallMethodOnObjectByName {
            ObjectTag = "GameController", ComponentTypeName = "GameController", MethodName = "Pause", MethodArgs = new object[] { true }
        }.OnStateEnter(null, new AnimatorStateInfo(), 0);
        Assert.True(Paused);
    }
}
