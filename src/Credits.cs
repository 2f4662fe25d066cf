/*
 * Credits screen. Awake starts the music, the scaled animated logo and the paired picture layers
 * that cross-fade forever. Start builds a column of logos, localized credit lines and a witch
 * sprite under one object, which DoUpdate scrolls upward. m_MaxPositionY is the running bottom of
 * that column: each item is placed at it and then lowers it by its height plus a gap. The main
 * menu loads on Escape or once the column has risen past its own length plus a margin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Credits : Screen
{
	[SerializeField]
	private UnityEngine.Font MainFont;
	[SerializeField]
	private Sprite m_maskTop;
	[SerializeField]
	private Texture Logo2 = null;
	[SerializeField]
	private Texture m_gameLogoTextureCE;
	[SerializeField]
	private Texture m_gameLogoTexture;
	[SerializeField]
	private float ScrollSpeed = 30;
	[SerializeField]
	private Vector2 Size = new Vector2(1024, 768);
	[SerializeField]
	private Button m_btnClose;
	[SerializeField]
	private Sprite m_layerWitch;

	[SerializeField]
	private List<Sprite> m_layerPicture1;

	[SerializeField]
	private List<Sprite> m_layerPicture2;

	GameObject m_ScrolledObject;
	float m_MaxPositionY;

	public override void Awake()
	{
		base.Awake();
		AudioSystem.StopInternoise();
		AudioSystem.PlayMusic("vedma_tango");
        m_btnClose.x -= App.ScreenOffset.x;
        m_btnClose.onMouseClick += a => {
			AudioSystem.PlaySound("common/ingame_menu_mouse_enter");
			App.LoadLevel("main_menu");
		};

        CompositionTool.CompositionSequence seq = AnimatedLogo.Create();
        seq.AttachTo(gameObject);
        seq.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
        seq.transform.position = new Vector3(1020f, 910f, -500f);

		// Starts transparent; a timer in Start fades it to full opacity over 1 second, beginning 1
		// second in.
		m_maskTop.opacity = 0;
		PictureAnimLogic();
	}
		
	public override void Start()
	{
		base.Start();

		IngamePanel.Hide();

		m_ScrolledObject = new GameObject("ScrolledArea");
		m_ScrolledObject.transform.parent = gameObject.transform;
		m_ScrolledObject.transform.localPosition = new Vector3(960, 100, -200);
		m_ScrolledObject.AddComponent<GameElement>();

		m_MaxPositionY = 0;

		AddTimer(1, t => {
			m_maskTop.RunAction(Actions.FadeTo.Create(1, 1));
		});

		// add credits logotype 1
		if (Logo2 != null)
		{
			Sprite logotype2 = Sprite.Create("Logo2", null, Logo2);
			logotype2.HotSpotToCenter();
			logotype2.AttachTo(m_ScrolledObject);
			logotype2.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
			m_MaxPositionY -= logotype2.renderer.bounds.size.y + 10;
		}

		// add credits logotype 2
		if (App.COLLECTORS_EDITION && m_gameLogoTextureCE != null)
        {
            // In collectors edition builds the edition logo replaces the standard one, but only
            // when it is assigned.
            m_gameLogoTexture = m_gameLogoTextureCE;
		}
        if (m_gameLogoTexture != null)
		{
            Sprite logotype3 = Sprite.Create("Logo3", null, m_gameLogoTexture);
			logotype3.HotSpotToCenter();
			logotype3.AttachTo(m_ScrolledObject);
			logotype3.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
			logotype3.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
			m_MaxPositionY -= logotype3.renderer.bounds.size.y / 2 + 10;
		}

		// add shaman logotype
		Sprite shamanLogo = Sprite.Create("shaman_logo", null, (Texture)Resources.Load("zaldano_shared_res/logo/shaman_logo_small"),
			new Vector2(140f, 110f),new Vector2(280f, 220f));
		shamanLogo.AttachTo(m_ScrolledObject);

		shamanLogo.transform.localPosition = new Vector3(15, m_MaxPositionY, 0);
		m_MaxPositionY -= shamanLogo.renderer.bounds.size.y / 2;

		m_MaxPositionY -= 25;

		// texts
		Dictionary<string, string>.KeyCollection keys = Localization.TableKeys("credits");
		// Lines follow the key order of the credits table. Keys containing "title" are drawn dark
		// blue with 20 extra units above them; all others are black.
		foreach (string key in keys)
		{
			LocalizedText text = LocalizedText.Create(key, "credits");
			text.AttachTo(m_ScrolledObject);
			text.transform.localScale = new Vector3(10, 10, 1f);

			TextMesh tm = text.GetComponent<TextMesh>();
			tm.font = MainFont;
			tm.lineSpacing = 1f;
			tm.renderer.sharedMaterial = MainFont.material;
			TextMeshExtensions.AlignWords(tm, 500);
			tm.alignment = TextAlignment.Center;
			tm.anchor = TextAnchor.UpperCenter;
			if (key.Contains("title"))
			{
				tm.renderer.material.color = new Color(0f, 0, 114f / 255);
				m_MaxPositionY -= 20;
			} else
			{
				tm.renderer.material.color = Color.black;
			}
			tm.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
			// Each line lowers the bottom by its rendered height plus 10, so a wrapped multi-line
			// entry pushes later ones further down.
			m_MaxPositionY -= tm.renderer.bounds.size.y + 10;
		}

		// add witch
		m_layerWitch.AttachTo(m_ScrolledObject);
		// The witch's centre sits half its height below the last line, so its top meets the
		// column's bottom.
		m_layerWitch.transform.localPosition = new Vector3(0, m_MaxPositionY - m_layerWitch.renderer.bounds.size.y / 2, 0);

		m_ScrolledObject.SetActive(false);
		AddTimer(0.5f, t => {
			m_ScrolledObject.SetActive(true);
		});

	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if (m_ScrolledObject != null)
			m_ScrolledObject.transform.localPosition += new Vector3(0, timeDelta * ScrollSpeed, 0);

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			App.LoadLevel("main_menu");
		}

		// Ends once the column has moved its length plus 1.3 screen heights. For example,
		// m_MaxPositionY of -3000 and Size.y of 768 give a limit of |-3000 - 998.4| = 3998.4,
		// about 133 seconds at the default ScrollSpeed of 30.
		if (m_ScrolledObject.transform.localPosition.y > Mathf.Abs(m_MaxPositionY - Size.y*1.3f))
		{
			App.LoadLevel("main_menu");
		}
	}

	private void PictureAnimLogic()
	{
		foreach (var item in m_layerPicture1)
		{
			item.opacity = 0f;
		}

		foreach (var item in m_layerPicture2)
		{
			item.opacity = 0f;
		}

		for (int i = 0; i < m_layerPicture1.Count; ++i)
		{
			Sprite first = m_layerPicture1[i];
			// Pictures are paired by index, so m_layerPicture2 needs at least as many entries as
			// m_layerPicture1.
			Sprite second = m_layerPicture2[i];
			PlayFadeAnim(first, second);
		}
	}

	private void PlayFadeAnim(Sprite first, Sprite second)
	{
		// After a random delay from Randomizer.Int(3, 7), first fades to 0 over 1 second, then
		// second fades to 1 over 1 second. The call then repeats with the roles swapped, so each
		// pair alternates indefinitely.
		AddTimer(Randomizer.Int(3, 7), t =>
		{
			var fadeOut = Actions.FadeTo.Create(1f, 0f);
			var fadeIn = Actions.FadeTo.Create(1f, 1f);

			first.RunAction(Actions.Sequence.Create(fadeOut, Actions.CallFunc.Create(() =>
			{
				second.RunAction(Actions.Sequence.Create(fadeIn, Actions.CallFunc.Create(() =>
				{
					PlayFadeAnim(second, first);
				})));
			})));
		});
	}
}
