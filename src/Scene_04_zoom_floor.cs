/*
 * Runs the floor close-up, where taking the paper reveals the pink crystal and applying the
 * 17_emblem tool reveals the note, and taking the note reveals the green crystal and the broom
 * key. Each handler has two branches: the first-time branch sets GameState flags and plays
 * post-cards and animations, and the task.complete branch rebuilds the same end state without
 * them. The three pickups form one composite task, and the zoom disables itself when all three are
 * done. Glowing crystals repeat their glow at random intervals until their take flag is set.
 */
using UnityEngine;


///
/// Инкогнито. Тюрьма. 1-й этаж. Пол
///
public class Scene_04_zoom_floor : ZoomSceneWide {
	
    [SerializeField]
	private ActiveZone m_zoneApplyEmblem;
	
    [SerializeField]
	private ActiveZone m_zoneTakeCrystalGreen;
	
    [SerializeField]
	private ActiveZone m_zoneTakeCrystalPink;
	
    [SerializeField]
	private ActiveZone m_zoneTakeKeyFromBroom;
	
    [SerializeField]
	private ActiveZone m_zoneTakeNote;
	
    [SerializeField]
	private ActiveZone m_zoneTakePaper;
	
    [SerializeField]
	private Sprite m_layerCrystalGreen;
	
    [SerializeField]
	private Sprite m_layerCrystalPink;
	
    [SerializeField]
	private Sprite m_layerKeyFromBroom;
	
    [SerializeField]
	private Sprite m_layerNote;
	
    [SerializeField]
	private Sprite m_layerNoteBig;
	
    [SerializeField]
	private Sprite m_layerPaper;
	
    [SerializeField]
	private Sprite m_layerPaperBig;
	
    [SerializeField]
	private CompositionSequence m_animationApplyEmblem;
	
    [SerializeField]
	private CompositionSequence m_animationCrystalGreenGlow;
	
    [SerializeField]
	private CompositionSequence m_animationCrystalLight;
	
    [SerializeField]
	private CompositionSequence m_animationCrystalPinkGlow;
	
    [SerializeField]
	private CompositionSequence m_animationScolopendra;
	
    
    public override void Awake()
	{
		base.Awake();
		// Registers the two tip keys on the emblem zone, which stays clickable before the emblem
		// is applied.
		ShowTipOnClick(m_zoneApplyEmblem, "04_no_emblem_1", "04_no_emblem_2");
		m_zoneTakeCrystalGreen.Hide();
		m_zoneTakeCrystalPink.Hide();
		m_zoneTakeKeyFromBroom.Hide();
		m_zoneTakeNote.Hide();
		m_layerNoteBig.Hide();
		// The children of the big note are hidden one by one as well as the note itself.
		foreach(var child in m_layerNoteBig.GetObjects<GameElement>(true)) child.Hide();
		m_layerPaperBig.Hide();
		m_animationApplyEmblem.Stop();
		m_animationCrystalGreenGlow.StopAndHide();
		m_animationCrystalLight.StopAndHide();
		m_animationCrystalPinkGlow.StopAndHide();
		m_animationScolopendra.Stop();
	}
	
	
    public override void Start()
	{
		base.Start();
		
		AddTriggerTask(m_zoneTakePaper, (task)=>
		{
			m_zoneTakePaper.Hide();
			// On a first take, the diary entry and the pink crystal are revealed only after the
			// post-card closes.
			if(!task.complete)
			{
				GameState.Set("04_take_paper", true);
				ShowPostCard(m_layerPaperBig, ()=>
				{	
					FlyToDiary(m_layerPaper, "page_13");
					PlayAnimCrystalGlow(m_animationCrystalPinkGlow, "04_take_crystal_pink");
					m_zoneTakeCrystalPink.Show();
				});
				ShowTip("04_tip_paper");
			}
			else
			{
				// When the task is already complete, the small paper is removed and page_13 is
				// added to the journal directly, with no fly-to-diary animation.
				Destroy(m_layerPaper.gameObject);
				m_layerPaper = null;
				Profiles.current.journal.AddPage("page_13");
				PlayAnimCrystalGlow(m_animationCrystalPinkGlow, "04_take_crystal_pink");
				m_zoneTakeCrystalPink.Show();
			}
		}, Cursor.Type.HandAnimated);
		
		
		AddApplyToolTask("17_emblem", m_zoneApplyEmblem, (task)=>
		{
			m_zoneApplyEmblem.Hide();
			if(!task.complete)
			{
				GameState.Set("04_emblem_applied", true);
				PlaySound("04/04_apply_emblem");
				m_animationApplyEmblem.Play();
				// The scolopendra plays only after the emblem animation ends, and the note becomes
				// takeable at the same time.
				m_animationApplyEmblem.onFinish = (a)=>
				{
					m_animationScolopendra.Play();
					m_animationScolopendra.onFinish = (b)=>
					{
						m_animationScolopendra.Hide();
					};
					m_zoneTakeNote.Show();
				};
			}
			else
			{
				m_animationApplyEmblem.Rewind(true);
				m_animationScolopendra.Hide();
				m_zoneTakeNote.Show();
			}
		}, Cursor.Type.Apply);
		
		
		AddTriggerTask(m_zoneTakeNote, (task)=>
		{
			m_zoneTakeNote.Hide();
			if(!task.complete)
			{
				GameState.Set("04_take_note", true);
				ShowPostCard(m_layerNoteBig, ()=>
				{
					FlyToDiary(m_layerNote, "page_16");
					m_animationCrystalLight.ShowAndPlay();
					// The green glow loop starts only after the light animation finishes, while
					// the green crystal and key zones are shown at once.
					m_animationCrystalLight.onFinish = (a)=>
					{
						m_animationCrystalLight.Hide();
						PlayAnimCrystalGlow(m_animationCrystalGreenGlow, "04_take_crystal_green");
					};
					m_zoneTakeCrystalGreen.Show();
					m_zoneTakeKeyFromBroom.Show();
				});
			}
			else
			{
				Destroy(m_layerNote.gameObject);
				m_layerNote = null;
				Profiles.current.journal.AddPage("page_16");
				PlayAnimCrystalGlow(m_animationCrystalGreenGlow, "04_take_crystal_green");
				m_zoneTakeCrystalGreen.Show();
				m_zoneTakeKeyFromBroom.Show();
			}
		}, Cursor.Type.HandAnimated);
		
		
		// The three find-tool tasks are grouped, so Disable runs only after every one of them is
		// complete.
		MakeCompositeTask("04_zoom_floor_unused", new Task[]
		{
			AddFindToolTask("04_key_from_broom", m_layerKeyFromBroom.gameObject, m_zoneTakeKeyFromBroom, (task)=>
			{
				if(!task.complete)
				{
				}
			}),
			AddFindToolTask("17_crystal_green#1", m_layerCrystalGreen.gameObject, m_zoneTakeCrystalGreen, (task)=>
			{
				if(!task.complete)
				{
					GameState.Set("04_take_crystal_green", true);
				}
			}),
			AddFindToolTask("04_crystal_pink", m_layerCrystalPink.gameObject, m_zoneTakeCrystalPink, (task)=>
			{
				if(!task.complete)
				{
					GameState.Set("04_take_crystal_pink", true);
				}
			})
		}).onComplete += a =>
		{
			Disable();
		};
	}
	
	
	/// <summary>
	/// Waits a random 7 to 12 seconds, then plays the glow and re-arms itself when the glow
	/// finishes. The chain stops at the first timer that finds the state flag set, which the
	/// matching find-tool task sets when the crystal is taken.
	/// </summary>
	private void PlayAnimCrystalGlow(CompositionSequence animGlow, string state)
	{
		AddTimer(Randomizer.Int(7, 12), (t) =>
		{
			if(!GameState.Has(state))
			{
				animGlow.ShowAndPlay();
				animGlow.onFinish = a=>
				{
					animGlow.Hide();
					PlayAnimCrystalGlow(animGlow, state);
				};
			}
		});
	}
}
