/*
 * Popup with two sliders for ambient and music volume. Each slider change writes the volume to the
 * music player, unmutes only that channel, and stores the value in the system settings record. The
 * listeners are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrame;

public class OptionSetUI : BaseUIForm
{
    Slider m_EvnMusicVolum;
    Slider m_GameMusicVolum;

    void Awake()
    {
        CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
        CurrentUIType.UIForms_Type = UIFormType.PopUp;
        CurrentUIType.UIForms_LucencyType = UIFormLucenyType.Lucency;
        RegisterBtnHandler("BackBtn", (p) => { CloseUI(); });
        
        m_EvnMusicVolum = UnityHelper.GetComponent<Slider>(gameObject, "EnvMusicVolum");
        m_GameMusicVolum = UnityHelper.GetComponent<Slider>(gameObject, "GameMusicVolum");

        // The initial values are set before the listeners are added, so opening the popup does not
        // fire them and unmute the channels.
        m_EvnMusicVolum.value = BackgroundMusicPlayer.Instance.ambientVolume;
        m_GameMusicVolum.value = BackgroundMusicPlayer.Instance.musicVolume;

        m_EvnMusicVolum.onValueChanged.AddListener(OnEvnMusicVolumChange);
        m_GameMusicVolum.onValueChanged.AddListener(OnGameMusicVolumChange);
    }

    private void OnEvnMusicVolumChange(float value)
    {
        // The slider's value already equals the value argument here, so the player and the record
        // receive the same number.
        BackgroundMusicPlayer.Instance.ambientVolume = m_EvnMusicVolum.value;

        BackgroundMusicPlayer.Instance.UnmuteJustAmbient();
        PlayerRecordManager.Instance.SystemSetRecord().AmbientVolume = value;
    }

    private void OnGameMusicVolumChange(float value)
    {
        BackgroundMusicPlayer.Instance.musicVolume = m_GameMusicVolum.value;

        BackgroundMusicPlayer.Instance.UnmuteJustMustic();
        PlayerRecordManager.Instance.SystemSetRecord().MusicVolume = value;
    }

    private void OnDestroy()
    {
        m_EvnMusicVolum.onValueChanged.RemoveListener(OnEvnMusicVolumChange);
        m_GameMusicVolum.onValueChanged.RemoveListener(OnGameMusicVolumChange);

        m_EvnMusicVolum = null;
        m_GameMusicVolum = null;
    }
}
