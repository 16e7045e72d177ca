/*
 * Binds a UI Toggle to a saved on/off flag. Init reads the flag for a key and sets the toggle.
 * Each later change writes 1 or 0 back under that key and has the audio manager reapply music and
 * sound volume.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 开关（设置界面的音乐、音效），状态存在本地存档（ArchiveData.SetMusicTypeIsOn，0 = 关）
/// </summary>
public class KFToggle : MonoBehaviour
{
    private Toggle toggle;
    private string key;

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    /// <summary>
    /// 按存档key初始化开关状态（未存过为开）
    /// </summary>
    public void Init(string key)
    {
        this.key = key;
        toggle.isOn = ArchiveData.GetInstance().GetMusicTypeIsOn(key) != 0;
    }

    private void OnValueChanged(bool isOn)
    {
        // Changes raised before Init has stored a key are not saved.
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        ArchiveData.GetInstance().SetMusicTypeIsOn(key, isOn ? 1 : 0);
        if (AudioManager.instance != null)
        {
            AudioManager.instance.MusicVolume();
            AudioManager.instance.SoundVolume();
        }
    }
}
