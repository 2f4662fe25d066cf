/*
 * Runs a swap puzzle in which each piece is a container holding a front sprite from
 * m_puzzlePicture1 and a back sprite from m_puzzlePicture2. m_startPos[i] holds which m_winPos
 * slot container i occupies. Play stays blocked until the 29_puzzle item is applied. Clicking two
 * pieces swaps their slots, and every third swap turns all pieces to the other picture. Winning
 * needs every container in its own slot; the layout is saved on leave and the shown picture on
 * every change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_31_mg_dwarf_puzzle_sw : MinigameScene
{
	const float FADE_TIME = 0.25f;
	const float TURN_TIME = 0.8f;
	const float TURN_ANGLE = 180;
	const int MAX_COUNTER = 3;

	[SerializeField] private ActiveZone m_zoneApplyPuzzle;

	[SerializeField] private List<CompositionSequence> m_animationLight;
	[SerializeField] private CompositionSequence m_animationLightAction;
	[SerializeField] private CompositionSequence m_animationLightFinal;
	[SerializeField] private CompositionSequence m_animationMusic;

	[SerializeField] private List<CompositionSequence> m_animationBackwards;
	
	[SerializeField] private List<Sprite> m_puzzlePicture1;
	[SerializeField] private List<Sprite> m_puzzlePicture2;

	/// <summary>
	/// Slot index per container, where m_startPos[i] == i means container i is home. It is
	/// overwritten from a saved layout and swapped by ChangeParts.
	/// </summary>
	[SerializeField] private List<int> m_startPos;

	[SerializeField] private List<int> m_missingPuzzle;

	[SerializeField] private Sprite m_layerPart;
	[SerializeField] private Sprite m_layerPartLight;

	private List<Vector2> m_winPos = new List<Vector2>();
	private List<GameContainer> m_puzzle = new List<GameContainer>();
	private Sprite m_target;
	private Sprite m_layerPartLightClone;
	private bool finished;
	/// <summary>
	/// Swaps since the last picture turn. Because of the post-increment in PlayAnimIndicator, the
	/// first swap plays m_animationLight[0], so that list needs at least MAX_COUNTER entries.
	/// </summary>
	private int m_counter;

	private bool? m_isFirstPictureNow;
	/// <summary>
	/// Reads the saved value on first access, defaulting to true, and writes GameState only when
	/// the value changes.
	/// </summary>
	private bool isFirstPictureNow
	{
		get
		{
			if (m_isFirstPictureNow == null)
				m_isFirstPictureNow = (bool)GameState.Get("31_mg_is_first_picture_now", true);
			return (bool)m_isFirstPictureNow;
		}
		set
		{
			if (m_isFirstPictureNow != value)
			{
				m_isFirstPictureNow = value;
				GameState.Set("31_mg_is_first_picture_now", (bool)m_isFirstPictureNow);
			}

		}
	}

	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "31_crystal_coffin_sw";
		ShowTipOnClick(m_zoneApplyPuzzle, new string[]{ "31_no_puzzle" });

		m_layerPartLight.Hide();

		m_layerPartLightClone = m_layerPartLight.Clone();
		m_layerPartLightClone.Hide();

		foreach (var item in m_animationLight)
		{
			item.StopAndHide();
		}

		m_animationLightAction.StopAndHide();
		m_animationLightFinal.StopAndHide();

		foreach (CompositionSequence anim in m_animationBackwards)
		{
			anim.m_playingBackwards = true;
		}

		m_animationMusic.Stop();

	}

	public override void Start()
	{
		base.Start();
		// Pieces stay inert, with the inventory shown, until the puzzle item is applied.
		readyToPlay = false;
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();

		StartInit();

		AddApplyToolTask("29_puzzle", m_zoneApplyPuzzle, delegate (Task task) {
			m_zoneApplyPuzzle.Hide();
			readyToPlay = true;
			GenericPanel<InventoryPanel>.Hide();
			GenericPanel<MinigamePanel>.Show();

			StartGame();
			if(task.complete == false)
			{
				GameState.Set("31_puzzle_applied", true);
				PlaySound("31_mg/31_mg_apply_puzzle");
				PlayAnimLight(m_animationLightAction);
			}
		}, Cursor.Type.Apply, false);
	}
		
	public override void OnLeave()
	{
		GameState.Set("31_leave_mg_dwarf_puzzle", true);
		SavePuzzlePos();
		base.OnLeave();
	}

	/// <summary>
	/// Fades every container to its home slot. IfWin runs after 0.5 s, once MovePuzzle's two 0.25 s
	/// fades are done, while m_inputBlocker holds clicks.
	/// </summary>
	public override void OnSkip()
	{
		if(finished)
			return;

		for (int i = 0; i < m_puzzle.Count; i++)
		{
			MovePuzzle(m_puzzle[i], m_winPos[i]);
		}

		m_inputBlocker.Show();
		Invoke("IfWin", 0.5f);
	}
	private void StartGame()
	{
		ValidateMissingPuzzle(true);

		// A layout already solved on load goes straight to IfWin without wiring any clicks.
		if (CheckWinPos() == false)
		{
			foreach (var item in m_puzzlePicture1)
			{
				InitPuzzlePart(item);
			}

			foreach (var item in m_puzzlePicture2)
			{
				InitPuzzlePart(item);
			}
		}
		else
		{
			IfWin();
		}
	}

	private void InitPuzzlePart(Sprite sp)
	{
		sp.cursor = Cursor.Type.HandAnimated;
		// The first click selects a piece and lights it. The second clears the light and swaps the
		// two pieces if they differ. m_target is cleared either way, so clicking the selected
		// piece again just deselects it.
		sp.onMouseClick = delegate(MouseResponder m) {

			if(m_target == null)
			{
				m_target = m as Sprite;
				ShowPartLight(m_layerPartLight, m as Sprite);
			}
			else
			{
				m_layerPartLight.Hide();

				Sprite current = m as Sprite;
				if(current != m_target)
				{
					PlayAnimIndicator();
					// Once the swap settles, a solved board wins; otherwise the swap count may
					// trigger a picture turn.
					ChangeParts(m_target, current, () => {
						if (CheckWinPos())
						{
							IfWin();
						}
						else
						{
							ChangePictureIfNeeded();
						}
					});
				}

				m_target = null;
			}
		};
	}

	private void ChangeParts(Sprite first, Sprite second, Action onFinish)
	{
		GameContainer firstParent = first.parentElement as GameContainer;
		GameContainer secondParent = second.parentElement as GameContainer;

		// Sprites sit inside their containers, so the parents' indices in m_puzzle pick the
		// m_startPos entries. For example, swapping containers 0 and 2 turns [2,1,0] into [0,1,2].
		int firstIndex = m_puzzle.IndexOf(firstParent);
		int secondIndex = m_puzzle.IndexOf(secondParent);

		int temp = m_startPos[firstIndex];

		m_startPos[firstIndex] = m_startPos[secondIndex];
		m_startPos[secondIndex] = temp;

		Vector2 pos1 = firstParent.pos;
		Vector2 pos2 = secondParent.pos;
		MovePuzzle(firstParent, pos2);
		MovePuzzle(secondParent, pos1);

		// The 0.5 s block matches the two FADE_TIME fades, so the next click sees the new
		// positions.
		m_inputBlocker.Show();
		AddTimer(0.5f, delegate(Timer tt) {
			m_inputBlocker.Hide();
			if(onFinish != null)
				onFinish();
		});
	}

	private void MovePuzzle(GameContainer puzzle, Vector2 newPos)
	{
		Actions.FadeOut hideAction = Actions.FadeOut.Create(FADE_TIME);
		Actions.FadeIn showAction = Actions.FadeIn.Create(FADE_TIME);

		Actions.SingleAction seq = Actions.Sequence.Create(
			hideAction,
			Actions.CallFunc.Create(()=>{puzzle.pos = newPos;}),
			showAction);
		puzzle.RunAction(seq);
	}

	private void PlayAnimIndicator()
	{
		Debug.Log("PlayAnimIndicator");

		int index = m_counter++;
		Debug.Log ("counter " + m_counter);
		PlaySound("31_mg/31_mg_light");
		m_animationLight[index].ShowAndPlay();
		m_animationLight[index].onFinish = delegate(CompositionSequence a) {
			Debug.Log ("onfin");
			m_animationLight[index].Rewind(TURN_TIME);
		};
	}

	private void ShowPartLight(Sprite layerLight, Sprite current)
	{
		layerLight.transform.localPosition = current.transform.position;
		layerLight.z = -50;
		layerLight.Show();
		// Keeps the highlight lying over a piece from catching the next click.
		layerLight.ignoreMouse = true;
	}

	/// <summary>
	/// Also recolours every piece: home pieces turn white and stop taking clicks, others get a
	/// tint. With [0,2,1], piece 0 is locked and the method returns false.
	/// </summary>
	private bool CheckWinPos()
	{
		bool isWin = true;

		for(int i = 0; i < m_startPos.Count; i++)
		{
			if(m_startPos[i] == i)
			{
				m_puzzlePicture1[i].color = Color.white;
				m_puzzlePicture2[i].color = Color.white;
				m_puzzlePicture1[i].ignoreMouse = true;
				m_puzzlePicture2[i].ignoreMouse = true;
			}
			else
			{
				m_puzzlePicture1[i].color = new Color(0.95686275f, 0.7411765f, 0.80784315f, 1f);
				m_puzzlePicture2[i].color = new Color(0.95686275f, 0.7411765f, 0.80784315f, 1f);
				isWin = false;
			}
		}

		return isWin;
	}

	private void IfWin()
	{
		finished = true;
		foreach (var item in m_animationLight)
		{
			item.Hide();
		}
		m_counter = 0;

		// The completion flag limits the resolve sound, turn and music to the first win; later
		// wins call OnComplete at once.
		if (GameState.Has(name + "_complete") == false)
		{
			GameState.Set(name + "_complete", true);

			m_inputBlocker.Show();
			PlaySound("31_mg/31_mg_resolve");
			AddTimer(0.4f, delegate(Timer t) {
				PlayPictureTurn(TURN_TIME);
			});

			PlayAnimLight(m_animationLightFinal);

			PlayAnimMusic(1, delegate() {
				m_inputBlocker.Hide();
				OnComplete();
			});
		}
		else
		{
			OnComplete();
		}
	}

	private void ChangePictureIfNeeded()
	{
		// After MAX_COUNTER (3) swaps without a win, the lights reset and every piece turns to the
		// other picture. Input stays blocked until the music, at speed 2, finishes.
		if(m_counter == MAX_COUNTER)
		{
			foreach (var item in m_animationLight)
			{
				item.Hide();
			}
			m_counter = 0;
			isFirstPictureNow = !isFirstPictureNow;

			m_inputBlocker.Show();
			PlaySound("31_mg/31_mg_change_picture");
			PlayPictureTurn(TURN_TIME);
			PlayAnimLight(m_animationLightAction);

			PlayAnimMusic(2, delegate() {
				m_inputBlocker.Hide();
			});
		}
	}

	private void PlayPictureTurn(float time = 0)
	{
		// With a time, each container drops any unfinished turn and turns by TURN_ANGLE, so turns
		// never stack. With no time, z is set to 180 at once, which shows the second picture on
		// load.
		if(time > 0)
		{
			foreach (GameContainer item in m_puzzle)
			{
				item.actionManager.RemoveAllActionByType<Actions.RotateBy>();
				Actions.RotateBy turn = Actions.RotateBy.Create(time, TURN_ANGLE);
				item.RunAction(turn);
			}
		}
		else
		{
			foreach (GameContainer item in m_puzzle)
			{
				Vector3 temp = item.transform.eulerAngles;
				temp.z = TURN_ANGLE;
				item.transform.eulerAngles = temp;
			}
		}
	}

	private void PlayAnimLight(CompositionSequence animLight)
	{
		animLight.ShowAndPlay();
		animLight.onFinish = delegate(CompositionSequence a) {
			animLight.Hide();
		};
	}

	private void PlayAnimMusic(int animSpeed, Action onFinish)
	{
		m_animationMusic.speed = animSpeed;
		m_animationMusic.Play();
		m_animationMusic.onFinish = delegate(CompositionSequence a) {
			m_animationMusic.Rewind(false);
			if(onFinish != null)
				onFinish();
		};
	}

	private void StartInit()
	{
		// Slots must be read from the front sprites before GeneratePuzzle moves those sprites into
		// containers; SetStartPos needs both lists.
		GetWinPos();
		GeneratePuzzle();
		SetStartPos();
		ValidateMissingPuzzle(false);

		if(isFirstPictureNow == false)
		{
			PlayPictureTurn();
		}

		for (int i = 0; i < m_counter; i++)
		{
			m_animationLight[i].Show();
			m_animationLight[i].Rewind(TURN_TIME);
		}
	}

	private void ValidateMissingPuzzle(bool visible)
	{
		// Listed container indices stay invisible until StartGame runs after the item is applied.
		foreach (var item in m_missingPuzzle)
		{
			m_puzzle[item].opacity = visible ? 1 : 0;
		}
	}
	private void SetStartPos()
	{
		// The pos_0 key marks a saved layout. SavePuzzlePos stores floats, hence the double cast.
		if(GameState.Has("31_mg_puzzle_pos_0"))
		{
			for (int i = 0; i < m_puzzle.Count; i++)
			{
				m_startPos[i] = (int)(float)GameState.Get("31_mg_puzzle_pos_" + i);
			}
		}

		for (int i = 0; i < m_puzzle.Count; i++)
		{
			m_puzzle[i].pos = m_winPos[m_startPos[i]];
		}
	}

	private void SavePuzzlePos()
	{
		for (int i = 0; i < m_puzzle.Count; i++)
		{
			GameState.Set("31_mg_puzzle_pos_" + i, (float)m_startPos[i]);
		}
	}

	private void GeneratePuzzle()
	{
		for (int i = 0; i < m_puzzlePicture1.Count; i++)
		{
			// Each container takes the front sprite's parent and position and adopts both picture
			// sprites, with the back one turned 180° about x. Two m_layerPart clones sit 92 units
			// above and below its centre.
			GameObject cont = new GameObject("puzzle_" + i);
			GameContainer container = cont.AddComponent<GameContainer>();

			container.transform.parent = m_puzzlePicture1[i].transform.parent;
			container.transform.eulerAngles = new Vector3(0, 90, 0);
			container.pos = m_puzzlePicture1[i].pos;
			container.z = -22;

			m_puzzlePicture1[i].transform.parent = container.transform;

			m_puzzlePicture2[i].transform.parent = container.transform;
			m_puzzlePicture2[i].transform.eulerAngles = new Vector3(180, 0, 0);

			Sprite layer1 = m_layerPart.Clone();
			layer1.transform.parent = container.transform;
			layer1.transform.eulerAngles = new Vector3(90, 0, 0);
			layer1.transform.localPosition = new Vector3(0, 92, 0);

			Sprite layer2 = m_layerPart.Clone();
			layer2.transform.parent = container.transform;
			layer2.transform.eulerAngles = new Vector3(90, 0, 0);
			layer2.transform.localPosition = new Vector3(0, -92, 0);

			m_puzzle.Add(container);
		}
	}

	private void GetWinPos()
	{
		foreach (var item in m_puzzlePicture1)
		{
			m_winPos.Add(item.pos);
		}
	}
}
