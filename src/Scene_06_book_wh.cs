/*
 * Runs a two-stage location: the player first drags pairs of stones onto a closed book, and once
 * the base scene reports completion the book opens into a paged view. In the paged view each page
 * shows pickups, minigame portals and crystal animations depending on GameState flags. Awake hides
 * every conditional element and wires click handlers. Start registers the stones, sets up the
 * tutorial, applies finished minigames, and builds the item tasks and the two frog-and-casket
 * sequences. OnComplete leads through IfWin to StartBookInit, which builds a per-page action
 * table. Turning a page runs the old page's action in hide mode, then the new page's action in
 * show mode. All progress lives in GameState keys, so revisiting the scene rebuilds the same
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

using Analytics;

/// <summary>
/// Overrides OnComplete from SymbolHOScene so that finishing the stone stage opens the book.
/// </summary>
public class Scene_06_book_wh : SymbolHOScene
{
	[SerializeField] private ActiveZone m_zoneDragStone;
	/// <summary>
	/// Read in consecutive pairs by StartGameInit, so it needs an even count; entries 2k and 2k+1
	/// form the item "06_stone_k". The tutorial also uses entries 0 and 1, and DestroyBookClose
	/// empties the list.
	/// </summary>
	[SerializeField] private List<Sprite> m_layerStone;
	/// <summary>
	/// Indexed the same way as the stone items: entry i plays when "06_stone_i" is used correctly
	/// and is restored when "06_book_done_stone_i" is set.
	/// </summary>
	[SerializeField] private List<CompositionSequence> m_animationGemInsert;

	/// <summary>
	/// Hidden in Awake; a page action shows a portal only while that color's "_complete" flag is
	/// absent.
	/// </summary>
	[SerializeField] private ActiveZone m_portalMgMagicPrintBlue;
	[SerializeField] private ActiveZone m_portalMgMagicPrintGreen;
	[SerializeField] private ActiveZone m_portalMgMagicPrintPink;

	[SerializeField] private ActiveZone m_zoneAskFrogBlue;
	[SerializeField] private ActiveZone m_zoneAskFrogPink;
	[SerializeField] private ActiveZone m_zonePushFrogBlue;
	[SerializeField] private ActiveZone m_zonePushFrogPink;
	[SerializeField] private ActiveZone m_zoneTakeMail;
	[SerializeField] private ActiveZone m_zoneTakePreciousScorpion;
	[SerializeField] private ActiveZone m_zoneTakePrincessPortraitLeft;
	[SerializeField] private ActiveZone m_zoneTakePrincessPortraitRight;
	[SerializeField] private ActiveZone m_zoneTakeRuby;
	[SerializeField] private ActiveZone m_zoneTakeSpiderweb;
	[SerializeField] private ActiveZone m_zoneTakeWitchPortrait;
	[SerializeField] private ActiveZone m_zoneTipCasketLeft;
	[SerializeField] private ActiveZone m_zoneTipCasketRight;
	[SerializeField] private ActiveZone m_zoneTipScheme;

	[SerializeField] private Button m_buttonLeft;
	[SerializeField] private Button m_buttonRight;
	
	[SerializeField] private Sprite m_layerBookClose;
	[SerializeField] private Sprite m_layerBookOpen;
	[SerializeField] private Sprite m_layerInkwellOpen;

	[SerializeField] private Sprite m_layerMail;
	[SerializeField] private Sprite m_layerMailBig;
	[SerializeField] private Sprite m_layerPreciousScorpion;
	[SerializeField] private Sprite m_layerPrincessPortraitLeft;
	[SerializeField] private Sprite m_layerPrincessPortraitRight;
	[SerializeField] private Sprite m_layerRuby;
	[SerializeField] private Sprite m_layerSpiderweb;
	[SerializeField] private Sprite m_layerWitchPortrait;

	[SerializeField] private CompositionSequence m_animationBlueCrystalDone;
	[SerializeField] private CompositionSequence m_animationBlueCrystalGlow;
	[SerializeField] private CompositionSequence m_animationBlueSealDestruction;
	[SerializeField] private CompositionSequence m_animationBookOpen;
	[SerializeField] private CompositionSequence m_animationCasketOpenCenter;
	[SerializeField] private CompositionSequence m_animationCasketOpenLeft;
	[SerializeField] private CompositionSequence m_animationCasketOpenRight;
	[SerializeField] private CompositionSequence m_animationGreenCrystalDone;
	[SerializeField] private CompositionSequence m_animationGreenCrystalGlow;
	[SerializeField] private CompositionSequence m_animationGreenSealDestruction;
	[SerializeField] private CompositionSequence m_animationPinkCrystalDone;
	[SerializeField] private CompositionSequence m_animationPinkCrystalGlow;
	[SerializeField] private CompositionSequence m_animationPinkSealDestruction;

	[SerializeField] private Animator m_animatorFrog;
	[SerializeField] private Animator m_animatorFrogShadow;
	[SerializeField] private Animator m_animatorFrogBlue;
	[SerializeField] private Animator m_animatorFrogBlueShadow;

	/// <summary>
	/// Pages are numbered from 1 to this value; ValidateButtons hides the right button on this
	/// page.
	/// </summary>
	[SerializeField] private int m_pageCount = 8;
	
	/// <summary>
	/// Set by OnPageEnter (true) and OnPageExit (false) just before a page action runs, so one
	/// delegate both shows and hides its page's objects.
	/// </summary>
	private bool m_actionFlag = true;
	/// <summary>
	/// The delay before the book-opening animation; OnUseFinish overwrites it with the duration of
	/// the gem animation it just started.
	/// </summary>
	private float m_targetAnimTime = 1.0f;

	/// <summary>
	/// Read lazily from GameState, where it is stored as a float (a stored 3.0f yields 3), and
	/// written back on every change so the open page survives leaving the scene. There is no range
	/// check; the page buttons keep it within 1..m_pageCount.
	/// </summary>
	private int currentPage
	{
		get
		{
			if (m_currentPage == null)
			{
				m_currentPage = (int)(float)GameState.Get("06_book_current_page", 1.0f);
			}
			return (int)m_currentPage;
		}
		set
		{
			m_currentPage = value;
			GameState.Set("06_book_current_page", (float)m_currentPage);
		}
	}
	/// <summary>
	/// null means the value has not yet been read from GameState.
	/// </summary>
	int? m_currentPage = null;
	/// <summary>
	/// The instance of the current page's prefab, parented under the open-book layer;
	/// ShowCurrentPage replaces it.
	/// </summary>
	GameObject m_prefab;

	/// <summary>
	/// Everything that depends on progress starts hidden or stopped here; Start and the page
	/// actions then reveal what the saved state allows.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		AddMiniQuest();

		AudioSystem.PlayInternoise("06/06_idle");

		m_returnLocationID = "04_first_floor_wh";

		// += keeps any click handler already attached to the portal zones, unlike the plain
		// assignments used for the frog zones below.
		m_portalMgMagicPrintBlue.onMouseClick += OnMgMagicPrintClick;
		m_portalMgMagicPrintGreen.onMouseClick += OnMgMagicPrintClick;
		m_portalMgMagicPrintPink.onMouseClick += OnMgMagicPrintClick;

		CreateLevelLink("portal_back", "04_first_floor_wh", Cursor.Type.MoveDown);

		CreateMGLink(m_portalMgMagicPrintBlue, "06_mg_magic_print_blue_wh", Cursor.Type.Zoom);
		CreateMGLink(m_portalMgMagicPrintGreen, "06_mg_magic_print_green_wh", Cursor.Type.Zoom);
		CreateMGLink(m_portalMgMagicPrintPink, "06_mg_magic_print_pink_wh", Cursor.Type.Zoom);

		ShowTipOnClick(m_zoneDragStone, "06_book_close");
		m_zoneDragStone.cursor = Cursor.Type.Apply;

		ShowTipOnClick(m_zoneTipCasketLeft, "06_casket_close");
		ShowTipOnClick(m_zoneTipCasketRight, "06_casket_close");
		ShowTipOnClick(m_zoneTipScheme, "06_tip_scheme_1", "06_tip_scheme_2");

		foreach(CompositionSequence seq in m_animationGemInsert)
		{
			seq.Stop();
		}

		m_portalMgMagicPrintBlue.Hide();
		m_portalMgMagicPrintGreen.Hide();
		m_portalMgMagicPrintPink.Hide();

		m_zoneAskFrogBlue.Hide();
		m_zoneAskFrogPink.Hide();
		m_zonePushFrogBlue.Hide();
		m_zonePushFrogPink.Hide();
		
		m_zoneTakeMail.Hide();
		m_zoneTakePreciousScorpion.Hide();
		m_zoneTakePrincessPortraitLeft.Hide();
		m_zoneTakePrincessPortraitRight.Hide();
		m_zoneTakeRuby.Hide();
		m_zoneTakeSpiderweb.Hide();
		m_zoneTakeWitchPortrait.Hide();
		m_zoneTipScheme.Hide();

		// Plain assignment replaces any earlier click handler on these zones.
		m_zoneAskFrogPink.cursor = Cursor.Type.HandAnimated;
		m_zoneAskFrogPink.onMouseClick = OnAskFrogPinkClick;
		m_zoneAskFrogBlue.cursor = Cursor.Type.HandAnimated;
		m_zoneAskFrogBlue.onMouseClick = OnAskFrogBlueClick;

		m_buttonLeft.Hide();
		m_buttonRight.Hide();
		m_buttonLeft.onMouseClick = OnLeftClick;
		m_buttonRight.onMouseClick = OnRightClick;

		m_layerBookOpen.Hide();
		m_layerInkwellOpen.Hide();
		m_layerMail.Hide();
		m_layerPreciousScorpion.Hide();
		m_layerRuby.Hide();
		m_layerSpiderweb.Hide();
		m_layerWitchPortrait.Hide();
		m_layerMailBig.Hide();
		// The big postcard's child elements are hidden as well, so ShowPostCard starts from a
		// fully hidden card.
		foreach(GameElement elem in m_layerMailBig.GetObjects<GameElement>(true))
		{
			elem.Hide();
		}

		m_animationBlueCrystalDone.StopAndHide();
		m_animationBlueCrystalGlow.StopAndHide();
		m_animationBlueSealDestruction.StopAndHide();
		m_animationBookOpen.StopAndHide();
		// The caskets are only stopped, not hidden, so they stay in view until a push plays them.
		m_animationCasketOpenCenter.Stop();
		m_animationCasketOpenLeft.Stop();
		m_animationCasketOpenRight.Stop();
		m_animationGreenCrystalDone.StopAndHide();
		m_animationGreenCrystalGlow.StopAndHide();
		m_animationGreenSealDestruction.StopAndHide();
		m_animationPinkCrystalDone.StopAndHide();
		m_animationPinkCrystalGlow.StopAndHide();
		m_animationPinkSealDestruction.StopAndHide();
	}

	/// <summary>
	/// StartGameInit must run before AddTutorial, because the tutorial reads m_layerStone[0] and
	/// [1]. ValidateLayers shows the frog push zones before the frog logic registers tasks on them.
	/// </summary>
	public override void Start()
	{
		base.Start();
		StartGameInit();

		AddTutorial();

		ValidateLayers();
		BookLogic();
		PinkFrogLogic();
		BlueFrogLogic();

		IngamePanel.instance.HideReturnShadowCollider();
	}

	/// <summary>
	/// In each callback, the !task.complete branch records the first pickup. The else branch, seen
	/// in the mail task, restores the scene for an object that was already taken.
	/// </summary>
	void BookLogic()
	{
		AddFindToolTask("06_portrait_witch", m_layerWitchPortrait.gameObject, m_zoneTakeWitchPortrait, task =>
			{
				if (!task.complete)
				{
					GameState.Set("06_take_witch_portrait", true);
					// Taking this object raises the turn-page hint so the player is pointed to the
					// next page.
					GameState.Set("06_mq_need_turn_page", true);
				}
			});

		AddTriggerTask(m_zoneTakeMail, task =>
			{
				m_zoneTakeMail.Hide();
				if (!task.complete)
				{
					GameState.Set("06_take_mail", true);
					// The large postcard is shown first; only after it closes does the small mail
					// fly to the diary as "page_3".
					ShowPostCard(m_layerMailBig, () =>
						{
							FlyToDiary(m_layerMail, "page_3");
							ShowTip("06_after_take_mail");
						});
				}
				else
				{
					// Nulling the field matters because page 2's action passes m_layerMail to
					// SetObjectsVisible, which skips null elements.
					Destroy(m_layerMail.gameObject);
					m_layerMail = null;
					Profiles.current.journal.AddPage("page_3");
				}
			}, Cursor.Type.HandAnimated);

		AddFindToolTask("06_ruby", m_layerRuby.gameObject, m_zoneTakeRuby, task =>
			{
				if (!task.complete)
				{
					GameState.Set("06_take_ruby", true);
					GameState.Set("06_mq_need_turn_page", true);
					// The ruby enables a mini-quest in location 03 only when
					// "01_push_right_handle" is already set.
					if (GameState.Has("01_push_right_handle"))
					{
						GameState.SetIfNot("03_mq_can_apply_ruby", true);
					}
				}
			});

		AddFindToolTask("06_spiderweb", m_layerSpiderweb.gameObject, m_zoneTakeSpiderweb, task =>
			{
				if (!task.complete)
				{
					GameState.Set("06_take_spiderweb", true);
					GameState.Set("06_mq_need_turn_page", true);
				}
			});

		AddFindToolTask("06_precious_scorpion", m_layerPreciousScorpion.gameObject, m_zoneTakePreciousScorpion, task =>
			{
				if (!task.complete)
				{
					GameState.Set("06_take_precious_scorpion", true);
					// The scorpion is the last book object; after "06_book_objects_done" is set,
					// neither SetObjectsVisible nor OnLeftClick touches the turn-page hint again.
					GameState.Set("06_book_objects_done", true);
				}
			});
	}
		
	/// <summary>
	/// For each crystal color whose minigame is complete, the first visit records the seal flag,
	/// removes the crystal animations and plays the seal destruction after 0.75 s; later visits
	/// just destroy all three objects. Page actions pass these crystal objects to SetObjectsVisible
	/// only while the "_complete" flag is absent, so the destroyed objects are never shown again.
	/// </summary>
	void ValidateLayers()
	{
		if (GameState.Has("06_mg_magic_print_blue_wh_complete"))
		{
			if (!GameState.Has("06_blue_seal_destruction"))
			{
				GameState.Set("06_blue_seal_destruction", true);
				GameState.Set("06_mq_need_turn_page", true);
				Destroy(m_animationBlueCrystalDone.gameObject);
				Destroy(m_animationBlueCrystalGlow.gameObject);
				m_animationBlueSealDestruction.Show();
				AddTimer(0.75f, t =>
					{
						PlaySound("06/06_seal_destruction");
						m_animationBlueSealDestruction.Play();
						m_animationBlueSealDestruction.onFinish = (a) =>
							{
								Destroy(m_animationBlueSealDestruction.gameObject);
							};
					});

			}
			else
			{
				Destroy(m_animationBlueCrystalDone.gameObject);
				Destroy(m_animationBlueCrystalGlow.gameObject);
				Destroy(m_animationBlueSealDestruction.gameObject);
			}
		}
		if (GameState.Has("06_mg_magic_print_pink_wh_complete"))
		{
			if (!GameState.Has("06_pink_seal_destruction"))
			{
				GameState.Set("06_pink_seal_destruction", true);
				GameState.Set("06_mq_need_turn_page", true);
				Destroy(m_animationPinkCrystalDone.gameObject);
				Destroy(m_animationPinkCrystalGlow.gameObject);
				m_animationPinkSealDestruction.Show();
				AddTimer(0.75f, t =>
					{
						PlaySound("06/06_seal_destruction");
						m_animationPinkSealDestruction.Play();
						m_animationPinkSealDestruction.onFinish = (a) =>
							{
								Destroy(m_animationPinkSealDestruction.gameObject);
							};
					});
			}
			else
			{
				Destroy(m_animationPinkCrystalDone.gameObject);
				Destroy(m_animationPinkCrystalGlow.gameObject);
				Destroy(m_animationPinkSealDestruction.gameObject);
			}
		}
		if (GameState.Has("06_mg_magic_print_green_wh_complete"))
		{
			if (!GameState.Has("06_green_seal_destruction"))
			{
				GameState.Set("06_green_seal_destruction", true);
				Destroy(m_animationGreenCrystalDone.gameObject);
				Destroy(m_animationGreenCrystalGlow.gameObject);
				m_animationGreenSealDestruction.Show();
				AddTimer(0.75f, t =>
					{
						PlaySound("06/06_seal_destruction");
						m_animationGreenSealDestruction.Play();
						m_animationGreenSealDestruction.onFinish = (a) =>
							{
								Destroy(m_animationGreenSealDestruction.gameObject);
							};
					});
			}
			else
			{
				Destroy(m_animationGreenCrystalDone.gameObject);
				Destroy(m_animationGreenCrystalGlow.gameObject);
				Destroy(m_animationGreenSealDestruction.gameObject);
			}
		}
		// A push zone appears only if that frog has left its earlier location, which is how the
		// frog reached this scene.
		if (GameState.Has("03_frog_pink_getout"))
		{
			m_zonePushFrogPink.Show();
		}
		if (GameState.Has("05_frog_blue_getout"))
		{
			m_zonePushFrogBlue.Show();
		}
	}

	/// <summary>
	/// Links hint states to the stone zone, the right page button and the two push zones. The two
	/// frog "can push" flags are reset to false on every load.
	/// </summary>
	void AddMiniQuest()
	{
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneDragStone.name, "06_mq_need_drag_stone");
		GlobalHint.RegisterMiniQuestInfo(name, m_buttonRight.name, "06_mq_need_turn_page");
		GlobalHint.RegisterMiniQuestInfo(name, m_zonePushFrogPink.name, "06_mq_can_push_frog_pink");
		if ((bool)GameState.Get("06_mq_can_push_frog_pink", false))
		{
			GameState.Set("06_mq_can_push_frog_pink", false);
		}
		GlobalHint.RegisterMiniQuestInfo(name, m_zonePushFrogBlue.name, "06_mq_can_push_frog_blue");
		if ((bool)GameState.Get("06_mq_can_push_frog_blue", false))
		{
			GameState.Set("06_mq_can_push_frog_blue", false);
		}
	}

	/// <summary>
	/// When a tool is held, this sets the static Scene.m_dontDropTool flag as the portal is
	/// clicked.
	/// </summary>
	void OnMgMagicPrintClick(MouseResponder m)
	{
		if (InventoryPanel.instance.activeTool != null)
			Scene.m_dontDropTool = true;
	}

	/// <summary>
	/// If the blue frog never left location 05, its animators are removed. Otherwise the page
	/// buttons stay hidden until it leaves here, and its idle click loop starts. The push task
	/// opens the casket 1.25 s into the 3.40 s box animation. Taking the right portrait adds
	/// "06_portrait_sw", plays the exit and then re-checks the page buttons.
	/// </summary>
	void BlueFrogLogic()
	{
		if (!GameState.Has("05_frog_blue_getout"))
		{
			Destroy(m_animatorFrogBlue.gameObject);
			Destroy(m_animatorFrogBlueShadow.gameObject);
		}
		else
		{
			if (!GameState.Has("06_frog_blue_getout"))
			{
				m_buttonLeft.Hide();
				m_buttonRight.Hide();
			}
			PlayClickAnimFrogBlue();
		}
		AddTriggerTask(m_zonePushFrogBlue, task =>
			{
				m_zonePushFrogBlue.Hide();
				m_zoneTipCasketRight.Hide();
				if (!task.complete)
				{
					GameState.Set("06_push_frog_blue", true);
					// Cancels the pending idle click so it cannot start during the box animation.
					Destroy(frogBlueTimer);
					PlaySound("06/06_frog_blue_open_box");
					PlayFrogAnimation(m_animatorFrogBlue, m_animatorFrogBlueShadow, "fb_open_box", 3.40f,
						() =>
						{
							// The ask zone is re-shown only if the portrait was not taken while
							// the animation ran.
							if (!GameState.Has("06_frog_blue_getout"))
								m_zoneAskFrogBlue.Show();
						});
					AddTimer(1.25f, t =>
						{
							PlaySound("06/06_open_casket");
							m_animationCasketOpenRight.Play();
							m_animationCasketOpenRight.onFinish = (a) =>
								{
									m_zoneTakePrincessPortraitRight.Show();
								};
						});
				}
				else
				{
					m_zoneAskFrogBlue.Show();
					// When restoring an earlier push, both Rewind calls take the place of the
					// timed Play used on the first push.
					m_animationCasketOpenRight.Rewind(false);
					m_animationCasketOpenRight.Rewind(true);
					m_zoneTakePrincessPortraitRight.Show();
				}
			}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneTakePrincessPortraitRight, task =>
			{
				m_zoneTakePrincessPortraitRight.Hide();
				m_zoneAskFrogBlue.Hide();
				Destroy(m_layerPrincessPortraitRight.gameObject);
				if (!task.complete)
				{
					GameState.Set("06_frog_blue_getout", true);
					ToolFoundScreen.Show(Tools.Add("06_portrait_sw"), tfs =>
						{
							InventoryPanel.Reload(true);
							// Unity's overloaded null check catches a scene destroyed while the
							// tool screen was open; without it the frog calls would act on
							// destroyed objects.
							if (this != null)
							{
								PlaySound("06/06_frog_blue_exit");
								PlayFrogAnimation(m_animatorFrogBlue, m_animatorFrogBlueShadow, "fb_exit", 0.64f,
									() =>
								{
									Destroy(m_animatorFrogBlue.gameObject);
									Destroy(m_animatorFrogBlueShadow.gameObject);
									ValidateButtons();
								});
							}
						});
				}
				else
				{
					Destroy(m_animatorFrogBlue.gameObject);
					Destroy(m_animatorFrogBlueShadow.gameObject);
				}
			}, Cursor.Type.HandAnimated);
	}

	Timer frogBlueTimer = null;
	/// <summary>
	/// Schedules one click animation 10 to 15 s ahead. Its completion callback schedules the next,
	/// so the loop runs until "06_push_frog_blue" is set. Without braces, the if guards only the
	/// AddTimer assignment.
	/// </summary>
	void PlayClickAnimFrogBlue()
	{
		if (!GameState.Has("06_push_frog_blue"))
		frogBlueTimer = AddTimer(Randomizer.Int(10, 15), t =>
			{
				PlaySound("06/06_frog_blue_click");
				PlayFrogAnimation(m_animatorFrogBlue, m_animatorFrogBlueShadow, "fb_click", 4.96f,
					() =>
					{
						PlayClickAnimFrogBlue();
					}
				);
			});
	}

	/// <summary>
	/// Replays the 4.88 s casket animation; the zone is hidden during it to block repeated clicks.
	/// </summary>
	void OnAskFrogBlueClick(MouseResponder m)
	{
		m_zoneAskFrogBlue.Hide();
		PlaySound("06/06_frog_blue_casket");
		PlayFrogAnimation(m_animatorFrogBlue, m_animatorFrogBlueShadow, "fb_casket", 4.88f,
			() =>
			{
				if (!GameState.Has("06_frog_blue_getout"))
					m_zoneAskFrogBlue.Show();
			});
	}

	/// <summary>
	/// Mirrors BlueFrogLogic for the frog from location 03, and adds a looping idle sound that each
	/// step stops or restarts. Here the casket opens 3.25 s into the 8.733 s casket animation.
	/// </summary>
	void PinkFrogLogic()
	{
		if (!GameState.Has("03_frog_pink_getout"))
		{
			Destroy(m_animatorFrog.gameObject);
			Destroy(m_animatorFrogShadow.gameObject);
		}
		else
		{
			if (!GameState.Has("06_frog_pink_getout"))
			{
				m_buttonLeft.Hide();
				m_buttonRight.Hide();
			}
			PlayClickAnimFrogPink();
		}
		AddTriggerTask(m_zonePushFrogPink, task =>
			{
				m_zonePushFrogPink.Hide();
				m_zoneTipCasketLeft.Hide();
				if (!task.complete)
				{
					GameState.Set("06_push_frog_pink", true);
					Destroy(frogPinkTimer);
					// Both the idle loop and a possibly playing click sound are silenced before
					// the casket sound.
					StopSound("06/06_frog_idle");
					StopSound("06/06_frog_click");
					PlaySound("06/06_frog_casket");
					PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "casket", 8.733f,
						() =>
						{
							if (!GameState.Has("06_frog_pink_getout"))
							{
								PlaySound("06/06_frog_idle", true);
								m_zoneAskFrogPink.Show();
							}
						});
					AddTimer(3.25f, t =>
						{
							PlaySound("06/06_open_casket");
							m_animationCasketOpenLeft.Play();
							m_animationCasketOpenLeft.onFinish = (a) =>
							{
								m_zoneTakePrincessPortraitLeft.Show();
							};
						});
				}
				else
				{
					PlaySound("06/06_frog_idle", true);
					m_zoneAskFrogPink.Show();
					m_animationCasketOpenLeft.Rewind(false);
					m_animationCasketOpenLeft.Rewind(true);
					m_zoneTakePrincessPortraitLeft.Show();
				}
			}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneTakePrincessPortraitLeft, task =>
			{
				m_zoneTakePrincessPortraitLeft.Hide();
				m_zoneAskFrogPink.Hide();
				Destroy(m_layerPrincessPortraitLeft.gameObject);
				if (!task.complete)
				{
					// Set before the tool screen opens, so the open_box callback below will not
					// re-show the ask zone.
					GameState.Set("06_frog_pink_getout", true);
					ToolFoundScreen.Show(Tools.Add("06_portrait_sb"), tfs =>
						{
							InventoryPanel.Reload(true);
							if (this != null)
							{
								StopSound("06/06_frog_idle");
								StopSound("06/06_frog_open_box");
								PlaySound("06/06_frog_exit");
								PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "exit", 1.533f,
									() =>
									{
										Destroy(m_animatorFrog.gameObject);
										Destroy(m_animatorFrogShadow.gameObject);
										ValidateButtons();
										ShowTip("06_take_portrait_sb");
									});
							}
						});
				}
				else
				{
					StopSound("06/06_frog_idle");
					Destroy(m_animatorFrog.gameObject);
					Destroy(m_animatorFrogShadow.gameObject);
				}
			}, Cursor.Type.HandAnimated);
	}

	Timer frogPinkTimer = null;
	/// <summary>
	/// The idle sound loops between clicks and is stopped when each click animation starts; the
	/// recursive call restarts it.
	/// </summary>
	void PlayClickAnimFrogPink()
	{
		if (!GameState.Has("06_push_frog_pink"))
		{
			PlaySound("06/06_frog_idle", true);
			frogPinkTimer = AddTimer(Randomizer.Int(10, 15), t =>
				{
					StopSound("06/06_frog_idle");
					PlaySound("06/06_frog_click");
					PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "click", 4.333f,
						() =>
						{
							PlayClickAnimFrogPink();
						}
					);
				});
		}
	}

	void OnAskFrogPinkClick(MouseResponder m)
	{
		m_zoneAskFrogPink.Hide();
		StopSound("06/06_frog_idle");
		PlaySound("06/06_frog_open_box");
		PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "open_box", 4.667f,
			() =>
			{
				if (!GameState.Has("06_frog_pink_getout"))
				{
					PlaySound("06/06_frog_idle", true);
					m_zoneAskFrogPink.Show();
				}
			});
	}

	/// <summary>
	/// Order matters: the exit action runs with the old page number to hide its objects, the page
	/// changes, the enter action shows the new page's objects, and then the prefab loads. Example:
	/// from page 3, the ruby hides, the page becomes 2, then the mail and blue crystal appear.
	/// </summary>
	void OnLeftClick(MouseResponder m)
	{
		// Going back raises the turn-page hint; the enter action's SetObjectsVisible calls may
		// clear it again.
		if (!GameState.Has("06_book_objects_done"))
		{
			GameState.Set("06_mq_need_turn_page", true);
		}

		OnPageExit();
		currentPage--;
		OnPageEnter();
		ShowCurrentPage();
	}

	void OnRightClick(MouseResponder m)
	{
		OnPageExit();
		currentPage++;
		OnPageEnter();
		ShowCurrentPage();
	}

	/// <summary>
	/// The previous page prefab, with the material copies of its text meshes, is always destroyed
	/// first. If "book/page_N" has no resource, the page stays empty, but the buttons are still
	/// updated.
	/// </summary>
	void ShowCurrentPage()
	{
		// Each TextMesh material was created per page in the loop below, so it is destroyed here
		// along with the prefab.
		if (m_prefab != null)
		{
			foreach (var textMesh in m_prefab.GetComponentsInChildren<TextMesh>())
			{
				Destroy(textMesh.renderer.sharedMaterial);
			}
		}
		Destroy(m_prefab);
		m_prefab = null;
		// Page 3 loads "book/page_3".
		Object prefab = Resources.Load("book/page_" + currentPage);
		if (prefab != null)
		{
			m_prefab = (GameObject)Instantiate(prefab);
			m_prefab.transform.parent = m_layerBookOpen.transform;
			m_prefab.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_prefab.transform.localEulerAngles = Vector3.zero;
			m_prefab.transform.localScale = Vector3.one;
			// This uses the component's camera property. When it is set, layer 15 goes on the root
			// and its direct children only, not on deeper descendants.
			if (camera != null)
			{
				m_prefab.layer = 15;
			    foreach (Transform child in m_prefab.transform)
			    {
			        child.gameObject.layer = 15;
			    }
			}
			foreach(var textMesh in m_prefab.GetComponentsInChildren<TextMesh>())
			{
				// Each text gets its own material copied from its font, with the named shader and
				// the fixed color (42, 13, 59, 255). The next ShowCurrentPage call destroys these
				// materials.
				textMesh.renderer.sharedMaterial = new Material(textMesh.font.material);
				textMesh.renderer.sharedMaterial.shader = Shader.Find("evnodor/Text Shader");
				textMesh.renderer.sharedMaterial.color = new Color32(42, 13, 59, 255);
			}
		}
		ValidateButtons();
	}

	/// <summary>
	/// With m_pageCount 8: page 1 shows only the right button, page 8 only the left, and pages 2 to
	/// 7 both.
	/// </summary>
	void ValidateButtons()
	{
		if (currentPage == 1)
		{
			m_buttonLeft.Hide();
		}
		else
		{
			m_buttonLeft.Show();
		}
		if (currentPage == m_pageCount)
		{
			m_buttonRight.Hide();
		}
		else
		{
			m_buttonRight.Show();
		}
	}

	/// <summary>
	/// Maps page numbers to actions, each of which passes a "done" flag and its objects to
	/// SetObjectsVisible. Page 7 has no entry, so turning to or from it toggles nothing. The first
	/// page is entered and drawn at the end.
	/// </summary>
	void StartBookInit()
	{
		m_pageAction = new Dictionary<int, System.Action>()
		{
			{ 1, () =>
				{
					SetObjectsVisible("06_take_witch_portrait", m_layerWitchPortrait, m_zoneTakeWitchPortrait);
				}
			},
			{ 2, () =>
				{
					SetObjectsVisible("06_take_mail", m_layerMail, m_zoneTakeMail);
					SetObjectsVisible("06_mg_magic_print_blue_wh_complete", m_animationBlueCrystalGlow, m_portalMgMagicPrintBlue);
					// A crystal's finished animation appears only if the crystal was applied
					// elsewhere and its minigame here is still incomplete.
					if (GameState.Has("07_crystal_blue_applied"))
						SetObjectsVisible("06_mg_magic_print_blue_wh_complete", m_animationBlueCrystalDone);
				}
			},
			{ 3, () =>
				{
					SetObjectsVisible("06_take_ruby", m_layerRuby, m_zoneTakeRuby);
				}
			},
			{ 4, () =>
				{
					SetObjectsVisible("06_mg_magic_print_pink_wh_complete", m_animationPinkCrystalGlow, m_portalMgMagicPrintPink);
					if (GameState.Has("04_crystal_pink_applied"))
						SetObjectsVisible("06_mg_magic_print_pink_wh_complete", m_animationPinkCrystalDone);
					// This check runs on exit as well as entry, but the flag set on the first
					// entry keeps the tip from repeating.
					if (!GameState.Has("06_mg_pink_page_first"))
					{
						GameState.Set("06_mg_pink_page_first", true);
						ShowTip("06_mg_pink_page_first");
					}
				}
			},
			{ 5, () =>
				{
					SetObjectsVisible("06_take_spiderweb", m_layerSpiderweb, m_zoneTakeSpiderweb);
				}
			},
			{ 6, () =>
				{
					SetObjectsVisible("06_mg_magic_print_green_wh_complete", m_animationGreenCrystalGlow, m_portalMgMagicPrintGreen);
					if (GameState.Has("17_crystal_green_applied"))
						SetObjectsVisible("06_mg_magic_print_green_wh_complete", m_animationGreenCrystalDone);
				}
			},
			{ 8, () =>
				{
					SetObjectsVisible("06_take_precious_scorpion", m_layerPreciousScorpion, m_zoneTakePreciousScorpion);
					SetObjectsVisible("06_tip_scheme", m_zoneTipScheme);
				}
			},
		};
		OnPageEnter();
		ShowCurrentPage();
	}

	/// <summary>
	/// While the state flag is absent, each non-null element gets visible = m_actionFlag and each
	/// sequence plays or stops to match. On entry this also marks the page as having work, clearing
	/// the turn-page hint; a flag that is present on entry raises the hint instead. The last call
	/// on a page wins. Example: on page 2 with the mail taken and the blue minigame open, the first
	/// call sets the hint true and the second sets it false.
	/// </summary>
	void SetObjectsVisible(string state, params GameElement[] obj)
	{
		if (!GameState.Has(state))
		{
			foreach(GameElement elem in obj)
			{
				if (elem != null)
				{
					elem.visible = m_actionFlag;
					if (elem is CompositionSequence)
					{
						CompositionSequence anim = elem as CompositionSequence;
						if (m_actionFlag)
							anim.Play();
						else
							anim.Stop();
					}
				}
			}
			if (m_actionFlag && !GameState.Has("06_book_objects_done"))
				GameState.Set("06_mq_need_turn_page", false);
		}
		else if (m_actionFlag && !GameState.Has("06_book_objects_done"))
			GameState.Set("06_mq_need_turn_page", true);
	}


	/// <summary>
	/// Null until StartBookInit runs, so page navigation must not happen before then.
	/// </summary>
	Dictionary<int, System.Action> m_pageAction;

	void OnPageEnter()
	{
		m_actionFlag = true;
		if (m_pageAction.ContainsKey(currentPage))
		{
			m_pageAction[currentPage]();
		}
	}

	void OnPageExit()
	{
		m_actionFlag = false;
		if (m_pageAction.ContainsKey(currentPage))
		{
			m_pageAction[currentPage]();
		}
	}

	/// <summary>
	/// With 4 sprites the loop registers "06_stone_0" from entries 0 and 1 and "06_stone_1" from
	/// entries 2 and 3, each targeting the drag zone and reporting to OnUseFinish. Gems already
	/// inserted are then restored without playing.
	/// </summary>
	void StartGameInit()
	{
		int index = 0;
		for(int i = 0; i < m_layerStone.Count; i += 2)
		{
			List<Sprite> stone = new List<Sprite>() { m_layerStone[i], m_layerStone[i + 1] };
			RegisterItem("06_stone_" + index, stone, m_zoneDragStone, OnUseFinish);
			index++;
		}
		readyToPlay = true;

		for(int i = 0; i < m_animationGemInsert.Count; i++)
		{
			if (GameState.Has("06_book_done_stone_" + i))
			{
				m_animationGemInsert[i].Rewind(false);
				m_animationGemInsert[i].Rewind(true);
			}
		}
	}

	public override void OnComplete()
	{
		base.OnComplete();
		IfWin();
	}

	/// <summary>
	/// On the first win, the book opens after m_targetAnimTime, so the last gem animation finishes
	/// first. StartBookInit runs on its own 3.267 s timer, not on the animation's onFinish. Later
	/// visits skip the animation and open the book at once.
	/// </summary>
	void IfWin()
	{
		m_zoneDragStone.Hide();
		if (!GameState.Has("06_book_opened"))
		{
			GameState.Set("06_mq_need_drag_stone", false);
			AddTimer(m_targetAnimTime, t =>
				{
					GameState.Set("06_book_opened", true);
					DestroyBookClose();
					PlaySound("06/06_book_open");
					m_animationBookOpen.ShowAndPlay();
					m_animationBookOpen.onFinish = (a) =>
						{
							Destroy(m_animationBookOpen.gameObject);
							m_layerBookOpen.Show();
							ShowTip("06_book_open");
						};
					AddTimer(3.267f, tt =>
						{
							StartBookInit();
						});
				});
		}
		else
		{
			DestroyBookClose();
			Destroy(m_animationBookOpen.gameObject);
			m_layerBookOpen.Show();
			StartBookInit();
		}
	}

	/// <summary>
	/// Index 0 uses the "_spider" placement sound and gets no wing sound; other indices get both
	/// follow-up sounds. The animation's duration becomes the book-opening delay used by IfWin.
	/// </summary>
	void OnUseFinish(bool rightUse, int index)
	{
		if (rightUse)
		{
			GameState.Set("06_book_done_stone_" + index, true);
			TutorialStoneDone();
			ScrollTo(m_zoneDragStone.pos, () =>
				{
					m_animationGemInsert[index].Play();
					m_targetAnimTime = m_animationGemInsert[index].duration;
					PlaySound("06/06_put_stone" + ((index == 0) ? "_spider" : string.Empty)).onFinish = a =>
						{
							PlaySound("06/06_gem_glow");
							if (index != 0)
								PlaySound("06/06_fly_wing");
						};
				});
		}
		else
		{
			ShowTip("06_stone_not_done");
		}
	}

	void DestroyBookClose()
	{
		Destroy(m_layerBookClose.gameObject);
		foreach(CompositionSequence a in m_animationGemInsert)
		{
			Destroy(a.gameObject);
		}
		// The stone list is emptied once the book is open.
		m_layerStone.Clear();
	}

	/// <summary>
	/// Kept as a field so that TutorialStoneDone can advance it after a correct drop.
	/// </summary>
	private TutorialStep step18;

	/// <summary>
	/// Does nothing when game info is being collected, the tutorial is complete, or it has not
	/// reached step 16. Step 17 asks the player to click both stones, and each click records a
	/// "tutorial_take_stone_N" flag. The "take_stones" action fires once both flags exist, in
	/// either order. Step 18 asks for a drag, and finishing it marks the whole tutorial complete.
	/// </summary>
	private void AddTutorial ()
	{
		Debug.Log("loc_6_current step = " + Tutorial.currentStep);
		if (GlobalHint.NeedCollectGameInfo || Tutorial.isComplete || Tutorial.currentStep < 16)
			return;

		var tut = Tutorial.instance;

		var step17 = new TutorialStep
		{
			number = 17,
			actionText = "06_take_object_click",
			text = "06_take_object",
			position = new Vector2(870.0f, 255.0f),
			screen = this,
			arrowsPos = new List<Vector2>
			{
				(Vector2)m_layerStone[0].transform.position,
				(Vector2)m_layerStone[1].transform.position
			},
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>
			{
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.None,
					stepAction = TutorialStep.StepAction.None,
					element = m_layerStone[0]
				},
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.None,
					stepAction = TutorialStep.StepAction.None,
					element = m_layerStone[1]
				},
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.None,
					stepAction = TutorialStep.StepAction.Complete,
					elementName = "take_stones"
				}
			}
		};
			
		step17.onStart += start =>
		{
			// The event is sent only when AppState.SetIfNot returns true for this key, so it is
			// logged at most once per key.
			if (AppState.SetIfNot("0063_dialog_11_show"))
			{
				Debug.LogWarning("flurry event: 0063_dialog_11_show");
				Debug.LogWarning("t_log_cal: " + App.LogCalTime());
				Debug.LogWarning("t_log_play: " + App.LogPlayTime());
				Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0063_dialog_11_show",
					new Dictionary<string, string>()
					{
						{"t_log_cal", App.LogCalTime()},
						{"t_log_play", App.LogPlayTime()}
					});
			}
		};

		m_layerStone[0].onMouseClick += a =>
		{
			step17.OnElementAction(m_layerStone[0]);
			Tutorial.HideArrow(0);
			GameState.Set("tutorial_take_stone_0", true);
			if(GameState.Has("tutorial_take_stone_1"))
			{
				step17.OnElementAction("take_stones");
			}
		};

		m_layerStone[1].onMouseClick += a =>
		{
			step17.OnElementAction(m_layerStone[1]);
			Tutorial.HideArrow(1);
			GameState.Set("tutorial_take_stone_1", true);
			if(GameState.Has("tutorial_take_stone_0"))
			{
				step17.OnElementAction("take_stones");
			}
		};

		step18 = new TutorialStep
		{
			number = 18,
			actionText = "06_drag_object_click",
			text = "06_drag_object",
			position = new Vector2(512.0f, 560.0f) + App.ScreenOffset,
			screen = this,
			arrowsPos = new List<Vector2>
			{
				m_zoneDragStone.pos + (UI.wide ? new Vector2 (100.0f, 100.0f) : new Vector2 (0.0f, -150.0f)),
			},
			availableObjects = new HashSet<TutorialStep.TutorialActionObject>
			{
				new TutorialStep.TutorialActionObject
				{
					alredyUsed = false,
					displayAction = TutorialStep.DisplayAction.Hide,
					stepAction = TutorialStep.StepAction.Complete,
					elementName = "drag_stone",
				},
			}
		};

		step18.onStart += start =>
		{
			if (AppState.SetIfNot("0064_dialog_12_show"))
			{
				Debug.LogWarning("flurry event: 0064_dialog_12_show");
				Debug.LogWarning("t_log_cal: " + App.LogCalTime());
				Debug.LogWarning("t_log_play: " + App.LogPlayTime());
				Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("0064_dialog_12_show",
					new Dictionary<string, string>()
					{
						{"t_log_cal", App.LogCalTime()},
						{"t_log_play", App.LogPlayTime()}
					});
			}
		};

		step18.onFinish += t => Tutorial.isComplete = true;

		// The first inventory slot becomes an extra arrow target and a responder the tutorial
		// allows, so the drag can start from it.
		var slots = SymbolHOPanel.instance.slots;
		if(slots.Count > 0 && slots[0] != null)
		{
			step18.arrowsPos.Add(slots[0].transform.localPosition);
			tut.availablesResponders.Add(slots[0]);
		}

		tut.RegisterTutorialStep(step17);
		tut.RegisterTutorialStep(step18);

		tut.Start(this, false);
		// Resuming at step 16 reverts to 17. Arrows for stones already clicked in an earlier
		// session are hidden so only the remaining stone is pointed at.
		if(Tutorial.currentStep == 16)
		{
			tut.RevertStep(17);
		}

		if(Tutorial.currentStep == 16 && GameState.Has("tutorial_take_stone_0"))
		{
			Tutorial.HideArrow(0);
		}
		if(Tutorial.currentStep == 16 && GameState.Has("tutorial_take_stone_1"))
		{
			Tutorial.HideArrow(1);
		}
	}

	void TutorialStoneDone()
	{
		// Only counts while the tutorial sits on step 18, so correct drops after the tutorial ends
		// change nothing.
		if(!Tutorial.isComplete && Tutorial.currentStep == 18)
		{
			step18.OnElementAction("drag_stone");
		}
	}
}
