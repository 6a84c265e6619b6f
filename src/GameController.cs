/*
 * Runs a level: it records play time until FinishLevel, toggles pause from the gamepad Start
 * button or Escape by setting Time.timeScale to 0 or 1 and swapping the overlays, and loads scenes
 * to restart, advance, return to the menu or quit. PieceOfLight objects register with AddPiece and
 * report collection with GotPiece. Awake resizes ColorTexture and LightTexture from the camera's
 * pixel size according to the quality level, before Start unpauses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class GameController : MonoBehaviour {
	public RenderTexture ColorTexture;
	public RenderTexture LightTexture;
	public Camera MainCamera;

	private float playTime;
	private bool levelFinished;

    public GameObject NormalOverlay;
    public GameObject PausedOverlay;
	
	public bool enableMouse = false;

    public event System.Action<int, int> PiecesChanged;

    /// <summary>
    /// These are sets, so registering or collecting the same piece twice counts once.
    /// </summary>
    private readonly HashSet<PieceOfLight> pieces = new HashSet<PieceOfLight>();
    private readonly HashSet<PieceOfLight> gotPieces = new HashSet<PieceOfLight>();

    public int TotalPieces { get { return pieces.Count; } }
    public int GotPieces { get { return gotPieces.Count; } }
    public float PlayTime { get { return playTime; } }

    /// <summary>
    /// Scaling rule for one quality level: how to round the camera size and the factor applied to
    /// it first.
    /// </summary>
    private struct ScaleLevel {
        public PowerOfTwoMode PowerOfTwo;
        public float ScaleCoef;

        public ScaleLevel(PowerOfTwoMode mode, float coef) {
            PowerOfTwo = mode;
            this.ScaleCoef = coef;
        }

        public static ScaleLevel One() { return new ScaleLevel(PowerOfTwoMode.None, 0); }
        public static ScaleLevel FreeScale(float coef) { return new ScaleLevel(PowerOfTwoMode.Free, coef); }
    	public static ScaleLevel LowerPower(float coef) { return new ScaleLevel(PowerOfTwoMode.LowerPower, coef); }
        public static ScaleLevel UpperPower(float coef) { return new ScaleLevel(PowerOfTwoMode.UpperPower, coef); }
    }

    private struct LightDetail {
        public readonly bool AsScreen;
        public readonly int Width, Height;

        public LightDetail(bool same, int w, int h) {
            this.AsScreen = same;
            this.Width = w;
            this.Height = h;
        }

        public static LightDetail SameAsScreen() { return new LightDetail(true, 0, 0); }
        public static LightDetail FixedSize(int width, int height) { return new LightDetail(false, width, height); }
    }

    private enum PowerOfTwoMode {
        None,
        Free,
        LowerPower,
        UpperPower
    }

	/// <summary>
	/// Both tables are indexed by QualitySettings.GetQualityLevel() in Awake, so only quality
	/// levels 0 to 2 are valid; a higher level throws IndexOutOfRangeException.
	/// </summary>
	private ScaleLevel[] Levels = new ScaleLevel[] { ScaleLevel.LowerPower(0.9f), ScaleLevel.One(), ScaleLevel.UpperPower(1.2f) };
    private LightDetail[] LightDetails = new LightDetail[] { LightDetail.FixedSize(256, 128), LightDetail.FixedSize(512, 256), LightDetail.SameAsScreen() };

    void Start() {
    	if (this.NormalOverlay != null) NormalOverlay.SetActive(true);
        if (this.PausedOverlay != null) PausedOverlay.SetActive(false);

        Pause(false);

        if (enableMouse) {
        	Cursor.lockState = CursorLockMode.None;
        	Cursor.visible = true;
        }
    }
 
    void Update() {
        if (!levelFinished)
            playTime = Time.timeSinceLevelLoad;

        if (InputManager.Instance.WasButtonPressed("GamePad0.Start") || Input.GetKeyDown(KeyCode.Escape)) {
            // Toggles pause: it pauses when time is running and resumes when time is stopped.
            Pause(Time.timeScale > float.Epsilon);
        }
    }

    /// <summary>
    /// The game pauses when the application is paused but stays paused on resume, leaving the
    /// player to unpause.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        // pause game
        if (pauseStatus)
            Pause(true);
    }
 
    public void ExitGame() {
        Application.Quit();
    }

    public void StartNewGame() {
    	// increment level index =P
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    public void ReturnToMenu() {
        Application.LoadLevel("MainMenu");
    }

    public void RestartLevel() {
        Application.LoadLevel(Application.loadedLevel);
    }

    public void GameOver() {
        Debug.Log("TODO: GAME OVER");
        ReturnToMenu();
    }

    public void Pause(bool pause) {
        Time.timeScale = pause ? 0 : 1;

        if (NormalOverlay != null) {
            NormalOverlay.SetActive(!pause);
        }
        
        if (PausedOverlay != null) {
            PausedOverlay.SetActive(pause);
        }

        var control = GetComponentInChildren<EventSystem>();
        if (control != null) {
            // While paused, the first Button under PausedOverlay takes UI focus so the menu can be
            // navigated by gamepad or keyboard; otherwise focus is cleared.
            if (pause && PausedOverlay != null) {
                control.SetSelectedGameObject(PausedOverlay.GetComponentInChildren<Button>().gameObject);
            } else {
                control.SetSelectedGameObject(null);
            }
        }
    }

    public void LevelOut() {
        Debug.Log("TODO: LOAD NEXT LEVEL");
        Application.LoadLevel("MainMenu");
    }

    public void GetStringTranslated(Text control, string id, string[] args) {
        // id itself is the format string, and args fill its placeholders.
        control.text = string.Format(id, args);
    }

    void Awake() {
        int level = QualitySettings.GetQualityLevel();
        ScaleLevel lvl = Levels[level];

        // A None entry, which is quality level 1, leaves both textures at their existing sizes.
        if (lvl.PowerOfTwo == PowerOfTwoMode.None)
            return;

        Vector2 size = new Vector2(this.MainCamera.pixelWidth, this.MainCamera.pixelHeight);

        size *= lvl.ScaleCoef;

        int width = 1, height = 1;
        // UpperPower rounds each side up to a power of two: 1920×1080 at 1.2 is 2304×1296, giving
        // 4096×2048.
        if (lvl.PowerOfTwo == PowerOfTwoMode.UpperPower) {
    	    for (; width < size.x; width <<= 1);
    	    for (; height < size.y; height <<= 1);
        } else if (lvl.PowerOfTwo == PowerOfTwoMode.LowerPower) {
        	// LowerPower keeps the largest power of two below the size, at least 1: 1920×1080 at
        	// 0.9 is 1728×972, giving 1024×512.
        	for (; width<<1 < size.x;  width <<= 1);
    	    for (; height<<1 < size.y; height <<= 1);
        }
        else {
        	// Addition binds tighter than shifts, so this rounds up to a multiple of 16: 1000
        	// gives 1008.
        	width = (int)size.x + 15 >> 4 << 4;
        	height = (int)size.y + 15 >> 4 << 4;
        }
 
        this.ColorTexture.width = width;
        this.ColorTexture.height = height;

        var lDetails = LightDetails[level];
        if (lDetails.AsScreen) {
            this.LightTexture.width = this.ColorTexture.width;
            this.LightTexture.height = this.ColorTexture.height;
        } else {
            this.LightTexture.width = lDetails.Width;
            this.LightTexture.height = lDetails.Height;
        }
    }

    public void AddPiece(PieceOfLight piece) {
        this.pieces.Add(piece);
    }

    public void GotPiece(PieceOfLight piece) {
        this.gotPieces.Add(piece);
        // AddPiece raises no event, so listeners see a new total only when the next piece is
        // collected.
        if (PiecesChanged != null)
            PiecesChanged(this.gotPieces.Count, this.pieces.Count);
    }

    public void FinishLevel() {
        this.levelFinished = true;
    }
}
