/*
 * Central Unity component of the game. At startup it sets up localization, cursors, tools, console
 * commands and the SDKs. Each frame it adds up play time and turns raw mouse and touch input into
 * hover, click, zoom and tool-drop calls on the MouseResponder under the pointer. Most state is
 * static, so other code reads screen metrics, the ScreenStack, the pointer position and the drag
 * or track callbacks through App's static members. Awake must run first, because it stores the
 * instance that cursor setup, timers and coroutines go through. Level loads clear the screen stack
 * and unload assets, screen loads freeze the top screen and stack the new scene on it, and only
 * one mouse track or item drag may run at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using Analytics;
using GooglePlayGames;


/// <summary>
/// Extends MonoBehaviourEx, whose DoUpdate override, AddTimer, Freeze/UnFreeze and GetObjects this
/// class uses. The static members act as one shared application context, tied to the instance that
/// Awake stores.
/// </summary>
public class App : MonoBehaviourEx {
	
		/// <summary>
		/// When true, GetLevelName appends a texture-quality suffix to every scene name it builds.
		/// </summary>
		public static bool is_textures_compressed = false;
		public static bool is_video_compressed = false;
		/// <summary>
		/// Cleared by LoadLevel together with the screen stack; MobileLoadLevel leaves it
		/// untouched.
		/// </summary>
		public static List<string> s_zoomsStack = new List<string>();
		/// <summary>
		/// When set before Awake, InitEx loads the three panel scenes at once and skips both the
		/// publisher logo scene and the no-sound message.
		/// </summary>
		public static bool SkipLevelLoading = false;
		
		/// <summary>
		/// Reports true unconditionally.
		/// </summary>
		[GetPropertyImpl("FreemodeControls.FreemodePurchasingController", "isFreemium")]
		public static bool isFreemium
		{
				get {
						return true;
				}
		}

		/// <summary>
		/// The purchase flag is kept in AppState under productID plus " : purchased", which gives
		/// the key "unlock : purchased". The getter returns false when that key is absent.
		/// </summary>
		[GetPropertyImpl("FreemodeControls.FreemodePurchasingController", "isPurchased")]
		public static bool isPurchased
		{
				
				set {
						AppState.Set( productID+" : purchased", value);
				}
				
				get {
						Debug.Log( "isPurchased " + productID + " = " + (bool)AppState.Get( productID+" : purchased", false));
						return ((bool)AppState.Get( productID+" : purchased", false));
				}	
				
		}
		
		[GetPropertyImpl("FreemodeControls.FreemodePurchasingController", "PurchaseName")]
		public static string PurchaseName {get{ return "com.vallator.witchpranksfree.fullversion"; } }	
		
		/// <summary>
		/// Design-space size, 1920 x 1080 after the static constructor, not the device resolution.
		/// Mouse coordinates are scaled into this space.
		/// </summary>
		[GetPropertyImpl("Assembly-CSharp", "screenSize")]
		public static Point screenSize {
				get {
					return s_screenSize;
				}
		}

		public static int ScreenWidth {
				get {
					return s_screenSize.x;
				}
		}

		/// <summary>
		/// Resolution values come from GET_REAL_SCREEN_RESOLUTION (1024 x 768) and are kept apart
		/// from the design size.
		/// </summary>
		public static int ScreenResolutionWidth {
				get {
					return s_screenResolution.x;
				}
		}
		
		public static int ScreenResolutionHeight {
				get {
					return s_screenResolution.y;
				}
		}

		public static int ScreenHeight {
				get {
					return s_screenSize.y;
				}
		}
		
		
		
		/// <summary>
		/// Creates a ScreenStack if the field is null, although the static constructor already
		/// creates one.
		/// </summary>
		public static ScreenStack screenStack {
				get {
					if ( s_screenStack == null ) s_screenStack = new ScreenStack();
					return s_screenStack;
				}
		}

		/// <summary>
		/// Maps a tool name to its texture/condition pairs. It is filled only through the
		/// _RegisterToolHelp overloads, whose Dictionary.Add throws on a repeated tool name.
		/// </summary>
		private static Dictionary<string, KeyValuePair<string, string>[]> m_toolsHelp = new Dictionary<string, KeyValuePair<string, string>[]>();
		/// <summary>
		/// Cache used by ScreenOffset; null means the offset has not been computed yet.
		/// </summary>
		private static Vector2? m_screenOffset = null;

        /// <summary>
        /// Consulted on left mouse up when the active tool was taken by click; returning false
        /// keeps the tool instead of dropping it.
        /// </summary>
        static Func<MouseResponder, bool> s_wrongToolApplyingByClick = null;
		/// <summary>
		/// Invoked on left mouse up just before the active tool is dropped.
		/// </summary>
		static Action<MouseResponder> s_wrongToolApplying = null;

		/// <summary>
		/// Size passed to Sprite.Create for the system cursor sprites.
		/// </summary>
		private static Vector2 SYS_TEX_SIZE = new Vector2( 32.0f, 32.0f );
		/// <summary>
		/// Responder that received BegamZoom for the current two-finger touch, and the only one
		/// that gets Zoom calls. _UpdateMouse resets it whenever the touch count is not two.
		/// </summary>
		private static MouseResponder s_zoomedObj = null;

		/// <summary>
		/// Seconds since the Unix epoch at first launch, restored from AppState in Awake.
		/// </summary>
		private static double m_firstStartTime = 0d;
		/// <summary>
		/// Accumulated play seconds. DoUpdate adds each frame's delta, and m_prevSavedTotalGameTime
		/// holds the total at the last save.
		/// </summary>
		private static double m_totalGameTime = 0d;
		private static double m_prevSavedTotalGameTime = 0d;
		/// <summary>
		/// Set by the ZoomGestur wrapper and cleared only when no touches remain. While set,
		/// _UpdateMouse sends no enter, leave, move or button events.
		/// </summary>
		private static bool s_pinchedNow = false;
		/// <summary>
		/// Optional mapping applied to each dragged-item position. DoDragItem sets it back to null
		/// when every drag ends, so it must be assigned again for each drag.
		/// </summary>
		public static System.Func<Vector2, Vector2> s_correctDragPos = null;
		private static ScreenStack s_screenStack = null;
		/// <summary>
		/// Responder that last received MouseEntered, compared each frame to detect enter and
		/// leave.
		/// </summary>
		private static MouseResponder s_objUnderMouse = null;
		/// <summary>
		/// Pointer position from the previous _UpdateMouse pass, used to send MouseMoved only when
		/// the position changes.
		/// </summary>
		private static Vector2 s_mousePosition = new Vector2( 0f, 0f );
		private static bool s_wideScreen = false;
		/// <summary>
		/// Guard shared by TrackMouse and DragItem so only one runs at a time. While it is true,
		/// _UpdateMouse returns before any dispatch.
		/// </summary>
		private static bool s_trackingMouse = false;
		private static Action<Vector2> s_onMouseTrackUpdate = null;
		private static Action<Vector2> s_onMouseTrackFinalize = null;
		private static GameElement s_draggedItem = null;
		private static Func<Vector2, bool> s_onDragFinish = null;
		private static Action<Vector2> s_onDragAbort = null;

		public static bool GameCircleInitialized {get; private set;}
		
		public static Func<MouseResponder, bool> wrongToolApplyingByClick {
			get {
				return s_wrongToolApplyingByClick;
			}
			set {
				s_wrongToolApplyingByClick = value;
			}
		}
		
		public static Action<MouseResponder> wrongToolApplying {
			get {
				return s_wrongToolApplying;
			}
			set {
				s_wrongToolApplying = value;
			}
		}

		/// <summary>
		/// Aspect ratios above 1.4 count as phone: a 1920x1080 resolution gives 1.78 and counts,
		/// 1024x768 gives 1.33 and does not.
		/// </summary>
		public static bool isPhone {
			get {
				return GetScreenAspectRatio() > 1.4f;
			}
		}

		/// <summary>
		/// The result comes through the IsHD ref helper, which sets it to true.
		/// </summary>
		public static bool isHD {
			get {
				bool result = false;
				IsHD( ref result );
				return result;
			}
		}

		public static bool isWideDevice {
			get {
				return isPhone;
			}
		}

		/// <summary>
		/// Also the key prefix for the purchase flag in AppState.
		/// </summary>
		public static string productID {
			get {
				return "unlock";
			}
		}


		/// <summary>
		/// Set in Awake. Static helpers that parent objects, start coroutines or add timers go
		/// through it, so they need Awake to have run first.
		/// </summary>
		static App s_instance = null;

		public static App instance {
			get {
				return s_instance;
			}
		}
		
		/// <summary>
		/// Seconds since the Unix epoch in UTC, including the fractional part.
		/// </summary>
		private static double GetCurrentTimestamp()
		{
						System.DateTime epochStart = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
						System.DateTime now = System.DateTime.UtcNow;
						return (now - epochStart).TotalSeconds;

		}
		
		
		/// <summary>
		/// Stores the instance first because InitEx, through PrepareCursors, parents the cursor
		/// objects to s_instance.transform.
		/// </summary>
		void Awake() {
		
				
				
				s_instance = this;
				
				
				InitEx();
				
				Debug.Log ("GetCurrentTimestamp(); " + GetCurrentTimestamp());
				
				if (AppState.Has("FirstStartTime")){
						
						// FirstStartTime is stored as a string with a "_str" suffix, which is
						// stripped before parsing; for example, "12345_str" becomes 12345.
						m_firstStartTime = Convert.ToInt64(AppState.Get("FirstStartTime").ToString().Replace("_str", string.Empty));
						
						
				}else{

						m_firstStartTime = GetCurrentTimestamp();

				}
				// Written back on every launch, so the stored form is the suffixed string even
				// when the value was just restored.
				AppState.Set("FirstStartTime", ((long)m_firstStartTime).ToString()+"_str");
				
				
				
				if (AppState.Has("TotalGameTime")){
						
						// DoUpdate saves TotalGameTime as a whole-second string, which
						// Convert.ToInt64 parses back here. The previous-save mark starts equal to
						// it, so the next save waits another 10 seconds.
						m_totalGameTime = Convert.ToInt64(AppState.Get("TotalGameTime"));	
						m_prevSavedTotalGameTime = m_totalGameTime;
						
				}
				
				Debug.Log("FirstStartTime " + (long)m_firstStartTime);
				Debug.Log("TotalGameTime " + (long)m_totalGameTime);
				
				
		}
		
		/// <summary>
		/// Returns 24 times the natural log of the seconds since first launch, rounded. For 1000
		/// seconds that is 24 × 6.908 ≈ 165.8, returned as "166".
		/// </summary>
		public static string LogCalTime() {

				return Mathf.RoundToInt(24f * Mathf.Log((long)(GetCurrentTimestamp() - m_firstStartTime))).ToString();
				
		}
		
		/// <summary>
		/// Same formula applied to accumulated play seconds: 3600 seconds gives 24 × 8.189 ≈ 196.5,
		/// returned as "197".
		/// </summary>
		public static string LogPlayTime() {
									
				return Mathf.RoundToInt(24f * Mathf.Log((long)(m_totalGameTime))).ToString(); 
				
		}
		
		
		/// <summary>
		/// Maps a logical scene name to the scene actually loaded; every level and screen load in
		/// this class goes through it. With compressed textures, "ingame_panel" becomes
		/// "ingame_panel_shd_webp" when isHD holds and "ingame_panel_ssd_webp" otherwise. Without
		/// compression the name is returned unchanged.
		/// </summary>
		public static string GetLevelName(string level_name)
		{
			if (is_textures_compressed) 
			{
				if ( isHD )
				{
				
					return level_name + "_shd_webp";
				}
				return level_name + "_ssd_webp";
			}
			else
			{
				return level_name;
			}
			
		}

		/// <summary>
		/// Called from Start, before the SDK setup.
		/// </summary>
		private static void OnStart() {
				AudioSystem.UseUnlockedMusic( true );
		}

		/// <summary>
		/// The order of steps matters. Localization must be ready before _RegisterTools reads tool
		/// names from it, and cursor creation needs s_instance. Init must also set UI.wide before
		/// the inventory panel variant is chosen below.
		/// </summary>
		private static void InitEx() {
				Achievements.Load();
				TouchScreenKeyboard.hideInput = true;
				if ( isPhone ) TouchScreenHint.minLowBound = 190f;

				Localization.currentLanguage = GetPreferredLanguage();
				// Looks for the per-language XML inside the application's data archive through a
				// jar URL. When File.Exists reports it, its text is read through WWW and parsed;
				// otherwise localization loads from the resource path text/<language> in lower
				// case.
				string localizationPath = "jar:file://" + Application.dataPath + "!/assets/localization_" + Localization.currentLanguage + ".xml";
				if ( File.Exists( localizationPath ) ) {
						XmlDocument localizationDoc = new XmlDocument();
						WWW localizationFile = new WWW( localizationPath );
						localizationDoc.Load( new StringReader( localizationFile.text ) );
						Localization.Init( localizationDoc );
				} else {
						Localization.Init( "text/" + Localization.currentLanguage.ToString().ToLower() );
				}

				PrepareCursors();
				_RegisterTools();
				Init();

				if ( SkipLevelLoading ) {
						// Loads the three panel scenes additively at once; UI.wide, already set by
						// Init, picks the wide or small inventory scene.
						Application.LoadLevelAdditive(GetLevelName("ingame_panel"));
						Application.LoadLevelAdditive(GetLevelName(UI.wide ? "inventory_panel" : "inventory_panel_small"));
						Application.LoadLevelAdditive(GetLevelName("symbol_ho_panel"));
				}

				// Added with +=, and for a multicast Func only the last handler's result counts.
				// This handler returns false for the hint button, so a tool taken by click
				// survives a hint press; every other responder gives true.
				wrongToolApplyingByClick += delegate(MouseResponder responder) {
						if ( responder != null && responder.name == "button_hint" ) return false;
						return true;
				};

				// When a tool is active and the pointer is above y = 160, keeps the inventory open
				// and marks it to close on the next mouse up.
				wrongToolApplying += delegate(MouseResponder responder) {
						if ( InventoryPanel.instance.activeTool != null ) {
								if ( mousePosition.y > 160f ) {
										InventoryPanel.instance.stayOpend = true;
										InventoryPanel.SafeOpen();
										InventoryPanel.instance.CloseOnNextMouseUp = true;
								}
						}
				};

				_RegisterConsoleCommands();

				if ( !SkipLevelLoading ) {
						// A normal start begins with the logo scene; the no-sound message appears
						// only when audio is disabled.
						LoadLevel( "publisher_logo" );
						if ( !AudioSystem.AudioEnabled ) {
								MessageDialog.DoShow("message_dialog", Localization.GetString("no_sound_card"), null, 7f);
						}
				}
		}

		/// <summary>
		/// Builds a hidden sprite as a child of the cursor, one unit behind it on z, on the GUI
		/// layer. Suppressing collider creation and destroying any MeshCollider keep it out of the
		/// mouse raycasts, which drop hits without a responder. Returns null when the texture is
		/// null.
		/// </summary>
		private static Sprite CreateSystemCursor(Cursor parent, Texture texture, Vector2 hotSpot) {
				Sprite sprite = null;
				if ( texture != null ) {
						sprite = Sprite.Create(parent.name + "(system)", null, texture, hotSpot, SYS_TEX_SIZE);
						sprite.transform.parent = parent.transform;
						sprite.gameObject.layer = LayerMask.NameToLayer("GUI");
						sprite.transform.localPosition = new Vector3(0f, 0f, 1f);
						sprite.Hide();
						sprite.omitColliderAutoCreation = true;
						Destroy(sprite.GetComponent<MeshCollider>());
				}
				return sprite;
		}

		/// <summary>
		/// Creates one sprite-sheet cursor: a cols × rows grid with frames of it used, looped at 30
		/// FPS, optionally rotated about z. It is parented to the App object and registered under
		/// its type, and Dictionary.Add throws if that type is already registered.
		/// </summary>
		private static void AddAnimatedCursor(string objectName, Cursor.Type type, Vector2 hotSpot, string texture, int cols, int rows, int frames, float width, float height, float? rotation) {
				GameObject cursorObject = new GameObject(objectName);
				Cursor cursor = cursorObject.AddComponent<Cursor>();
				cursor.hotSpot = hotSpot;
				cursor.Init(Shader.Find("vexillum/GUI/Normal"), WebPTexturesCache.GetTextureEx(texture));
				cursor.Hide();
				cursor.colsCount = cols;
				cursor.rowsCount = rows;
				cursor.framesCount = frames;
				cursor.FPS = 30f;
				cursor.width = width;
				cursor.height = height;
				cursor.Resize();
				cursor.autoPlayType = ChangeType.StartToEndCycled;
				if ( rotation.HasValue ) cursor.transform.eulerAngles = new Vector3(0f, 0f, rotation.Value);
				cursorObject.transform.parent = s_instance.transform;
				s_cursors.Add(type, cursorObject);
		}

		private static void PrepareCursors() {
				s_cursors = new Dictionary<Cursor.Type, GameObject>();

				AddAnimatedCursor("GlobalCursorDefault", Cursor.Type.Default, new Vector2(10f, 106f), "gui/cursor/default", 5, 4, 20, 100f, 110f, null);
				AddAnimatedCursor("GlobalCursorZoom", Cursor.Type.Zoom, new Vector2(44f, 85f), "gui/cursor/zoom", 4, 4, 16, 108f, 116f, null);
				AddAnimatedCursor("GlobalCursorGears", Cursor.Type.Apply, new Vector2(38f, 40f), "gui/cursor/gears", 6, 6, 36, 76f, 75f, null);
				// Every Move cursor reuses the gui/cursor/left sheet and hot spot and differs only
				// in its z rotation: 180 for right, 270 for up, 90 for down, with the diagonals
				// between.
				AddAnimatedCursor("GlobalCursorLeft", Cursor.Type.MoveLeft, new Vector2(50f, 47f), "gui/cursor/left", 3, 6, 18, 165f, 85f, null);
				AddAnimatedCursor("GlobalCursorRight", Cursor.Type.MoveRight, new Vector2(50f, 47f), "gui/cursor/left", 3, 6, 18, 165f, 85f, 180f);
				AddAnimatedCursor("GlobalCursorUp", Cursor.Type.MoveUp, new Vector2(50f, 47f), "gui/cursor/left", 3, 6, 18, 165f, 85f, 270f);
				AddAnimatedCursor("GlobalCursorDown", Cursor.Type.MoveDown, new Vector2(50f, 47f), "gui/cursor/left", 3, 6, 18, 165f, 85f, 90f);
				AddAnimatedCursor("GlobalCursorLeftUp", Cursor.Type.MoveLeftUp, new Vector2(50f, 47f), "gui/cursor/left", 3, 6, 18, 165f, 85f, 315f);
				AddAnimatedCursor("GlobalCursorRightUp", Cursor.Type.MoveRightUp, new Vector2(50f, 47f), "gui/cursor/left", 3, 6, 18, 165f, 85f, 225f);
				AddAnimatedCursor("GlobalCursorLeftDown", Cursor.Type.MoveLeftDown, new Vector2(50f, 47f), "gui/cursor/left", 3, 6, 18, 165f, 85f, 45f);
				AddAnimatedCursor("GlobalCursorRightDown", Cursor.Type.MoveRightDown, new Vector2(50f, 47f), "gui/cursor/left", 3, 6, 18, 165f, 85f, 135f);

				// The plain hand cursor is a single static image with no frame grid or autoplay,
				// unlike HandAnimated below.
				GameObject handObject = new GameObject("GlobalCursorHand");
				Cursor handCursor = handObject.AddComponent<Cursor>();
				handCursor.hotSpot = new Vector2(42f, 80f);
				handCursor.Init(Shader.Find("vexillum/GUI/Normal"), WebPTexturesCache.GetTextureEx("gui/cursor/hand"));
				handCursor.width = 116f;
				handCursor.height = 102f;
				handCursor.Hide();
				handObject.transform.parent = s_instance.transform;
				s_cursors.Add(Cursor.Type.Hand, handObject);

				AddAnimatedCursor("GlobalCursorHandAnimated", Cursor.Type.HandAnimated, new Vector2(42f, 80f), "gui/cursor/hand_anim", 4, 5, 20, 116f, 102f, null);

				// Moves every created cursor object onto the GUI layer once all are registered.
				foreach ( GameObject cursorObject in s_cursors.Values ) {
						cursorObject.layer = LayerMask.NameToLayer("GUI");
				}
		}

		/// <summary>
		/// Loads each panel additively only when its instance is missing; an existing in-game panel
		/// is revalidated instead and its hint cooldown restored from GameState, defaulting to 0.
		/// Then loads the current profile's last level when it has one, else defaulLevelName.
		/// </summary>
		public static void StartPlaying(string defaulLevelName = "00_intro") {
				AudioSystem.StopMusic();
				AudioSystem.StopInternoise();

				if ( IngamePanel.instance == null ) {
						Application.LoadLevelAdditive(GetLevelName("ingame_panel"));
				} else {
						IngamePanel.instance.ValidateStartState();
						GameState.SetIfNot("hint_cooldown", 0f);
						IngamePanel.instance.hintCooldown = (float)GameState.Get("hint_cooldown");
				}

				if ( !InventoryPanel.instance ) {
						Application.LoadLevelAdditive(GetLevelName(UI.wide ? "inventory_panel" : "inventory_panel_small"));
				}

				if ( !SymbolHOPanel.instance ) {
						Application.LoadLevelAdditive(GetLevelName("symbol_ho_panel"));
				}

				if ( Profiles.current != null && Profiles.current.lastLevel.Length > 0 ) {
						LoadLevel(Profiles.current.lastLevel);
				} else {
						LoadLevel(defaulLevelName);
				}
		}

		/// <summary>
		/// Registers every tool with its piece count, which is 1 unless given. The part of each
		/// name before the first underscore picks its folder.
		/// </summary>
		private static void _RegisterTools() {
				_RegisterToolEx("01_spoon");
				_RegisterToolEx("01_fork");
				_RegisterToolEx("01_triangular_puzzle", 3);
				_RegisterToolEx("01_collar");
				_RegisterToolEx("02_diamond");
				_RegisterToolEx("02_powder_cases");
				_RegisterToolEx("02_violin");
				_RegisterToolEx("04_crystal_pink");
				_RegisterToolEx("04_key_from_broom");
				_RegisterToolEx("05_handle");
				_RegisterToolEx("06_ruby");
				_RegisterToolEx("06_spiderweb");
				_RegisterToolEx("06_portrait_witch");
				_RegisterToolEx("06_portrait_sb");
				_RegisterToolEx("06_portrait_sw");
				_RegisterToolEx("06_precious_scorpion");
				_RegisterToolEx("07_crystal_blue");
				_RegisterToolEx("08_arrow", 4);
				_RegisterToolEx("08_egg_shell");
				_RegisterToolEx("08_snail", 2);
				_RegisterToolEx("08_pollen");
				_RegisterToolEx("08_berries");
				_RegisterToolEx("08_skull_medallion");
				_RegisterToolEx("08_winged_heart");
				_RegisterToolEx("08_net");
				_RegisterToolEx("09_feathers");
				_RegisterToolEx("09_umbrella");
				_RegisterToolEx("09_chili_pepper");
				_RegisterToolEx("09_fire_salamander");
				_RegisterToolEx("09_puzzle", 4);
				_RegisterToolEx("09_flower");
				_RegisterToolEx("09_blooming_flower");
				_RegisterToolEx("09_bottles_of_liqueurs");
				_RegisterToolEx("10_casket");
				_RegisterToolEx("10_caustic_poison");
				_RegisterToolEx("10_cage");
				_RegisterToolEx("10_disk");
				_RegisterToolEx("11_medal_of_pigs");
				_RegisterToolEx("11_brush");
				_RegisterToolEx("11_oiler");
				_RegisterToolEx("11_ostrich_feather", 3);
				_RegisterToolEx("11_bucket");
				_RegisterToolEx("11_bucket_of_water");
				_RegisterToolEx("11_fleece");
				_RegisterToolEx("12_clippers");
				_RegisterToolEx("12_toy_sheep");
				_RegisterToolEx("12_helmet");
				_RegisterToolEx("12_horn");
				_RegisterToolEx("12_sword");
				_RegisterToolEx("12_cloth_pennants");
				_RegisterToolEx("12_pennant");
				_RegisterToolEx("13_flowerpot");
				_RegisterToolEx("13_part_of_helmet");
				_RegisterToolEx("13_corkscrew");
				_RegisterToolEx("13_drawing_emblem");
				_RegisterToolEx("13_shuttle");
				_RegisterToolEx("13_scissors");
				_RegisterToolEx("14_bone");
				_RegisterToolEx("14_lenses");
				_RegisterToolEx("14_sun");
				_RegisterToolEx("14_key_crown");
				_RegisterToolEx("14_frame");
				_RegisterToolEx("16_dog_medal");
				_RegisterToolEx("16_rope_with_hook");
				_RegisterToolEx("16_notes");
				_RegisterToolEx("16_precious_bird");
				_RegisterToolEx("16_star_map");
				_RegisterToolEx("16_precious_fish");
				_RegisterToolEx("16_precious_cat");
				_RegisterToolEx("16_rope");
				_RegisterToolEx("16_crystal");
				_RegisterToolEx("17_meat");
				_RegisterToolEx("17_crystal_green", 5);
				_RegisterToolEx("17_emblem");
				_RegisterToolEx("17_treble_clef");
				_RegisterToolEx("17_fireball");
				_RegisterToolEx("17_apple");
				_RegisterToolEx("17_resin_apple");
				_RegisterToolEx("17_sack");
				_RegisterToolEx("17_thread");
				_RegisterToolEx("17_needle_with_thread");
				_RegisterToolEx("17_cauldron_of_potion");
				_RegisterToolEx("17_black_pearl");
				_RegisterToolEx("18_gold_miners_symbol");
				_RegisterToolEx("18_lid_with_a_mole");
				_RegisterToolEx("18_glass_shard");
				_RegisterToolEx("18_barrel");
				_RegisterToolEx("18_plank");
				_RegisterToolEx("18_reflector_1");
				_RegisterToolEx("18_reflector_2");
				_RegisterToolEx("18_reflector_3");
				_RegisterToolEx("19_part_of_labyrinth", 4);
				_RegisterToolEx("19_sealed_bottle");
				_RegisterToolEx("19_fishing_rod");
				_RegisterToolEx("19_grapling_hook");
				_RegisterToolEx("20_tweezers");
				_RegisterToolEx("20_key_owl");
				_RegisterToolEx("20_clock_hands");
				_RegisterToolEx("20_forged_stars", 6);
				_RegisterToolEx("20_gemstone_apple", 7);
				_RegisterToolEx("20_slingshot");
				_RegisterToolEx("21_screwdriver");
				_RegisterToolEx("21_mold_for_chess", 6);
				_RegisterToolEx("21_icicles");
				_RegisterToolEx("21_energy_crystal", 4);
				_RegisterToolEx("21_candle");
				_RegisterToolEx("22_pick");
				_RegisterToolEx("22_handwheel");
				_RegisterToolEx("23_bucket_of_water");
				_RegisterToolEx("24_preform_star");
				_RegisterToolEx("24_megaphone");
				_RegisterToolEx("24_liquid_chess");
				_RegisterToolEx("25_bucket_of_ice");
				_RegisterToolEx("25_steering_wheel");
				_RegisterToolEx("25_ice_squirrel");
				_RegisterToolEx("25_pliers");
				_RegisterToolEx("25_spyglass");
				_RegisterToolEx("25_sail");
				_RegisterToolEx("26_frozen_frog");
				_RegisterToolEx("26_hoop");
				_RegisterToolEx("26_ice_chess");
				_RegisterToolEx("27_dented_handwheel");
				_RegisterToolEx("27_slitting_saws");
				_RegisterToolEx("27_rope");
				_RegisterToolEx("27_part_of_iron_fish");
				_RegisterToolEx("28_string_cello");
				_RegisterToolEx("28_clockwork_key");
				_RegisterToolEx("28_bamboo", 4);
				_RegisterToolEx("28_energy_crystal");
				_RegisterToolEx("28_metal_stingray");
				_RegisterToolEx("29_flat_spring");
				_RegisterToolEx("29_belt_transmission");
				_RegisterToolEx("29_puzzle", 5);
				_RegisterToolEx("29_bamboo_stalk");
				_RegisterToolEx("29_board");
				_RegisterToolEx("30_wrench");
				_RegisterToolEx("30_log");
				_RegisterToolEx("30_glowing_fish");
				_RegisterToolEx("30_shovel");
				_RegisterToolEx("30_disk_with_picks");
				_RegisterToolEx("31_aquarium");
				_RegisterToolEx("106_portrait_r");
				_RegisterToolEx("107_golden_sun");
				_RegisterToolEx("132_fish");
				_RegisterToolEx("132_part_of_lock", 2);
				_RegisterToolEx("132_cauldron_water");
				_RegisterToolEx("132_orange_fruit");
				_RegisterToolEx("133_key");
				_RegisterToolEx("133_fruit_picker");
				_RegisterToolEx("133_circle");
				_RegisterToolEx("133_nipple_for_bottle");
				_RegisterToolEx("133_bottle_compote");
				_RegisterToolEx("134_grapes");
				_RegisterToolEx("134_bamboo_stalk");
				_RegisterToolEx("134_kettlebell");
				_RegisterToolEx("134_ladle");
				_RegisterToolEx("134_secateurs");
				_RegisterToolEx("134_prickly_fruit");
				_RegisterToolEx("134_wooden_wheel");
				_RegisterToolEx("134_flammable_fruit");
				_RegisterToolEx("134_precious_figurine");
				_RegisterToolEx("134_scarlet_fruit");
				_RegisterToolEx("135_seine");
				_RegisterToolEx("135_handsaw");
				_RegisterToolEx("135_wood_disk");
				_RegisterToolEx("135_bottle");
				_RegisterToolEx("135_rope_loop");
				_RegisterToolEx("136_chameleon", 5);
				_RegisterToolEx("136_drops_key");
				_RegisterToolEx("136_basket");
				_RegisterToolEx("137_part_of_puzzle");
				_RegisterToolEx("137_metal_paw");
				_RegisterToolEx("138_snowflake_key");
				_RegisterToolEx("138_wooden_handle", 3);
				_RegisterToolEx("138_willow_twigs");
				_RegisterToolEx("138_vegetable_chip", 3);
				_RegisterToolEx("139_eggs");
				_RegisterToolEx("139_dolphin_statue");
				_RegisterToolEx("140_hairpin");
				_RegisterToolEx("140_clockwork_key");
				_RegisterToolEx("142_mop_stick");
				_RegisterToolEx("142_crank");
				_RegisterToolEx("142_sugar");
				_RegisterToolEx("142_scoops");
				_RegisterToolEx("142_flour");
				_RegisterToolEx("142_toy_kitchen_boy");
				_RegisterToolEx("142_shortcakes");
				_RegisterToolEx("142_tail");
				_RegisterToolEx("142_butter");
				_RegisterToolEx("142_milk");
				_RegisterToolEx("142_cake_with_frog");
		}

		private static void _RegisterToolsHelp() {
		}

		/// <summary>
		/// Builds paths from the part of the name before the first underscore: "08_arrow" with 4
		/// pieces gives icon "tools/08/08_arrow_icon" and texture "tools/08/08_arrow". A name
		/// without an underscore makes Substring throw. The localized name comes from the "tools"
		/// table.
		/// </summary>
		private static Tool _RegisterToolEx(string toolName, int pieces) {
				string path = "tools/" + toolName.Substring(0, toolName.IndexOf('_')) + "/" + toolName;
				Tool tool = new Tool(toolName, path + "_icon", path);
				tool.localizedName = Localization.GetString(toolName, "tools");
				tool.pieces = pieces;
				Tools.RegisterTool(tool);
				return tool;
		}

		/// <summary>
		/// Single-piece shorthand.
		/// </summary>
		private static Tool _RegisterToolEx(string toolName) {
				return _RegisterToolEx(toolName, 1);
		}

		private static void _RegisterToolHelp(string toolName, KeyValuePair<string, string> textureCondition) {
				m_toolsHelp.Add(toolName, new KeyValuePair<string, string>[] { textureCondition });
		}

		private static void _RegisterToolHelp(string toolName, params KeyValuePair<string, string>[] textureConditions) {
				m_toolsHelp.Add(toolName, textureConditions);
		}

		/// <summary>
		/// Pairs the texture with an empty condition, so all overloads store an array of
		/// texture/condition pairs.
		/// </summary>
		private static void _RegisterToolHelp(string toolName, string textureName) {
				_RegisterToolHelp(toolName, new KeyValuePair<string, string>(textureName, string.Empty));
		}

		/// <summary>
		/// Each handler gets the split command line, with the command word at index 0 and arguments
		/// from index 1, and returns the text to show. Several commands have aliases:
		/// load/loadlevel, reset/resetstates and get/gettools.
		/// </summary>
		private static void _RegisterConsoleCommands() {
				Console.RegisterCommand("load", new CommandHandler(LoadLevelCommand), null, false);
				Console.RegisterCommand("loadlevel", new CommandHandler(LoadLevelCommand), null, false);
				Console.RegisterCommand("addtool", new CommandHandler(AddToolCommand), null, false);
				Console.RegisterCommand("resetstates", new CommandHandler(ResetGameStatesCommand), null, false);
				Console.RegisterCommand("reset", new CommandHandler(ResetGameStatesCommand), null, false);
				Console.RegisterCommand("setstate", new CommandHandler(SetGameState), null, false);
				Console.RegisterCommand("loggamestates", new CommandHandler(LogGameStates), null, false);
				Console.RegisterCommand("win", new CommandHandler(WinLevelCommand), null, false);
				Console.RegisterCommand("openinventory", new CommandHandler(OpenInventoryCommand), null, false);
				Console.RegisterCommand("gettools", new CommandHandler(GetTools), null, false);
				Console.RegisterCommand("get", new CommandHandler(GetTools), null, false);
				Console.RegisterCommand("texturesmemoryusage", new CommandHandler(TexturesMemoryUsage), null, false);
				Console.RegisterCommand("memoryusage", new CommandHandler(MemoryUsage), null, false);
				Console.RegisterCommand("unloadunusedmemory", new CommandHandler(UnloadUnusedMemory), null, false);
				Console.RegisterCommand("dumprootobjects", new CommandHandler(DumpRootObjects), null, false);
				Console.RegisterCommand("resetsystemstates", new CommandHandler(ResetSystemStates), null, false);
				Console.RegisterCommand("enablediarypages", new CommandHandler(EnableDiaryPages), null, false);
				Console.RegisterCommand("setsystemstate", new CommandHandler(SetSystemState), null, false);
				Console.RegisterCommand("takeachievements", new CommandHandler(TakeAchievements), null, false);
				Console.RegisterCommand("sethdstate", new CommandHandler(SetHDState), null, false);
				Console.RegisterCommand("getalltools", new CommandHandler(GetAllTools), null, false);
				Console.RegisterCommand("topscreenname", new CommandHandler(TopScreenName), null, false);
				Console.RegisterCommand("reloadscene", new CommandHandler(ReloadScene), null, false);
		}

		/// <summary>
		/// Resets game state, then reloads the top screen's scene by name through LoadLevel, which
		/// also clears the stack.
		/// </summary>
		private static string ReloadScene(string[] commandInput) {
				Screen screen = screenStack.Top();
				if ( screen != null ) {
						GameState.Reset();
						LoadLevel(screen.name);
						return "reload scene " + screen.name;
				}
				return "empty screen stack";
		}

		private static string TopScreenName(string[] commandInput) {
				Screen screen = screenStack.Top();
				if ( screen != null ) return screen.name;
				return "empty screen stack";
		}

		/// <summary>
		/// Parses the first argument with bool.Parse, so only true or false in any letter case are
		/// accepted, and stores the value in AppState under HD_TEXTURE_STATE_IS_.
		/// </summary>
		private static string SetHDState(string[] commandInput) {
				if ( commandInput.Length < 2 ) return "not enough arguments";
				bool enabled = false;
				try {
						enabled = bool.Parse(commandInput[1]);
				} catch (Exception) {
						return "parse argument error";
				}
				AppState.Set("HD_TEXTURE_STATE_IS_", enabled);
				return "hd textures is " + (enabled ? "enabled" : "disabled");
		}

		private static string ResetSystemStates(string[] commandInput) {
				AppState.Reset();
				return "resetting system states";
		}

		/// <summary>
		/// Adds pages page_1 through page_24 to the current profile's journal.
		/// </summary>
		private static string EnableDiaryPages(string[] commandInput) {
				for ( int i = 1; i <= 24; i++ ) {
						Profiles.current.journal.AddPage("page_" + i);
				}
				return "all diary pages enabled";
		}

		/// <summary>
		/// Writes underscore-joined index lists under achievement_frog_0 to achievement_frog_3; key
		/// 2 gets three indices and the others get six.
		/// </summary>
		private static string TakeAchievements(string[] commandInput) {
				GameState.Set("achievement_frog_" + 0, "0_1_2_3_4_5");
				GameState.Set("achievement_frog_" + 1, "0_1_2_3_4_5");
				GameState.Set("achievement_frog_" + 2, "0_1_2");
				GameState.Set("achievement_frog_" + 3, "0_1_2_3_4_5");
				return "all achievements enabled";
		}

		/// <summary>
		/// Adds every registered tool and fills its pieces, skipping entries for which Tools.Add
		/// returns null. The inventory reloads once at the end.
		/// </summary>
		private static string GetAllTools(string[] commandInput) {
				foreach ( KeyValuePair<string, Tool> pair in Tools.Registered() ) {
						Tool tool = Tools.Add(pair.Key);
						if ( tool != null ) tool.piecesFound = tool.pieces;
				}
				InventoryPanel.Reload(true);
				return "all tools added";
		}

		/// <summary>
		/// Divides the diagnostic value by 1024 and labels the result mb.
		/// </summary>
		private static string MemoryUsage(string[] commandInput) {
				return MemoryDiagnostic.GetUsedMemory() / 1024d + " mb";
		}

		/// <summary>
		/// Lists the names of scene GameObjects that have no parent, one per line.
		/// </summary>
		private static string DumpRootObjects(string[] commandInput) {
				string result = string.Empty;
				UnityEngine.Object[] objects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
				for ( int i = 0; i < objects.Length; i++ ) {
						GameObject gameObject = objects[i] as GameObject;
						if ( gameObject.transform.parent == null ) result = result + gameObject.name + "\n";
				}
				return result;
		}

		private static string UnloadUnusedMemory(string[] commandInput) {
				Resources.UnloadUnusedAssets();
				return string.Empty;
		}

		private static string TexturesMemoryUsage(string[] commandInput) {
				return "textures usage: " + MemoryDiagnostic.GetTexturesMemoryUsage() + "??";
		}

		/// <summary>
		/// Builds an addtool command from the ApplyToolTask entries among the top scene's active
		/// tasks. A count above 1 means at least one tool name follows the command word; duplicates
		/// are passed on as they are.
		/// </summary>
		private static string GetTools(string[] commandInput) {
				List<string> command = new List<string>();
				Screen top = screenStack.Top();
				Scene scene = top != null ? top.GetComponent<Scene>() : null;
				if ( scene != null ) {
						command.Add("addtool ");
						foreach ( KeyValuePair<string, List<Task>> pair in scene.activeTasks ) {
								foreach ( Task task in pair.Value ) {
										ApplyToolTask applyTask = task as ApplyToolTask;
										if ( applyTask != null ) command.Add(applyTask.toolName);
								}
						}
						if ( command.Count > 1 ) return AddToolCommand(command.ToArray());
				}
				return "no active tools";
		}

		/// <summary>
		/// Reloads the inventory and revalidates the in-game panel after the reset, so both reflect
		/// the cleared state.
		/// </summary>
		private static string ResetGameStatesCommand(string[] commandInput) {
				GameState.Reset();
				InventoryPanel.Reload(true);
				if ( IngamePanel.instance != null ) IngamePanel.instance.ValidateStartState();
				return "resetting game states";
		}

		/// <summary>
		/// Tries bool, then float, then falls back to string: "setstate door true" stores a bool,
		/// "setstate speed 1.5" a float and "setstate name abc" a string. float.Parse follows the
		/// current culture's number format.
		/// </summary>
		private static string SetGameState(string[] commandInput) {
				if ( commandInput.Length < 3 ) return "not enough arguments";
				string stateName = commandInput[1];
				try {
						bool boolValue = bool.Parse(commandInput[2]);
						GameState.Set(stateName, boolValue);
						return "setting state " + stateName + " to " + boolValue + " as bool";
				} catch (Exception) {
				}
				try {
						float floatValue = float.Parse(commandInput[2]);
						GameState.Set(stateName, floatValue);
						return "setting state " + stateName + " to " + floatValue + " as float";
				} catch (Exception) {
				}
				GameState.Set(stateName, commandInput[2]);
				return "setting state " + stateName + " to " + commandInput[2] + " as string";
		}

		/// <summary>
		/// Same bool, float, string fallback as SetGameState, but writes to AppState.
		/// </summary>
		private static string SetSystemState(string[] commandInput) {
				if ( commandInput.Length < 3 ) return "not enough arguments";
				string stateName = commandInput[1];
				try {
						bool boolValue = bool.Parse(commandInput[2]);
						AppState.Set(stateName, boolValue);
						return "setting system state " + stateName + " to " + boolValue + " as bool";
				} catch (Exception) {
				}
				try {
						float floatValue = float.Parse(commandInput[2]);
						AppState.Set(stateName, floatValue);
						return "setting system state " + stateName + " to " + floatValue + " as float";
				} catch (Exception) {
				}
				AppState.Set(stateName, commandInput[2]);
				return "setting system state " + stateName + " to " + commandInput[2] + " as string";
		}

		/// <summary>
		/// Writes each state to the console itself and returns an empty result.
		/// </summary>
		private static string LogGameStates(string[] commandInput) {
				foreach ( KeyValuePair<string, object> state in GameState.GetAll() ) {
						Console.LOG(state.Key + " is " + state.Value);
				}
				return string.Empty;
		}

		/// <summary>
		/// Handles each argument in turn. A tool already in the inventory is marked complete, a
		/// registered one is added and completed, and any other name is reported as unknown. The
		/// inventory reloads after each change.
		/// </summary>
		private static string AddToolCommand(string[] commandInput) {
				if ( commandInput.Length < 2 ) return "not enough arguments";
				for ( int i = 1; i < commandInput.Length; i++ ) {
						string toolName = commandInput[i];
						Tool tool = Tools.Get(toolName);
						if ( tool != null ) {
								tool.piecesFound = tool.pieces;
								Console.LOG("tool " + toolName + " already found");
								InventoryPanel.Reload(true);
						} else if ( Tools.Registered().ContainsKey(toolName) ) {
								tool = Tools.Add(toolName);
								tool.piecesFound = tool.pieces;
								InventoryPanel.Reload(true);
								Console.LOG("adding " + toolName + " to inventory");
						} else {
								Console.LOG("tool " + toolName + " does not exist");
						}
				}
				return string.Empty;
		}

		/// <summary>
		/// Usage is load &lt;num&gt; [kind] [index]. Scans Levels.List() in its own order and
		/// parses each key's number before the first underscore, which must be an int. With a kind,
		/// only names containing "_" + kind qualify; for zoom the optional index picks the Nth
		/// matching zoom name counted from 1. For example, "load 8 zoom 2" loads the second level
		/// numbered 8 that contains "_zoom".
		/// </summary>
		private static string LoadLevelCommand(string[] commandInput) {
				if ( commandInput.Length < 2 ) return "not enough arguments";
				int levelNum = 1;
				try {
						levelNum = int.Parse(commandInput[1]);
				} catch (FormatException) {
						return "first argument should be integer";
				}
				if ( levelNum < 0 ) return "level num should be positive.";

				int subLevelIndex = 0;
				int zoomCounter = 0;
				foreach ( string levelName in Levels.List().Keys ) {
						int num = int.Parse(levelName.Substring(0, levelName.IndexOf('_')));
						if ( num != levelNum ) continue;

						if ( commandInput.Length > 2 ) {
								string kind = commandInput[2].ToLower();
								if ( !levelName.Contains("_" + kind) ) continue;

								if ( kind == "zoom" ) {
										zoomCounter++;
										if ( commandInput.Length > 3 ) {
												try {
														subLevelIndex = int.Parse(commandInput[3]);
												} catch (FormatException) {
														return "sub level index should be integer";
												}
												if ( zoomCounter != subLevelIndex ) continue;
										}
								}

								// LastIndexOf equals Length - 3 only when "_ho" ends the name, so
								// "08_ho" passes and "08_house" does not.
								if ( kind == "ho" && levelName.LastIndexOf("_ho") != levelName.Length - 3 ) continue;

								LoadLevel(levelName);
								return "loading level " + levelName;
						} else {
								LoadLevel(levelName);
								return "loading level " + levelName;
						}
				}
				return "level not found";
		}

		/// <summary>
		/// Completes the top screen if it is a minigame, otherwise if it is a hidden object scene;
		/// any other screen gets an error message.
		/// </summary>
		private static string WinLevelCommand(string[] commandInput) {
				Screen screen = screenStack.Top();
				if ( screen != null ) {
						MinigameScene minigame = screen as MinigameScene;
						if ( minigame != null ) {
								minigame.OnComplete();
								return "trying to win mg " + minigame.name;
						}
						HiddenObjectScene hiddenObject = screen as HiddenObjectScene;
						if ( hiddenObject != null ) {
								hiddenObject.OnComplete();
								return "trying to win ho " + hiddenObject.name;
						}
						return "Win command error: screen is neither minigame or hidden object scene";
				}
				return "Win command error: no screen in screen stack";
		}

		private static string OpenInventoryCommand(string[] commandInput) {
				InventoryPanel.DoOpen();
				return "opening inventory manually";
		}

		/// <summary>
		/// Runs after every Awake. Starts music, keeps the screen awake, initializes the
		/// Chartboost, Google Play Games and Flurry SDKs, and sets the camera aspect to the device
		/// ratio, which DoUpdate replaces each frame with UI.viewSizeAspect.
		/// </summary>
		void Start() {
				OnStart();
				UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
				
				Debug.Log("Chartboost_GOOGLE ");

				ChartboostSDK.Chartboost.CreateWithAppId("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");

				instance.camera.aspect = GetScreenAspectRatio();
				
				
				// Default client configuration; the platform instance is initialized with it
				// before Activate.
				GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
						.Build();

				PlayGamesPlatform.InitializeInstance(config);

				PlayGamesPlatform.DebugLogEnabled = true;		

				PlayGamesPlatform.Activate();
				
				
				FlurryAndroid.SetLogEnabled(true);
				MonoSingleton<Flurry>.Instance.StartSession ("here must be ios_api_key ", "YOUR_FLURRY_API_KEY");

				
				// The first-splash event is logged only when AppState.SetIfNot returns true for
				// its key.
				if ( AppState.SetIfNot( "0010_1st_splash_1", true ) ) 
				{
					
						Debug.LogWarning( "flurry event: 0010_1st_splash_1" );
						MonoSingleton<Flurry>.Instance.LogEvent("0010_1st_splash_1");
				}
				

		}

		void OnDestroy() {
				
		}

		/// <summary>
		/// Per-frame work in order: adds the delta to play time, keeps the camera aspect on the
		/// view size, and forces a GC every 30th frame outside the editor. Then it runs the cheat
		/// keys and the mouse and keyboard dispatch.
		/// </summary>
		public override void DoUpdate(float timeDelta) {
				
				
				
				m_totalGameTime += timeDelta;
				
				// Saves whenever more than 10 seconds have passed since the last save. With the
				// last save at 100 s, a total of 110.02 s stores "110" and moves the mark to
				// 110.02.
				if ((m_totalGameTime - m_prevSavedTotalGameTime) > 10.0f)
				{
						m_prevSavedTotalGameTime = m_totalGameTime;
						AppState.Set("TotalGameTime", ((long)m_totalGameTime).ToString());
				}
				
				
				s_instance.camera.aspect = UI.viewSizeAspect;
				
				if ( !Application.isEditor && Time.frameCount % 30 == 0 ) System.GC.Collect();
				
				DoUpdateEx( timeDelta );
				
				StaticUpdate();
		}
		
		void OnRenderObject() {
				Render();
		}

		/// <summary>
		/// Ratio of the current screen resolution's width to its height; a 2400x1080 resolution
		/// gives about 2.22.
		/// </summary>
		private static float GetScreenAspectRatio() {
				return (float)UnityEngine.Screen.currentResolution.width / (float)UnityEngine.Screen.currentResolution.height;
		}

		/// <summary>
		/// Maps device pixels into design space: a design of 1920x1080 on a 1280x720 device gives a
		/// scale of 1.5 on both axes. Widescreen means an aspect above 1.5, and App keeps the value
		/// AppState returns after storing it. The view keeps the design height and widens to the
		/// device aspect, so a 1280x800 device (1.6) gives a 1728 x 1080 view. Profiles are applied
		/// only when Profiles.Load succeeds.
		/// </summary>
		public static void Init() {
				
				s_mouseScale = new Vector3(
						1f * ScreenWidth / UnityEngine.Screen.currentResolution.width,
						1f * ScreenHeight / UnityEngine.Screen.currentResolution.height,
						1f
				);
				
				AppState.Load();

				float screenAspectRatio = GetScreenAspectRatio();
				widescreen = screenAspectRatio > 1.5f;
				AppState.widescreen = widescreen;
				widescreen = AppState.widescreen;

				UI.viewSize = new Point(s_screenSize.y * screenAspectRatio, s_screenSize.y);
				UI.wide = widescreen;
				
				if ( Profiles.Load() ) {
						Profiles.ApplyCurrent();
				}

				RegisterLogCallback();
		}

		/// <summary>
		/// Each plane is a full design screen in size, offset by one ScreenWidth on x at z 1. Both
		/// are set to ignore the mouse, so hitRemove drops them and they never become the object
		/// under the pointer.
		/// </summary>
		private void CreateBorders() {
				// Create 2 planes to cover borders on widescreen monitors
				SpriteBase leftMargin = null;
				SpriteBase rightMargin = null;
				if (leftMargin == null || rightMargin == null) {
						leftMargin = ColorPlane.Create("leftMargin", new Vector2(ScreenWidth, ScreenHeight));
						leftMargin.color = Color.black;
						leftMargin.transform.parent = transform;
						leftMargin.transform.localPosition = new Vector3(-ScreenWidth, 0f, 1f);
						leftMargin.ignoreMouse = true;

						rightMargin = ColorPlane.Create("rightMargin", new Vector2(ScreenWidth, ScreenHeight));
						rightMargin.color = Color.black;
						rightMargin.transform.parent = transform;
						rightMargin.transform.localPosition = new Vector3(ScreenWidth, 0f, 1f);
						rightMargin.ignoreMouse = true;
				}
		}

		public static void RegisterTools() {
				_RegisterTools();
		}

		/// <summary>
		/// Saves profiles; called on pause and on quit.
		/// </summary>
		public static void Close() {
				Profiles.Save();
		}

		/// <summary>
		/// Mouse dispatch runs before keyboard handling each frame.
		/// </summary>
		static void StaticUpdate() {
				_UpdateMouse();
				_UpdateKeyboard();
		}

		private static void IsHD(ref bool result)
		{
				result = true;
		}
		
		/// <summary>
		/// Ukrainian maps to English and Belarusian to Russian; any language not listed falls back
		/// to English.
		/// </summary>
		public static Localization.Language GetPreferredLanguage()
		{
				SystemLanguage deviceLanguage = Application.systemLanguage;
				switch (deviceLanguage)
				{
						case SystemLanguage.English:
						case SystemLanguage.Ukrainian:
						return Localization.Language.en;
						
						case SystemLanguage.Russian:
						case SystemLanguage.Belarusian:
						return Localization.Language.ru;
						
						case SystemLanguage.French:
						return Localization.Language.fr;

						case SystemLanguage.German:
						return Localization.Language.de;
						
						case SystemLanguage.Italian:
						return Localization.Language.it;
						
						case SystemLanguage.Dutch:
						return Localization.Language.nl;

						case SystemLanguage.Spanish:
						return Localization.Language.es;
						
						case SystemLanguage.Portuguese:
						return Localization.Language.pt;
						
						default: 
						return Localization.Language.en;
				}
		}
		
		/// <summary>
		/// Forces a managed collection, then asks Unity to unload assets no longer referenced.
		/// </summary>
		void GCCollect() {
				Debug.Log("Collect call");
				System.GC.Collect(); 
				Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Shifts the ray origin by InventoryPanel.iconSeek when a tool is being dragged rather
		/// than taken by click, so hit testing follows the tool's hot spot. It leaves the position
		/// alone when there is no inventory or no active tool, or when the first hit is the hint
		/// button. corrected is set only when the position moved.
		/// </summary>
		private static void CorrectMousePosition(MouseResponder activeCandidate, ref Vector3 mousePosition, ref bool corrected) {
				if ( InventoryPanel.instance == null || InventoryPanel.instance.activeTool == null || InventoryPanel.instance.toolTakedByClick ) return;
				if ( activeCandidate != null && activeCandidate.name == "button_hint" ) return;

				mousePosition = mousePosition + new Vector3(InventoryPanel.iconSeek.x, InventoryPanel.iconSeek.y, 0f);
				corrected = true;
		}

		/// <summary>
		/// Raw input is scaled into design space. When the view size differs, x is squeezed into
		/// the centered view: with ScreenWidth 1920 and view width 1728, raw 0 maps to 96 and 1920
		/// maps to 1824. y is only scaled.
		/// </summary>
		public static Vector3 mousePosition {
				get {
						Vector3 mousePosition = Input.mousePosition;
						
						mousePosition.Scale(s_mouseScale);
						if ( screenSize != UI.viewSize ) {
							mousePosition.x = mousePosition.x * UI.viewSize.x / ScreenWidth + (ScreenWidth - UI.viewSize.x) / 2.0f;
						}

						return mousePosition;
				}
		}
		
		public static Vector2 mousePosition2D
		{
				get {
						return (Vector2)mousePosition;
				}
		}

		/// <summary>
		/// Half the difference between design size and view size on each axis. It is computed on
		/// first read and cached, so later changes to UI.viewSize do not update it.
		/// </summary>
		public static Vector2 ScreenOffset {
				get {
						if ( !m_screenOffset.HasValue ) 
								m_screenOffset = new Vector2((ScreenWidth - UI.viewSize.x) / 2, (ScreenHeight - UI.viewSize.y) / 2);
						return m_screenOffset.Value;
				}
		}

		/// <summary>
		/// Both rule helpers set true, so this overload loads asynchronously with the loading
		/// animation.
		/// </summary>
		public static void LoadLevel( string levelID ){

				bool showAnimation = false;
				ShowLoadingAnimationRules(ref showAnimation);
			

				bool loadAsync = false;
				ShowLoadLevelAsync(ref loadAsync);
			
				LoadLevel( levelID, loadAsync, showAnimation);
		}
		
		/// <summary>
		/// Replaces the whole scene set. Shows the loading animation, clears the screen and zoom
		/// stacks, destroys any tagged android movie player and unloads unused audio and assets. It
		/// then clears target responders so every responder gets input again, and loads the mapped
		/// scene additively.
		/// </summary>
		public static void LoadLevel( string levelID, bool async,  bool showAnimation) {
				
			
				
				
				LoadingAnimation.ShowLoadingAnim(true, showAnimation);

				screenStack.Clear();
				s_zoomsStack.Clear();

				GameObject moviePlayerObject = GameObject.FindWithTag("android_movie");
				if (moviePlayerObject != null) 
				{
						AndroidMoviePlayer moviePlayer = moviePlayerObject.GetComponent<AndroidMoviePlayer>();
						if (moviePlayer != null)
						{
								moviePlayer.Destroy();
						}
				}
				
				AudioSystem.UnloadUnusedData();
				
				Resources.UnloadUnusedAssets();

				SetTargetResponder(null);
				if (async) {
						Application.LoadLevelAdditiveAsync(GetLevelName(levelID));	
				} else {
						Application.LoadLevelAdditive(GetLevelName(levelID));
				}
		}

		/// <summary>
		/// Synchronous load with no animation.
		/// </summary>
		public static void LoadLevelWithoutAnim( string levelID ) {
				LoadLevel (levelID,false,false);
		
		}

		/// <summary>
		/// Defers LoadLevel by delay seconds through a timer on the App instance.
		/// </summary>
		public static void LoadLevel( string levelID, float delay ) {
				s_instance.AddTimer(delay, delegate(Timer timer) {
						LoadLevel(levelID);
				});
		}

		/// <summary>
		/// Forces async loading; the animation flag still comes from ShowLoadingAnimationRules.
		/// </summary>
		public static void LoadLevelAsync( string levelID ) {
				bool showAnim = false;
				ShowLoadingAnimationRules(ref showAnim);
				LoadingAnimation.ShowLoadingAnim(true, showAnim);
				LoadLevel( levelID, true, showAnim );
		}

		/// <summary>
		/// Lighter variant of LoadLevel: clears only the screen stack, leaves the zoom stack and
		/// any movie player in place, and loads asynchronously exactly when the animation is shown.
		/// </summary>
		public static void MobileLoadLevel( string levelID )
		{
				

				bool showAnim = false;
				ShowLoadingAnimationRules(ref showAnim);
				LoadingAnimation.ShowLoadingAnim(true, showAnim);
			
				screenStack.Clear();
				Resources.UnloadUnusedAssets();
				
				SetTargetResponder( null );

				if ( showAnim ) {
						Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
				} else {
						Application.LoadLevelAdditive(GetLevelName(levelID));
				}
		}

		/// <summary>
		/// Pushes a screen over the current one instead of replacing the level.
		/// </summary>
		public static void LoadScreen( string levelID ) {
				LoadScreenAsync(levelID);
		}
		
		/// <summary>
		/// Freezes the current top screen and loads the new scene synchronously on top of it,
		/// without the loading animation.
		/// </summary>
		static void LoadScreenStandalone(string levelID)
		{
				

				Screen screen = screenStack.Top();
				if ( screen != null ) screen.Freeze();
				Application.LoadLevelAdditive(GetLevelName(levelID));
		}


		public static void LoadScreen( string levelID, float delay ) {
				s_instance.AddTimer(delay, delegate(Timer timer) {
						LoadScreen(levelID);
				});
		}

		public static void LoadScreenAsync( string levelID ) {
				bool showAnim = false;
				ShowLoadingAnimationRules(ref showAnim);
				LoadScreen( levelID, true, showAnim );
		}

		/// <summary>
		/// Unlike LoadLevel, nothing is cleared: the current top screen is frozen and the new scene
		/// loads additively on top. The animation call passes false where LoadLevel passes true.
		/// </summary>
		public static void LoadScreen( string levelID, bool async, bool showAnimation) {
				LoadingAnimation.ShowLoadingAnim(false, showAnimation);
			
				Screen screen = screenStack.Top();
				if ( screen != null ) screen.Freeze();
				if ( async ) {
						Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
				} else {
						Application.LoadLevelAdditive(GetLevelName(levelID));
				}
		}

		/// <summary>
		/// Comparer for List.Sort that orders hits by their transform's z, ascending. The first
		/// entry is then the one a ray from z = -10000 toward +z meets first; it compares object
		/// positions, not hit points.
		/// </summary>
		public static int HitCloser(RaycastHit r1, RaycastHit r2) {
				if ( r1.transform.position.z == r2.transform.position.z ) return 0;
				if ( r1.transform.position.z > r2.transform.position.z ) return 1;
				return -1;
		}

		/// <summary>
		/// Tests one collider with a ray from the pointer plus seek, starting at z = -10000 and
		/// running 10000 units toward +z, so colliders beyond z = 0 are not reached. A null
		/// collider gives false.
		/// </summary>
		public static bool HitTestItemWithSeek(Collider collider, Vector2 seek) {
				if (collider == null) return false;
				Vector3 bgMousePosition = mousePosition;
				bgMousePosition.z = -10000f;

				RaycastHit _hit;
				return collider.Raycast(new Ray(bgMousePosition + new Vector3(seek.x, seek.y, 0), new Vector3(0, 0, 1)), out _hit, 10000f);
		}

		/// <summary>
		/// The default seek follows the dragged tool's hot spot.
		/// </summary>
		public static bool HitTestItemWithSeek(Collider collider) {
				return HitTestItemWithSeek(collider, InventoryPanel.iconSeek);
		}

		public static bool HitTestItem(Collider collider) {
				return HitTestItemWithSeek(collider, Vector2.zero);
		}

		/// <summary>
		/// Per-frame pointer dispatch. Recomputes the scale, then returns early during TrackMouse
		/// or DragItem, and off-screen positions end the hover and drop the tool when no finger is
		/// down. Otherwise the responder under the pointer, or the top screen, gets enter, leave,
		/// move and button calls unless a pinch is under way, and only if target responders are
		/// unset or include it.
		/// </summary>
		private static void _UpdateMouse() {
				
				
				
				// just in case.
				s_mouseScale = new Vector3(
						1f * ScreenWidth / UnityEngine.Screen.currentResolution.width,
						1f * ScreenHeight / UnityEngine.Screen.currentResolution.height,
						1f
				);
				
				Vector3 mousePosition = App.mousePosition;
				
				if (s_trackingMouse) return;

				// A zoom target lives only while exactly two fingers are down.
				if ( UnityEngine.Input.touchCount != 2 ) s_zoomedObj = null;

				Vector2 v2MousePosition = new Vector2(mousePosition.x, mousePosition.y);
				mousePosition.z = -10000.0f;

				// Bounds are checked in design space, 0..ScreenWidth by 0..ScreenHeight.
				if ( mousePosition.x < 0 || mousePosition.x > ScreenWidth || mousePosition.y < 0 || mousePosition.y > ScreenHeight ) {
						if ( s_objUnderMouse ) {
								s_objUnderMouse.MouseLeft( v2MousePosition );
								s_objUnderMouse = null;
						}

						if ( UnityEngine.Input.touchCount == 0 ) {
								if ( InventoryPanel.instance != null ) InventoryPanel.instance.DropActiveTool( true, true );
						}
						return;
				}
				
				MouseResponder objUnderMouse = _GetObjUnderMouse();
				if (objUnderMouse == null)
                {
                        // With nothing hit, the top screen itself becomes the responder, so
                        // background clicks still reach it.
                        objUnderMouse = screenStack.Top();
                }
				if ( !s_pinchedNow ) {
						if ( s_objUnderMouse != objUnderMouse ) {

								if ( s_objUnderMouse ) {
										s_objUnderMouse.MouseLeft( v2MousePosition );
								}
								if ( objUnderMouse ) {
										// A responder outside the target list gets no
										// MouseEntered, and the cursor is pushed back to Default.
										if ( s_targetResponders == null || s_targetResponders.Contains( objUnderMouse ) ) {
												objUnderMouse.MouseEntered( v2MousePosition );
										} else {
												if ( currentCursor != Cursor.Type.Default ) PushCursor(Cursor.Type.Default);
										}
								}
										// Recorded even when the responder was filtered, so
										// MouseLeft still reaches it later.
										s_objUnderMouse = objUnderMouse;

						} else if ( s_objUnderMouse && s_mousePosition != v2MousePosition ) {
								if ( s_targetResponders == null || s_targetResponders.Contains( s_objUnderMouse ) ) s_objUnderMouse.MouseMoved( v2MousePosition );
						}
						
						
				}

				s_mousePosition = v2MousePosition;

				if ( s_objUnderMouse && ( s_targetResponders == null || s_targetResponders.Contains( s_objUnderMouse ) ) ) {
						if ( !s_pinchedNow ) {
								if ( Input.GetMouseButtonDown(0) ) {
										s_objUnderMouse.LeftMouseDown( s_mousePosition );
								}

								if ( Input.GetMouseButtonUp(0) ) {
										// Cleared before LeftMouseUp so the responder can set it
										// to keep the tool. If it stays false the tool is dropped,
										// unless the tool was taken by click and
										// wrongToolApplyingByClick returns false.
										Scene.m_dontDropTool = false;
										s_objUnderMouse.LeftMouseUp( s_mousePosition );
										if ( !Scene.m_dontDropTool && InventoryPanel.instance != null )
                                        {
                                                bool apply = true;
                                                bool clicked = InventoryPanel.instance.toolTakedByClick;
                                                
                                                if (clicked && wrongToolApplyingByClick != null)
                                                {
                                                        apply = wrongToolApplyingByClick(s_objUnderMouse);
                                                }
                                                if (apply)
                                                {
                                                        if (wrongToolApplying != null) wrongToolApplying(s_objUnderMouse);
                                                        InventoryPanel.instance.DropActiveTool(true, true);
                                                }
                                        }
								}
								
								if ( Input.GetMouseButtonDown(1) ) {
										s_objUnderMouse.RightMouseDown( s_mousePosition );
								}

								if ( Input.GetMouseButtonUp(1) ) {
										s_objUnderMouse.RightMouseUp( s_mousePosition );
								}
						}
						
						bool isToolSelected = InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null;
						// Zoom starts only when one of exactly two touches has just begun and no
						// tool is held.
						if ( UnityEngine.Input.touchCount == 2 ) {
								if ( UnityEngine.Input.touches[0].phase == TouchPhase.Began || UnityEngine.Input.touches[1].phase == TouchPhase.Began ) {			
										if ( !isToolSelected ) {
												s_objUnderMouse.BegamZoom();
												s_zoomedObj = s_objUnderMouse;
										}
								}
						}

						// Only the responder that began the zoom receives Zoom factors.
						if ( !isToolSelected && s_zoomedObj == s_objUnderMouse ) {
								float factor;
								if ( Input.ZoomGestur( out factor ) ) s_objUnderMouse.Zoom( factor );
						}
				}

				// When all fingers lift, the pinch ends and a tool held by drag is dropped; a tool
				// taken by click stays.
				if ( UnityEngine.Input.touchCount == 0 ) {
						s_pinchedNow = false;
						if ( InventoryPanel.instance != null && !InventoryPanel.instance.toolTakedByClick ) InventoryPanel.instance.DropActiveTool( true, true );
				}
		}

		/// <summary>
		/// Wrapper for callers that handle the pinch themselves. A detected gesture sets
		/// s_pinchedNow, which mutes hover and button dispatch until all touches lift.
		/// </summary>
		public static bool ZoomGestur( out float factor, out float delta ) {
				bool result = Input.ZoomGestur( out factor, out delta );
				if ( result ) s_pinchedNow = true;
				return result;
		}

		/// <summary>
		/// RemoveAll predicate that drops hits with no MouseResponder, with ignoreMouse set, or
		/// whose responder rejects the hit.
		/// </summary>
		private static bool hitRemove(RaycastHit hit) {
				MouseResponder mouseResponder = hit.collider.GetComponent<MouseResponder>();
				return mouseResponder == null || mouseResponder.ignoreMouse || !mouseResponder.HitTest(hit);
		}

		/// <summary>
		/// Raycasts from z = -10000 toward +z under a fixed layer mask, filters and sorts the hits,
		/// and takes the nearest responder, possibly repeating the cast from the tool hot spot. If
		/// the winner carries a RayCaster, the hit's texture coordinate becomes a ray from that
		/// RayCaster's camera. The nearest responder in that second cast, under another fixed mask,
		/// replaces the first, and finding none there gives null.
		/// </summary>
		private static MouseResponder _GetObjUnderMouse() {
				Vector3 bgMousePosition = mousePosition;
				bgMousePosition.z = -10000f;

				List<RaycastHit> hits = new List<RaycastHit>(Physics.RaycastAll(bgMousePosition, new Vector3(0.0f, 0.0f, 1.0f), float.PositiveInfinity, 268402687));
				hits.RemoveAll(hitRemove);
				hits.Sort(HitCloser);
				MouseResponder responder = hits.Count > 0 ? hits[0].collider.GetComponent<MouseResponder>() : null;

				// trying to correct mouse position according to the active tool hotspot
				bool corrected = false;
				CorrectMousePosition(responder, ref bgMousePosition, ref corrected);
				
				
				// try to hit one more time ( if mouse x y was corrected.
				if (corrected == true) 
				{
						hits = new List<RaycastHit>(UnityEngine.Physics.RaycastAll(bgMousePosition, new Vector3(0.0f, 0.0f, 1.0f), float.PositiveInfinity, 268402687));
						hits.RemoveAll(hitRemove);
						hits.Sort(HitCloser);
						
					
						responder = hits.Count > 0 ? hits[0].collider.GetComponent<MouseResponder>() : null;
				
				}

				if ( responder != null ) {
						RayCaster rayCaster = responder.gameObject.GetComponent<RayCaster>();
						if ( rayCaster != null ) {
								// hits[0] belongs to the same list that produced responder,
								// whether the position was corrected or not.
								RaycastHit parentHit = hits[0];
								Ray ray = rayCaster.camera.ViewportPointToRay(parentHit.textureCoord);
								hits = new List<RaycastHit>(UnityEngine.Physics.RaycastAll(ray, float.PositiveInfinity, 32768));
								
								hits.RemoveAll(hitRemove);
								hits.Sort(HitCloser);
								responder = hits.Count > 0 ? hits[0].collider.GetComponent<MouseResponder>() : null;
						}
				}
				return responder;
		}

		private static void _ShowCurrentCursor() {
				return;
		}

		/// <summary>
		/// Ignored when a track or drag already runs. The callbacks get the pointer position every
		/// frame and once more at release.
		/// </summary>
		public static void TrackMouse(Action<Vector2> onTrackUpdate, Action<Vector2> onTrackFinish = null) {
				if (s_trackingMouse) return;
				s_trackingMouse = true;
				s_onMouseTrackUpdate = onTrackUpdate;
				s_onMouseTrackFinalize = onTrackFinish;
				s_instance.StartCoroutine(s_instance.DoTrackMouse());
		}

		/// <summary>
		/// Checks for release at the top of each frame, so the update callback runs every frame
		/// until the left button goes up; then the finish callback runs and tracking ends.
		/// </summary>
		private IEnumerator DoTrackMouse() {
				while (!Input.GetMouseButtonUp(0)) {
						_ShowCurrentCursor();
						ContinueMouseTracking();
						yield return null;
				}
				_ShowCurrentCursor();
				FinishMouseTracking();
				yield return null;
		}

		public static System.Func<Vector2, Vector2 > correctDragPos
		{
				get 
				{
						return s_correctDragPos;
				}
				set
				{
						s_correctDragPos = value;
				}
		}
		
		/// <summary>
		/// Returns the position unchanged when no correction is set.
		/// </summary>
		static Vector2 CorrectDragPos (Vector2 v) 
		{
				if ( correctDragPos != null ) v = correctDragPos(v);
				return v;
		}
		
		/// <summary>
		/// Ignored when a track or drag already runs. Otherwise it stores the item and callbacks,
		/// then runs DoDragItem as a coroutine on the App instance.
		/// </summary>
		public static void DragItem (GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort, Transform sceneTransform, bool ignorePointAndTap = false) 
		{
				if (s_trackingMouse) return;
				s_trackingMouse = true;
				s_onDragFinish = onDragFinish;
				s_onDragAbort = onDragAbort;
				s_draggedItem = item;
				s_instance.StartCoroutine(s_instance.DoDragItem(sceneTransform, ignorePointAndTap));
		}

		public static void DragItem (GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort, bool ignorePointAndTap = false) 
		{
				DragItem(item, onDragFinish, onDragAbort, null, ignorePointAndTap);
		}

		/// <summary>
		/// While the left button is held, lifts the item to z = -450 and moves it with the pointer
		/// plus the tool hot spot; the right button aborts. A release within 20 units of the press
		/// switches to point-and-tap, where the item follows the bare pointer until the next left
		/// press: a press at (500,300) and release at (510,305) are about 11.2 apart and qualify.
		/// Abort restores the position and calls onDragAbort, and onDragFinish returning false also
		/// restores it.
		/// </summary>
		private IEnumerator DoDragItem (Transform sceneTransform, bool ignorePointAndTap = false) { 
				bool waitingForNextClick = false;
				Vector2 initialMousePos = (Vector2)mousePosition;
				Vector2	initialItemPos = s_draggedItem.pos;
				float	originalZ = s_draggedItem.z;

				OverrideCursor(Cursor.Type.Hand);
				bool aborted = false;
				while (!Input.GetMouseButtonUp(0)) {
						_ShowCurrentCursor();
						s_draggedItem.globalPos = CorrectDragPos((Vector2)(mousePosition + new Vector3(InventoryPanel.iconSeek.x, InventoryPanel.iconSeek.y, 0)));
					 	s_draggedItem.z = -450f;
						if (Input.GetMouseButtonDown(1)) {
								aborted = true;
								break;
						}
						yield return null;
				}

				if (!ignorePointAndTap && !waitingForNextClick && !aborted) {
						Vector2 currentMousePos = (Vector2)mousePosition;
						if (Vector2.Distance(initialMousePos, currentMousePos) < 20) {
								waitingForNextClick = true;
								while (!Input.GetMouseButtonDown(0)) {
										_ShowCurrentCursor();
										s_draggedItem.globalPos = CorrectDragPos((Vector2)mousePosition);
										if (Input.GetMouseButtonDown(1)) {
												aborted = true;
												break;
										}
										yield return null;
								}
								if (!aborted) s_draggedItem.globalPos = CorrectDragPos((Vector2)mousePosition);
						}
				}

				if (aborted) {
						s_draggedItem.pos = initialItemPos;
						if (s_onDragAbort != null) s_onDragAbort((Vector2)mousePosition);
				}
				else
				if (s_onDragFinish != null &&
					!s_onDragFinish((Vector2)mousePosition)) s_draggedItem.pos = initialItemPos;

				s_draggedItem.z = originalZ;
				s_draggedItem = null;
				s_onDragFinish = null;
				s_correctDragPos = null;
				s_trackingMouse = false;
				
				OverrideCursor(null);

				yield return null;
		}

		private static void ContinueMouseTracking() { 
				if (s_onMouseTrackUpdate != null) s_onMouseTrackUpdate((Vector2)mousePosition);
		}

		/// <summary>
		/// Clearing the flag lets _UpdateMouse resume dispatch on the next frame.
		/// </summary>
		private static void FinishMouseTracking() {
				if (s_onMouseTrackFinalize != null) s_onMouseTrackFinalize((Vector2)mousePosition);
				s_trackingMouse = false;
		}

		/// <summary>
		/// While tracking, s_objUnderMouse is not refreshed, so a fresh raycast is returned
		/// instead.
		/// </summary>
		public static MouseResponder objectUnderMouse {
				get {
						return s_trackingMouse ? _GetObjUnderMouse() : s_objUnderMouse;
				}
		}

		public static bool trackingMouse {
				get {
						return s_trackingMouse;
				}
		}

		public static bool CHEATS_ENABLED {
				get { 
						return false;
				}
		}

		/// <summary>
		/// F11 saves a screenshot to the user's Pictures folder, numbered one past the highest
		/// existing number. With codename_screenshot3.png and codename_screenshot12.png present,
		/// the new file is codename_screenshot13.png. A matching file whose text between
		/// "_screenshot" and ".png" is not an integer makes Int32.Parse throw.
		/// </summary>
		private static void _UpdateKeyboard() {
				if ( Input.GetKeyDown( KeyCode.F11 ) ) {
						string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
						DirectoryInfo di = new DirectoryInfo(path);
						FileInfo[] screenshots = di.GetFiles( PRODUCT_CODENAME + "_screenshot*.png" );
						int maxNum = 0;
						int num = 0;
						int startNum;
						foreach ( FileInfo info in screenshots ) { 
								startNum = info.Name.IndexOf("_screenshot") + "_screenshot".Length;
								num = Int32.Parse( info.Name.Substring(startNum, info.Name.IndexOf(".png") - startNum) );
								if ( num > maxNum ) maxNum = num;
						}
						Application.CaptureScreenshot( path + "/" + PRODUCT_CODENAME + "_screenshot" + (maxNum + 1) + ".png" );
				}
				
		}

		/// <summary>
		/// Null means every responder gets mouse events; otherwise _UpdateMouse dispatches only to
		/// the listed ones.
		/// </summary>
		private static List<MouseResponder> s_targetResponders = null;

		public static void Render() {
		}

		private static void _InitCursors() {
		}

		public static void PushCursor(Cursor.Type cursor) {
				return;
		}

		public static void PopCursor() {
				return;
		}

		private static Cursor s_currentCursor = null;
		static bool s_useSystemCursor = false;

		public static bool widescreen {
				get {
						return s_wideScreen;
				}
				set {
						s_wideScreen = value;
				}
		}

		private static void _SetCursor(Cursor.Type cursor) {
				return;
		}

		public static bool useSystemCursor {
				get {
						return s_useSystemCursor;
				}
				set {
						s_useSystemCursor = value;
				}
		}
		
		private static Cursor.Type? s_currentCursorType = null;

		public static Cursor.Type? currentCursor {
				get {
					return s_currentCursorType;
				}
		}

		public static Cursor CurrentCursor { get { return s_currentCursor; } }
		/// <summary>
		/// Read by the fullscreen dialogs so they can restore the previous override.
		/// </summary>
		private static Cursor.Type? s_cursorOverride = null;

		public static void OverrideCursor(Cursor.Type? cursorOverride) {
		}
		
		public static Cursor.Type? overridenCursor {
				get{
						return s_cursorOverride;
				}
		}
		
		private static Stack<Cursor.Type> s_cursorStack = null;
		private static Dictionary<Cursor.Type, GameObject> s_cursors = null;
		/// <summary>
		/// Design-space units per device pixel, set in Init and on each mouse update.
		/// </summary>
		private static Vector3 s_mouseScale = new Vector3( 1.0f, 1.0f, 1.0f );

		public static Dictionary<Cursor.Type, GameObject> cursors {
				get { 
						return s_cursors; 
				}
		}
		
		/// <summary>
		/// Passing null lifts the restriction; otherwise only this responder receives input.
		/// </summary>
		public static void SetTargetResponder(MouseResponder responder) {
				if ( responder == null ) {
						s_targetResponders = null;
				} else {
						s_targetResponders = new List<MouseResponder>() {
								responder
						};
				}
		}

		/// <summary>
		/// The list is stored by reference, so later changes to it affect dispatch.
		/// </summary>
		public static void SetTargetResponders(List<MouseResponder> responders) {
				s_targetResponders = responders;
		}

		/// <summary>
		/// Pausing saves profiles.
		/// </summary>
		void OnApplicationPause (bool pause) {
				if ( pause ) Close();
		}

		/// <summary>
		/// Losing focus mutes audio, freezes App and every MonoBehaviourEx, and pauses a tagged
		/// android movie player. Regaining focus unmutes and unfreezes but does not resume the
		/// movie.
		/// </summary>
		void OnApplicationFocus (bool focus) {
				if ( !focus ) {
						AudioSystem.Mute();
						Freeze();
						GameObject moviePlayerObject = GameObject.FindWithTag("android_movie");
						if ( moviePlayerObject != null )
						{
								moviePlayerObject.GetComponent<AndroidMoviePlayer>().Pause(true);
						}
						
						foreach ( MonoBehaviourEx obj in GetObjects<MonoBehaviourEx>(true) ) {
								obj.Freeze();
						}
				} else {
						AudioSystem.UnMute();
						UnFreeze();
						foreach ( MonoBehaviourEx obj in GetObjects<MonoBehaviourEx>(true) ) {
								obj.UnFreeze();
						}
				}
		}

		/// <summary>
		/// The edition flags start from a default that a ref helper overwrites; the helpers here
		/// make SURVEY and DEMO false and COLLECTORS_EDITION true.
		/// </summary>
		public static bool SURVEY {
				get { 
						bool flag = false;
						IS_REALLY_SURVEY(ref flag);
							return flag;
				}
		}

		public static bool COLLECTORS_EDITION {
				get { 
						bool flag = false;
						IS_REALLY_COLLECTORS_EDITION(ref flag);
						return flag;
				}
		}

		public static bool DEMO {
				get { 
						bool flag = false;
						IS_REALLY_DEMO (ref flag);
						return flag;
				}
		}

		public static string COMPANY_NAME {
				get { 
						return "QuaraVio";
				}
		}

		/// <summary>
		/// The name and codename come from ref helpers that replace the defaults; the codename also
		/// prefixes screenshot file names.
		/// </summary>
		public static string PRODUCT_NAME {
				get { 
						string outName = "Application";
						GET_REAL_PRODUCT_NAME(ref outName);
						return outName;
				}
		}

		public static string PRODUCT_CODENAME {
				get { 
						string outName = "app";
						GET_REAL_PRODUCT_CODENAME(ref outName);
						
						return outName;
				}
		}

		public static Publisher PUBLISHER {
				get { 
						Publisher outPublisher = Publisher.Default;
						GET_REAL_PUBLISHER( ref outPublisher );
						return outPublisher;
				}
		}

		public static bool HARDCORE {
				get { 
						return false;
				}
		}

		/// <summary>
		/// Survey or demo builds open the survey link first. Then the screen stack is cleared,
		/// profiles are saved and the low-res link is checked.
		/// </summary>
		void OnApplicationQuit() {
				if ( SURVEY || DEMO ) OpenSurveyURL();
				
				
				
				screenStack.Clear();
				Close();
				OnApplicationQuitEx();

			
		}

		/// <summary>
		/// Reads survey.txt from a build_survey folder in the editor, or from the folder above the
		/// data path in a build. Opens its whole content as a URL when it is non-empty, and
		/// swallows any exception.
		/// </summary>
		public static void OpenSurveyURL() {
				try {
						string path = Application.isEditor ? Path.Combine(Directory.GetCurrentDirectory(), "build_survey") : Application.dataPath + "/../";
						
						path = Path.Combine(path, "survey.txt");
						if (File.Exists(path)) {
	
								StreamReader file = new StreamReader(path);
	
								string url = file.ReadToEnd();
								file.Close();

								if ( url.Length > 0) 
								{
										Application.OpenURL(url);
								}
						}
				} catch (Exception) {
				}
		}

		/// <summary>
		/// Log forwarding is installed only when CHEATS_ENABLED is true.
		/// </summary>
		private static void RegisterLogCallback() {
				if ( CHEATS_ENABLED ) Application.RegisterLogCallback( DoLogError );
		}

		/// <summary>
		/// Sends the log type with the message, then the stack trace, as two console lines.
		/// </summary>
		private static void DoLogError(string condition, string trace, LogType logType) {
				Console.LOG( logType + ": " + condition );
				Console.LOG( trace );
		}

		/// <summary>
		/// Tri-state cache for CheatsEnabled, null until settings.ini has been read once.
		/// </summary>
		private static System.Nullable<bool> s_cheatsEnabled = null;
		
		private static void IS_REALLY_CHEATS_ENABLED(ref bool flag) {	
				flag = false;
		}
		
		private static void IS_REALLY_SURVEY(ref bool flag) {	
				flag = false;
		}
		
		private static void IS_REALLY_DEMO(ref bool flag) {	
				flag = false;
		}
		
		private static void IS_REALLY_COLLECTORS_EDITION(ref bool flag) {	
				flag = true;
		}
		
		private static void GET_REAL_PRODUCT_NAME(ref string name) {
				name = "WitchesPranks_FrogsFortune";
		}
		
		private static void GET_REAL_PRODUCT_CODENAME(ref string name) {
				name = "frogo";
		}
		
		private static void GET_REAL_PUBLISHER(ref Publisher pbl) {
				pbl = Publisher.PellaNo;
		}

		/// <summary>
		/// Cache for GetTitleCESufix, filled on the first call.
		/// </summary>
		static string s_title_ce_sufix = null;
		/// <summary>
		/// The initial 1024 x 768 is replaced in the static constructor.
		/// </summary>
		static Point s_screenSize = new Point (1024, 768);
		static Point s_screenResolution;

		/// <summary>
		/// Runs after the static field initializers. The design size becomes 1920 x 1080, and the
		/// resolution is copied from it, then set to 1024 x 768. UI.viewSize starts equal to the
		/// design size until Init widens it, and the screen stack is created.
		/// </summary>
		static App() {
				GET_REAL_SCREEN_SIZE(ref s_screenSize);
				s_screenResolution = s_screenSize;
				GET_REAL_SCREEN_RESOLUTION(ref s_screenResolution);
				UI.viewSize = s_screenSize;
				s_screenStack = new ScreenStack();
		}
		
		private static void GET_REAL_SCREEN_SIZE(ref Point size) {
				size = new Point (1920, 1080);
		}
		
		private static void GET_REAL_SCREEN_RESOLUTION(ref Point size) {
				size = new Point (1024, 768);
		}
		
		private static void DefaultIsFullscreen(ref bool fullscreen) {
				fullscreen = true;
		}
		
		/// <summary>
		/// Both rule helpers set their flag to true, which fixes LoadLevel(string) to async loading
		/// with animation.
		/// </summary>
		static void ShowLoadLevelAsync(ref bool loadAsync) {
				loadAsync = true;
		}
		
		static void ShowLoadingAnimationRules(ref bool showAnimation) {
				showAnimation = true;
		}
		
		/// <summary>
		/// When an inventory exists and the top screen is not one of the listed menu, diary,
		/// credits or profile screens, shows the in-game menu and drops the held tool.
		/// </summary>
		void applicationDidBecomeActive() {
				
				if (InventoryPanel.instance != null)
				{
						if (s_screenStack != null && s_screenStack.Top() != null)
						{
								if (s_screenStack.Top().name == "diary_screen" || s_screenStack.Top().name == "main_menu" || s_screenStack.Top().name == "credits" || s_screenStack.Top().name == "ingame_menu" || s_screenStack.Top().name == "promo_screen" || s_screenStack.Top().name == "profiles" || s_screenStack.Top().name == "newProfile") return;
								
						}
						IngameMenuScreen.DoShow();
						InventoryPanel.instance.DropActiveTool( true, true );
				}
		}

		/// <summary>
		/// Shared by both fullscreen dialogs so only one of them shows at a time.
		/// </summary>
		private static bool s_fullscreenForbiddenShown = false;

		public static void ShowFullscreenChangeForbidden () {
				OnFullscreenChangeForbidden();
		}

		/// <summary>
		/// Remembers the current override cursor and forces Default while the message shows.
		/// Closing the dialog restores both the cursor and the flag.
		/// </summary>
		private static void OnFullscreenChangeForbidden () {
				if (!s_fullscreenForbiddenShown) 
				{
						s_fullscreenForbiddenShown = true;

						Cursor.Type? cursor = overridenCursor;
						OverrideCursor(Cursor.Type.Default);
						MessageDialog.DoShow("message_dialog", Localization.GetString("CANNOT_SWITCH_WINDOWED", "common"), delegate(MessageDialog dlg) {
								s_fullscreenForbiddenShown = false;
								OverrideCursor(cursor);
						}, 7);
				}
		}

		public static void ShowFullscreenChangeError () {
				OnForcingFullscreen();
		}

		/// <summary>
		/// Same flow as OnFullscreenChangeForbidden, with the FORCING_FULLSCREEN text.
		/// </summary>
		private static void OnForcingFullscreen () {
				if (!s_fullscreenForbiddenShown) 
				{
						s_fullscreenForbiddenShown = true;

						Cursor.Type? cursor = overridenCursor;
						OverrideCursor(Cursor.Type.Default);
						MessageDialog.DoShow("message_dialog", Localization.GetString("FORCING_FULLSCREEN", "common"), delegate(MessageDialog dlg) {
								s_fullscreenForbiddenShown = false;
								OverrideCursor(cursor);
						}, 7);
				}
		}

		/// <summary>
		/// With cheats on and the console hidden, F6 toggles the in-game panel.
		/// </summary>
		private void DoUpdateEx( float timeDelta ) {
				if( CHEATS_ENABLED && Input.GetKeyDown(KeyCode.F6) && !Console.visible ) {
						if ( IngamePanel.visible ) IngamePanel.Hide();
						else IngamePanel.Show();
				}
		}

		/// <summary>
		/// Reads CommandLineInit from settings.ini once: from a build folder (with _CE for the
		/// collector's edition) in the editor, or next to the data folder otherwise. A missing file
		/// or a parse error leaves 0. Cheats are on only when the value equals the fixed constant,
		/// and the result is cached.
		/// </summary>
		private static bool CheatsEnabled() {
				///////////////////////////// commandline init cheats
				if (s_cheatsEnabled == null) 
				{
						int _cmd= 0;
						string fname;
						fname = Application.isEditor ? Path.Combine(Directory.GetCurrentDirectory(), "build" + (COLLECTORS_EDITION ? "_CE" : string.Empty)) : Application.dataPath + "/../";
						fname = Path.Combine(fname, "settings.ini");
						if (File.Exists(fname)) 
						{
								StringTable _StringTable = new StringTable();
								
								try
								{
										_StringTable.Load(fname); 
										_cmd= Int32.Parse(_StringTable.GetString("CommandLineInit"));
										
								}
								catch (Exception e)
								{
										Debug.Log("error parsing settings.ini");
										Debug.Log(e);
								}
								
						}
						
						s_cheatsEnabled = (_cmd == 0x74727565);

				}
				///////////////////////////// commandline init cheats

				return (s_cheatsEnabled == true);
		}

		/// <summary>
		/// The suffix is picked by PUBLISHER once and cached. The short form joins the first letter
		/// with the letter after the first space, so "Platinum Edition" gives "PE" and "Collector's
		/// Edition" gives "CE".
		/// </summary>
		public static string GetTitleCESufix( bool shortValue = false ) {
				if ( s_title_ce_sufix == null )
				{
						
						switch (PUBLISHER)
						{
								case Publisher.PellaNo:
								s_title_ce_sufix = "Platinum Edition";
								break;
								case Publisher.ixviRen:
								s_title_ce_sufix = "Premium Edition";
								break;
								case Publisher.Valdefen:
								s_title_ce_sufix = "Premium Edition";
								break;
								default:
								s_title_ce_sufix = "Collector's Edition";
								break;
						}
				}

				if ( shortValue ) return s_title_ce_sufix.Substring( 0, 1 ) + s_title_ce_sufix.Substring( s_title_ce_sufix.IndexOf( ' ' ) + 1, 1 );
				return s_title_ce_sufix;
		}


		/// <summary>
		/// The low-res link is opened only for non-HD builds that are not collector's, demo or
		/// survey editions.
		/// </summary>
		private void OnApplicationQuitEx() {
				if ( !isHD && !COLLECTORS_EDITION && !DEMO && !SURVEY ) OpenLowresURL();
		}

		/// <summary>
		/// Same file pattern as OpenSurveyURL, but reads play.url, from build_compressed_SE_lowres
		/// in the editor.
		/// </summary>
		private void OpenLowresURL() {
				try {
						string path = Application.isEditor ? Path.Combine(Directory.GetCurrentDirectory(), "build_compressed_SE_lowres") : Application.dataPath + "/../";
						path = Path.Combine(path, "play.url");
						if (File.Exists(path)) {
								
								StreamReader file = new StreamReader(path);
								
								string url = file.ReadToEnd();
								file.Close();
								
								if ( url.Length > 0) 
								{
										Application.OpenURL(url);
								}
						}
				} catch (Exception) {
				}
		}
		/// <summary>
		/// Values PUBLISHER can report; GetTitleCESufix gives three of them their own suffix and
		/// the default suffix to the rest.
		/// </summary>
		public enum Publisher {
			Default,
			PELLARA,
			ELNOLOR,
			SOLVELIX,
			C1,
			CYDERIX,
			PellaNo,
			Zallelio,
			ixviRen,
			Valdefen
		}
}
