/*
 * Screen for the collectors bonus chapter. The play button stays disabled until the standard game
 * is complete. Once the bonus game is complete, playing again first asks whether to reset
 * progress.
 */
using UnityEngine;

public class BonusGameplayScreen : Screen {

    [SerializeField] private Button m_buttonPlay;
    [SerializeField] private Sprite m_layerDisable;
    [SerializeField] private Sprite m_layerEnable;

    public override void Start () {
        base.Start();
        // Exactly one of the two layers stays visible, matching whether the button is enabled.
        if (!GameState.Has("STANDART_GAME_HAS_COMPLETE")) {
            m_buttonPlay.Disable();
            m_layerEnable.Hide();
        } else {
            m_layerDisable.Hide();
        }

        m_buttonPlay.onDisabledClick = a => {
            AudioSystem.PlaySound("common/ingame_menu_mouse_enter");
            MessageDialog.DoShow("message_dialog",
                Localization.GetString("extra_se_complete", "common"), null);
        };

        m_buttonPlay.onMouseClick = a => {
            if (!GameState.Has("COLLECTORS_GAME_HAS_COMPLETE")) {
                // Only on the first entry: clearing lastLevel and saving makes play begin from the
                // intro instead of a saved level.
                if (!GameState.Has("COLLECTORS_GAME_FIRST_IN")) {
                    GameState.Set("COLLECTORS_GAME_FIRST_IN", true);
                    Profiles.current.lastLevel = string.Empty;
                    Profiles.current.Save();
                }
                App.StartPlaying("100_intro");
                ExtrasPanel.DoDestroy();
            } else {
                string key = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
                RequestDialog<bool>.DoShow(key,
                    dialog => {
                        if (dialog.result) {
                            // These flags are set after Reset, so the restarted run still has the
                            // bonus unlocked and counts as a first entry whatever Reset cleared.
                            GameState.Reset();
                            GameState.Set("STANDART_GAME_HAS_COMPLETE", true);
                            GameState.Set("COLLECTORS_GAME_FIRST_IN", true);
                            GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
                            Profiles.current.lastLevel = string.Empty;
                            Profiles.current.Save();
                            App.StartPlaying("100_intro");
                            ExtrasPanel.DoDestroy();
                        }
                    },
                    Localization.GetString("extra_reset_ce", "common")
                );
            }
        };
    }
}
