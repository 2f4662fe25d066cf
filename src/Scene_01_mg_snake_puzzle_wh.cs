/*
 * Runs a triangle swap puzzle of 25 sprite pieces on a 3-by-9 grid whose cells alternate between
 * up and down, with the two end cells of the bottom row left out. Each piece starts in a cell set
 * in the inspector and must return to where it was laid out in the scene. Start waits for the
 * triangular puzzle item to be applied, then StartGame either finishes at once or wires up click
 * handlers. Clicks select pairs of pieces and swap them, CheckWinPos locks pieces that reach home,
 * and IfWin plays the resolve animations before OnComplete.
 */
using System.Collections.Generic;
using UnityEngine;
using Actions;
using Analytics;

/// <summary>
/// Per-piece data added at runtime by DefaultGridInit: cellIndex is the (row, column) the piece
/// sits in now, winCellIndex is the cell it must reach, and direction is the orientation of that
/// home cell.
/// </summary>
public class PuzzleItem : MonoBehaviourEx
{	
	public Vector2 cellIndex = Vector2.zero;
	public Vector2 winCellIndex = Vector2.zero;
	public Direction direction;

	Sprite m_selfSprite = null;

	/// <summary>
	/// Fetches the Sprite on the same object on first use and caches it; the swap code moves pieces
	/// through this property.
	/// </summary>
	public Sprite selfSprite
	{
		get
		{
			if (m_selfSprite == null) {
				m_selfSprite = gameObject.GetComponent<Sprite> ();
			}
			return m_selfSprite;
		}
	}
}

public class Scene_01_mg_snake_puzzle_wh : MinigameScene
{
	const int c_gridRow = 3;
	const int c_gridCol = 9;
	#pragma warning disable 0649	
	[SerializeField]
	ActiveZone m_zoneApllyTriangularPuzzle;
	[SerializeField]
	List<Sprite> m_puzzle;
	[SerializeField]
	List<Sprite> m_freePuzzle;
	[SerializeField]
	Sprite m_layerGlow;
	[SerializeField]
	GameContainer m_layerArrow;
	[SerializeField]
	Button m_arrowLeft;
	[SerializeField]
	Button m_arrowLeftDown;
	[SerializeField]
	Button m_arrowLeftUp;
	[SerializeField]
	Button m_arrowRight;
	[SerializeField]
	Button m_arrowRightDown;	
	[SerializeField]
	List<CompositionSequence> m_parts_fin_a;	
	[SerializeField]
	CompositionSequence m_animationApplyTriangularPuzzle;
	[SerializeField]
	CompositionSequence m_animationSnakeIdle;
	[SerializeField]
	CompositionSequence m_animationSnakeResolve;
	[SerializeField]
	CompositionSequence m_animationUnlock;
	#pragma warning restore 0649
	PuzzleItem m_lastSelected = null;
	/// <summary>
	/// Local positions of the pieces as laid out in the scene, in m_puzzle order; GetWinPos fills
	/// this list before any piece is moved.
	/// </summary>
	List<Vector3> m_winPos = new List<Vector3>();
	/// <summary>
	/// The (row, column) start cell for each piece, in m_puzzle order; every entry must be a valid
	/// index into the 3-by-9 grid.
	/// </summary>
	[SerializeField]
	List<Vector2> m_startPos;
	/// <summary>
	/// Indexed [row][column]; each used cell stores the scene position of the piece that belongs
	/// there, and SetStartPos uses that position as the cell's place on screen.
	/// </summary>
	Cell[][] m_grid;
	PuzzleItem m_target;
	Cell m_targetCell;
	bool finished = false;

	Tutorial tutorial;

	public override void Awake ()
	{
		base.Awake ();

		m_returnLocationID = "01_prison_wh";
		ShowTipOnClick (m_zoneApllyTriangularPuzzle, "01_no_puzzles");
		m_layerGlow.Hide ();
		m_layerArrow.Hide ();
		m_animationApplyTriangularPuzzle.Stop ();
		m_animationSnakeIdle.StopAndHide ();
		m_animationSnakeResolve.StopAndHide ();
		m_animationUnlock.Stop ();
		foreach (var anim in m_parts_fin_a) {
			anim.StopAndHide ();
		}
		// These three pieces stay hidden until the triangular puzzle item is applied in Start.
		m_puzzle [6].Hide ();
		m_puzzle [5].Hide ();
		m_puzzle [8].Hide ();

	}

	public override void Start ()
	{
		base.Start ();
		readyToPlay = false;
		GenericPanel<MinigamePanel>.Hide ();
		GenericPanel<InventoryPanel>.Show ();
		StartInit ();
		// Applying the item reveals the three hidden pieces, swaps the inventory panel for the
		// minigame panel and starts the game whether or not the task was already complete.
		AddApplyToolTask (
			"01_triangular_puzzle",
			m_zoneApllyTriangularPuzzle,
			(task) => {
				m_zoneApllyTriangularPuzzle.Hide ();
				m_puzzle [6].Show ();
				m_puzzle [5].Show ();
				m_puzzle [8].Show ();
				readyToPlay = true;
				GenericPanel<InventoryPanel>.Hide ();
				GenericPanel<MinigamePanel>.Show ();
				if (!task.complete) {
					// If the player applies the item while the tutorial waits at step 12 with this
					// tool active, the tutorial moves on to the help-button step.
					if (tutorial != null
					    && !Tutorial.isComplete
					    && Tutorial.currentStep == 12
					    && GenericPanel<InventoryPanel>.instance.activeTool != null
					    && GenericPanel<InventoryPanel>.instance.activeTool.name == "01_triangular_puzzle") {
						tutorial.RevertStep (13);
					}

					GameState.Set ("01_puzzle_applied", true);
					PlaySound ("01_mg/01_mg_apply_puzzle");
					Debug.Log ("StartGame");
					StartGame ();
				} else {
					Debug.Log ("StartGame");
					StartGame ();
				}
			},
			Cursor.Type.Apply
		);

		AddTutorial ();
	}

	/// <summary>
	/// Moves every piece to its winning position over 0.25 s, then calls IfWin once that time has
	/// passed; the input blocker keeps clicks out in the meantime.
	/// </summary>
	public override void OnSkip ()
	{
		if (finished)
			return;

		m_inputBlocker.Show ();
		float duration = 0.25f;
		for (int i = 0; i < m_puzzle.Count; i++) {
			m_puzzle [i].color = Color.white;
			m_puzzle [i].RunAction (LocalMoveTo.Create (duration,m_winPos [i]));
		}

		Invoke ("IfWin", duration);
	}

	/// <summary>
	/// The order is required: win positions must be read before the grid copies them, and the grid
	/// must add the PuzzleItem components before SetStartPos reads them and moves the sprites.
	/// </summary>
	void StartInit () {
		GetWinPos ();
		PuzzleGridInit ();
		SetStartPos ();
	}

	/// <summary>
	/// If the start layout is already solved, for example on a later visit, the game finishes at
	/// once and no click handlers are attached.
	/// </summary>
	void StartGame () {
		if (!CheckWinPos ())
			AddPuzzleLogic ();
		else
			IfWin ();
	}

	/// <summary>
	/// Compares each piece's 2D position with its recorded win position. Pieces in place are made
	/// unclickable, and all pieces are checked even after a miss so that every placed piece is
	/// locked.
	/// </summary>
	bool CheckWinPos () {
		bool win = true;
		for (int i = 0; i < m_puzzle.Count; i++) {
			if (m_puzzle [i].pos != (Vector2)m_winPos [i]) {
				// The tint is almost white; it marks a piece as out of place so the check below
				// can tell when it first arrives.
				m_puzzle [i].color = new Color (255f / 255f, 254f / 255f, 254f / 255f, 255f / 255f);
				win = false;
			} else {
				m_puzzle [i].ignoreMouse = true;
				// The sound, the raised z and the part animation fire only when a tinted piece
				// first lands home; setting it to white afterwards keeps this from repeating.
				// m_parts_fin_a must have an entry for every piece index.
				if (m_puzzle [i].color != Color.white) {
					PlaySound ("01_mg/01_mg_puzzle_right");					
					m_puzzle [i].z = -100;
					Debug.Log ("puzzle_part_" + i + "_on_place");
					m_parts_fin_a [i].ShowAndPlay ();
					m_parts_fin_a [i].z = -110;
				}

				m_puzzle [i].color = Color.white;
			}
		}
		return win;
	}

	/// <summary>
	/// Locks all pieces. The resolve, idle and unlock animations play only the first time the
	/// puzzle is completed, chained through their onFinish callbacks; later completions go straight
	/// to OnComplete.
	/// </summary>
	void IfWin () {
		finished = true;
		foreach (var piece in m_puzzle) {
			piece.ignoreMouse = true;
		}
		if (!GameState.Has (name + "_complete")) {
			GameState.Set (name + "_complete", true);
			PlaySound ("01_mg/01_mg_resolve");
			m_animationSnakeResolve.ShowAndPlay ();
			m_animationSnakeResolve.onFinish = (a) => {
				m_animationSnakeResolve.Hide ();
				m_animationSnakeIdle.ShowAndPlay();
				m_animationUnlock.ShowAndPlay ();
				m_animationUnlock.onFinish = delegate(CompositionSequence b) {
					OnComplete ();
				};
			};
		} else {
			OnComplete ();
		}
	}

	void AddPuzzleLogic () {
		foreach (var piece in m_puzzle) {
			piece.cursor = Cursor.Type.HandAnimated;
			piece.onMouseDown += OnPuzzleMouseDown;
		}
	}

	/// <summary>
	/// Reparents the shared glow sprite onto the chosen piece and turns it 180 degrees for Down
	/// triangles so the glow matches the piece's shape.
	/// </summary>
	void ShowGlow (PuzzleItem current) {
		m_layerGlow.transform.parent = current.transform;
		m_layerGlow.transform.localPosition = Vector3.zero;
		m_layerGlow.z = -200f;
		m_layerGlow.Show ();
		m_layerGlow.ignoreMouse = true;
		m_layerGlow.transform.eulerAngles = current.direction == Direction.Down? new Vector3 (0f, 0f, 180f) : Vector3.zero;
	}

	/// <summary>
	/// A first click selects a piece and a second click on the same piece deselects it. A click on
	/// another piece tries a swap and then clears the selection either way. For example, selected A
	/// is in (0,3) with home (1,2), and the clicked B is in (1,2): B's cell equals A's home, so
	/// they swap.
	/// </summary>
	void OnPuzzleMouseDown (MouseResponder m) {
		PlaySound ("01_mg/01_mg_puzzle_click");
		m_target = (m as Sprite).GetComponent<PuzzleItem>();
		if (m_lastSelected == null) {
			m_lastSelected = m_target;
			Debug.Log ("select part if select null");
			ShowGlow (m_target);
			return;
		}
		if (m_lastSelected != null && m_lastSelected == m_target) {
			m_layerGlow.Hide ();
			Debug.Log ("disselect selected");
			m_lastSelected = null;
			return;
		}
		if (m_lastSelected != null && m_lastSelected != m_target) {
			// A swap that puts one of the two pieces into its home cell is always allowed,
			// whatever their orientations.
			if (m_target.cellIndex == m_lastSelected.winCellIndex || m_lastSelected.cellIndex == m_target.winCellIndex) {
				Vector2 buff = m_target.selfSprite.pos;
				m_target.selfSprite.MoveTo (m_lastSelected.selfSprite.pos, 0.1f);
				m_lastSelected.selfSprite.MoveTo (buff, 0.1f);
				Vector2 cell_buff = m_target.cellIndex;
				m_target.cellIndex = m_lastSelected.cellIndex;
				m_lastSelected.cellIndex = cell_buff;

				// Waits 0.2 s, longer than the 0.1 s moves, so CheckWinPos compares positions
				// after the pieces have settled.
				AddTimer (0.2f, (timer) => {
					if (CheckWinPos()) {
						IfWin();
					}
					Debug.Log ("change_win");
				});

			} else if (m_target.direction == m_lastSelected.direction) {
				Debug.Log ("change_false");
				Vector2 buff = m_target.selfSprite.pos;
				m_target.selfSprite.MoveTo (m_lastSelected.selfSprite.pos, 0.1f);
				m_lastSelected.selfSprite.MoveTo (buff, 0.1f);
				Vector2 cell_buff = m_target.cellIndex;
				m_target.cellIndex = m_lastSelected.cellIndex;
				m_lastSelected.cellIndex = cell_buff;
			}
			m_layerGlow.Hide ();
			m_lastSelected = null;
		}


	}

	Cell GetCell (Vector2 index) {
		return m_grid [(int)index.x] [(int)index.y];
	}
	#region shape of logic grid

	void PuzzleGridInit () {
		DefaultGridInit ();
	}

	/// <summary>
	/// Walks the cells row by row and gives each used cell the next win position and a new
	/// PuzzleItem, so 25 used cells take pieces 0 to 24 in order. The unused cells keep a zero
	/// position and take no piece.
	/// </summary>
	void DefaultGridInit () {
		bool isUpDirection = true;
		int currentPuzzleIndex = 0; 
		m_grid = new Cell [c_gridRow] [];
		for (int i = 0; i < c_gridRow; i++) {			
			m_grid [i] = new Cell [c_gridCol];
			for (int j = 0; j < c_gridCol; j++) {
				m_grid [i] [j] = new Cell ();
				if (CellIsUnused (i,j)) {
					m_grid [i] [j].occupied = true;
					m_grid [i] [j].itemPos = Vector3.zero;
				} else {
					m_grid [i] [j].occupied = true;
					m_grid [i] [j].itemPos = m_winPos[currentPuzzleIndex];
					PuzzleItem comp = m_puzzle[currentPuzzleIndex].gameObject.AddComponent<PuzzleItem> ();
					comp.direction = GetDirection (isUpDirection);
					comp.winCellIndex = new Vector2 (i,j);

					currentPuzzleIndex++;
				}
				// Toggled for every cell, including unused ones, and never reset per row; with 9
				// columns, row 0 starts Up, row 1 starts Down and row 2 starts Up.
				isUpDirection = !isUpDirection;
			}
		}
	}

	/// <summary>
	/// Sets each piece's cellIndex to its start cell and places it at that cell's stored position;
	/// a start cell that is unused would put the piece at the origin.
	/// </summary>
	void SetStartPos () {
		for (int i = 0; i < m_puzzle.Count; i++) {
			PuzzleItem comp = m_puzzle[i].gameObject.GetComponent<PuzzleItem>();
			comp.cellIndex = m_startPos [i];
			m_puzzle[i].transform.localPosition = m_grid [(int)m_startPos [i].x] [(int)m_startPos [i].y].itemPos;
		}
	}

	Direction GetDirection (bool isUpDirection) {
		return isUpDirection? Direction.Up: Direction.Down;
	}

	bool CellIsFree (int i, int j)
	{
		if (i == 2) {
			if ((j > 0 && j < 3) || (j > 5 && j < 8)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only (2,0) and (2,8) are excluded, which gives the bottom row its trapezoid shape.
	/// </summary>
	bool CellIsUnused (int i, int j) {
		if (i == 2) {
			if ( j == 0 || j == 8) { 
				return true;
			}
		}
		return false;
	}

	#endregion


	class Cell
	{
		public bool occupied;
		public Vector3 itemPos;
	}
	/// <summary>
	/// Reads the scene layout as the solution, so it must run before SetStartPos moves the pieces.
	/// </summary>
	void GetWinPos () {
		foreach (var sprite in m_puzzle) {
			m_winPos.Add (sprite.transform.localPosition);
		}
	}


	/// <summary>
	/// Adds tutorial steps only while the tutorial is running and sits between steps 12 and 15.
	/// Step 13 points at the help button, and step 15 completes on a click on either the skip
	/// button or the input blocker.
	/// </summary>
	void AddTutorial()
	{
		if (GlobalHint.NeedCollectGameInfo
		    || Tutorial.isComplete
		    || Tutorial.currentStep < 12
		    || Tutorial.currentStep > 15)
			return;

		Debug.Log ("current_step " + Tutorial.currentStep);

		tutorial = Tutorial.instance;

		var step13 = new TutorialStep
		{
			number = 13,
			actionText = "01_open_mg_help_click",
			text = "01_open_mg_help",
			position = new Vector2(540f, 640f) + App.ScreenOffset,
			screen = this,
			arrowsPos = new List<Vector2>
			{
				(Vector2)GenericPanel<MinigamePanel>.instance.btnHelp.transform.position,
			},
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>
			{
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.Hide,
					stepAction = TutorialStep.StepAction.AcivateAllResponders,
					element = GenericPanel<MinigamePanel>.instance.btnHelp,
				},
			}
		};

		step13.onStart += (tutorialStep) =>
		{
			if (AppState.SetIfNot ("0061_dialog_9_show", true)) {
				Debug.LogWarning ("flurry event: 0061_dialog_9_show");
				Debug.LogWarning ("t_log_cal: " + App.LogCalTime ());
				Debug.LogWarning ("t_log_play: " + App.LogPlayTime ());
				MonoSingleton<Flurry>.Instance.LogEvent ("0061_dialog_9_show", new Dictionary<string, string> {
					{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}
				});
			}
		};


		GenericPanel<MinigamePanel>.instance.btnHelp.onMouseClick += step13.OnElementAction;

		var step15 = new TutorialStep
		{
			number = 15,
			actionText = "tutorial_default_click",
			text = "01_about_mg_skip",
			position = new Vector2(670f, 760f) + App.ScreenOffset,
			screen = this,
			arrowsPos = new List<Vector2>
			{
				new Vector2(100f, 1000f) + App.ScreenOffset,
			},
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>
			{
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.Hide,
					stepAction = TutorialStep.StepAction.Complete,
					element = GenericPanel<MinigamePanel>.instance.btnSkip,
				},
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.Hide,
					stepAction = TutorialStep.StepAction.Complete,
					element = m_inputBlocker,
				},
			}
		};

		GenericPanel<MinigamePanel>.instance.btnSkip.onMouseClick += step15.OnElementAction;
		m_inputBlocker.onMouseClick += step15.OnElementAction;

		step15.onStart += (tutorialStep) =>
		{

			if (AppState.SetIfNot ("0062_dialog_10_show", true)) {
				Debug.LogWarning ("flurry event: 0062_dialog_10_show");
				Debug.LogWarning ("t_log_cal: " + App.LogCalTime ());
				Debug.LogWarning ("t_log_play: " + App.LogPlayTime ());
				MonoSingleton<Flurry>.Instance.LogEvent ("0062_dialog_10_show", new Dictionary<string, string> {
					{"t_log_cal", App.LogCalTime()}, {"t_log_play", App.LogPlayTime()}
				});
			}

			// Clears the skip cooldown so the skip button works right away, and shows the blocker
			// so that any click on the screen also ends the step.
			MinigamePanel.skipCooldown = 0f;
			m_inputBlocker.Show ();
		};

		step15.onFinish += (TutorialStep t) =>
		{
			m_inputBlocker.Hide ();
		};

		tutorial.RegisterTutorialStep(step13);
		tutorial.RegisterTutorialStep(step15);

		tutorial.Start (this);

		// If the tutorial is already at step 14 when this screen opens, it moves straight to the
		// skip hint.
		if (Tutorial.currentStep == 14) {
			tutorial.RevertStep (15);
		}
	}

	public override void OnBecameTop ()
	{
		base.OnBecameTop ();
		// When this screen is on top again at step 14, the skip hint is shown again, unless
		// AddTutorial registered no steps.
		if (tutorial != null && !Tutorial.isComplete && Tutorial.currentStep == 14) {
			tutorial.RevertStep (15);
		}
	}

}
