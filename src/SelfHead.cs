/*
 * Keeps the local player's health and energy bars, number labels and portrait in step with the
 * live player each frame. Each bar's parent is scaled once by the player's maximum against the
 * mode-wide maximum, so characters with more HP get a wider bar.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 本地玩家头像
/// </summary>
public class SelfHead : MonoBehaviour 
{
	private Slider healthSlider;
	private Slider energySlider;
	private Image head;
	/// <summary>
	/// Recomputed every frame in Update from the mode's base value plus the role's bonus for its
	/// level.
	/// </summary>
	private float maxHP;
	private float maxEnergy;
	private Text HealthNumText; 
	private Text EnergyNumText;
	/// <summary>
	/// Latches so the bar scaling happens only once per component.
	/// </summary>
	private bool isinitHpSlider = false;
	// Use this for initialization
	void Start () {
        healthSlider = transform.FindChild("HealthBg/HealthBarBG/Slider").GetComponent<Slider>();
		energySlider = transform.FindChild("HealthBg/EnergyBarBG/Slider").GetComponent<Slider>();
		HealthNumText = transform.FindChild("HealthBg/HealthNumText").GetComponent<Text>();
        EnergyNumText = transform.FindChild("HealthBg/EnergyNumText").GetComponent<Text>();
        head = transform.FindChild("HeadBg/Head").GetComponent<Image>();
        head.sprite=UIResourceManager.GetInstance().GetHeadSprite(GamePlayData.GetInstance().SelectedPlayerID);
		// maxHP is still 0 when Start runs, so this call does nothing; the scaling actually
		// happens on the first Update with a player present.
		initHpSlider ();
	}

	/// <summary>
	/// Example: maxHP 150 against MaxHPAll 300 scales the health bar's parent to half width.
	/// </summary>
	void initHpSlider(){
		if (!isinitHpSlider && maxHP>0) {
			isinitHpSlider = true;
			Vector2 vec = healthSlider.GetComponent<RectTransform>().anchoredPosition;
			(healthSlider.transform.parent).GetComponent<RectTransform>().localScale = new Vector3(maxHP/GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHPAll, 1, 1);
			(energySlider.transform.parent).GetComponent<RectTransform>().localScale = new Vector3(maxEnergy/GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxEnergyAll, 1, 1);
		}
	}

    // Update is called once per frame
    void Update()
    {
		// Nothing is updated until the local player exists.
		if (PlayerManager.getInstance ().GetSelfPlayer () != null) {
			int level = PlayerManager.getInstance ().GetSelfPlayer ().getPlayerInfo ().selectedRoleLevel;
			RoleInfo roleinfo = GamePlayData.GetInstance ().AllRoleInfoDic [PlayerManager.getInstance ().GetSelfPlayer ().getPlayerInfo ().selectedPlayerID];
			maxHP = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp + roleinfo.addInitalHp [level];
			maxEnergy = GamePlayData.GetInstance ().gameData [GamePlayData.GetInstance ().GetGameMode ()].MaxEnergy+roleinfo.addInitalEnergy[level];
			Debug.LogError (level);
			initHpSlider ();
			healthSlider.value =PlayerManager.getInstance ().GetSelfPlayer ().getHp ()/maxHP;
			energySlider.value =PlayerManager.getInstance ().GetSelfPlayer ().getEnergy ()/maxEnergy;
			HealthNumText.text = PlayerManager.getInstance ().GetSelfPlayer ().getHp ()+"/"+maxHP;
			// Negative health is shown as 0 in the label, though the slider value still uses the
			// raw ratio.
			if (PlayerManager.getInstance ().GetSelfPlayer ().getHp () <= 0) {
				HealthNumText.text = 0+"/"+maxHP;
			}
			// Energy is truncated to an integer for display; health is shown as returned.
			EnergyNumText.text = (int)PlayerManager.getInstance ().GetSelfPlayer ().getEnergy ()+"/"+maxEnergy;

		}
    }
}
