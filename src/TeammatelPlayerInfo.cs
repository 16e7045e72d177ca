/*
 * Keeps one player's card in sync with that player each frame: health, energy, pursuer icon, death
 * overlay and voice-chat indicator. setPlayerInfo must run first. Until it does, player and the
 * sliders are null and Update does nothing. Maximum health and energy are always the mode's base
 * value plus the role bonus at the selected level. The health and energy bars are scaled once
 * against MaxHPAll and MaxEnergyAll so that stronger roles get wider bars. Event handlers
 * registered in OnEnable handle revives and speaker notices, which the card matches by Photon id
 * or player name.
 */
using Peekaboo;
using UnityEngine;
using UnityEngine.UI;

public class TeammatelPlayerInfo : MonoBehaviour, EventListener
{
    private Image Ensign;
    private Text Area;
    private Text Name;
    private Image Signal;
    private Image StatusIcon;
    private Slider hpSlider;
    private Player player;
    private Image DieImage;
    private Image hpBG;
    private Slider hpBGSlider;
    private GameObject MPBar;
    private Slider mpSlider;
    private GameObject Background;

    private Image Image_OtherSpeaking_Green;
    private Image Image_OtherSpeaking_Gray;
    /// <summary>
    /// Seconds between blinks of the gray speaking image. Awake overwrites it from VoiceChatControl
    /// in the four supported modes.
    /// </summary>
    private float otherSpeakChangeSpeed = 0.15f;
    /// <summary>
    /// How long a speaking indicator stays on. Awake replaces it with PlayerCanSpeakSecondsNum.
    /// </summary>
    private float speakTimes = 5f;
    private string speakerPlayerName = string.Empty;

    private GameMode gm;

    /// <summary>
    /// The field initializer reads the mode's base MaxHp when the component is created.
    /// setPlayerInfo then adds the role bonus, so the trailing value starts at the player's full
    /// maximum.
    /// </summary>
    float currentDuctHp = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp;
    float ductHp;

    void Awake()
    {
        gm = GamePlayData.GetInstance().GetGameMode();

        if (gm == GameMode.team ||
            gm == GameMode.teamFriend ||
            gm == GameMode.single ||
            gm == GameMode.singleFriend)
        {
            // The speaking images are searched at any depth under the card. They are only set up
            // in these four modes.
            Image_OtherSpeaking_Green = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_OtherSpeaking_Green");
            Image_OtherSpeaking_Gray = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_OtherSpeaking_Gray");
            Image_OtherSpeaking_Gray.enabled = false;
            Image_OtherSpeaking_Green.enabled = false;
            speakTimes = GamePlayData.GetInstance().PlayerCanSpeakSecondsNum;
            otherSpeakChangeSpeed = VoiceChatControl.instance.otherSpeakChangeSpeed;
        }
    }

    void Update()
    {
        if (player != null && hpSlider != null)
        {
            // ductHp is the real current health. currentDuctHp trails it below to animate the
            // background bar.
            ductHp = this.player.getHp();
            if (mpSlider != null)
            {
                // The energy fraction uses the role-adjusted maximum. For example, energy 30 with
                // base 100 and bonus 20 gives 30 / 120 = 0.25.
                mpSlider.value = this.player.getEnergy() / (GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxEnergy + GamePlayData.GetInstance().AllRoleInfoDic[this.player.getPlayerInfo().selectedPlayerID].addInitalEnergy[this.player.getPlayerInfo().selectedRoleLevel]);
            }
            hpSlider.value = this.player.getHp() / (GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp + GamePlayData.GetInstance().AllRoleInfoDic[this.player.getPlayerInfo().selectedPlayerID].addInitalHp[this.player.getPlayerInfo().selectedRoleLevel]);
            // This runs every frame while health is zero or less. isDie is repeat-safe because it
            // only switches objects off.
            if (this.player.getHp() <= 0)
            {
                isDie();
            }
            if (this.player.GetFaction() == Faction.pursuer)
            {
                // The pursuer icon shows only for a living pursuer in the single or team modes.
                // Every other case hides it.
                if (GamePlayData.GetInstance().GetGameMode() == GameMode.single || GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend || GamePlayData.GetInstance().GetGameMode() == GameMode.team || GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
                {
                    if (!player.isDie)
                    {
                        showPursurIcon();
                    }
                    else 
                    {
                        hidePursurIcon();
                    }
                }
                else
                {
                    hidePursurIcon();
                }
            }
            else
            {
                hidePursurIcon();
            }
            if (currentDuctHp > ductHp && hpBG != null)
            {
                // The trail moves by 20% of maximum health per second. With a maximum of 500 and a
                // drop from 500 to 400, it closes the 100 gap in about one second. hpBGSlider
                // moves by the same 0.2-per-second fraction.
                currentDuctHp -= (GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp + GamePlayData.GetInstance().AllRoleInfoDic[this.player.getPlayerInfo().selectedPlayerID].addInitalHp[this.player.getPlayerInfo().selectedRoleLevel]) / 100 * Time.deltaTime * 20;
                switch (GamePlayData.GetInstance().GetGameMode())
                {
                    case GameMode.single:
                    case GameMode.singleFriend:
                        hpBGSlider.value -= 0.01f * Time.deltaTime * 20;
                        break;
                    case GameMode.team:
                    case GameMode.teamFriend:
                        hpBGSlider.value -= 0.01f * Time.deltaTime * 20;
                        break;
                }
            }
            if (currentDuctHp < ductHp && hpBG != null)
            {
                // This is the same rate in the other direction, for when health rises above the
                // trailing value.
                currentDuctHp += (GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp + GamePlayData.GetInstance().AllRoleInfoDic[this.player.getPlayerInfo().selectedPlayerID].addInitalHp[this.player.getPlayerInfo().selectedRoleLevel]) / 100 * Time.deltaTime * 20;
                switch (GamePlayData.GetInstance().GetGameMode())
                {
                    case GameMode.single:
                    case GameMode.singleFriend:
                        hpBGSlider.value += 0.01f * Time.deltaTime * 20;
                        break;
                    case GameMode.team:
                    case GameMode.teamFriend:
                        hpBGSlider.value += 0.01f * Time.deltaTime * 20;
                        break;
                }
            }
            // Bar scaling waits until setPlayerInfo has run and a player is present, because it
            // reads the role data.
            initHpSlider();
        }

    }
    bool isinitHpSlider = false;
    void initHpSlider()
    {
        if (!isinitHpSlider)
        {
            // Scaling happens once, on the first frame that the combined maximum health is
            // positive. After that, isinitHpSlider blocks any repeat.
            if (GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp + GamePlayData.GetInstance().AllRoleInfoDic[this.player.getPlayerInfo().selectedPlayerID].addInitalHp[this.player.getPlayerInfo().selectedRoleLevel] > 0)
            {
                isinitHpSlider = true;

                Vector2 tempScale = this.hpSlider.transform.FindChild("Fill Area").GetComponent<RectTransform>().anchoredPosition;
                // The fill area width is this player's maximum health over MaxHPAll. A maximum of
                // 600 against 1000 gives an x scale of 0.6.
                this.hpSlider.transform.FindChild("Fill Area").GetComponent<RectTransform>().localScale = new Vector3((GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp + GamePlayData.GetInstance().AllRoleInfoDic[this.player.getPlayerInfo().selectedPlayerID].addInitalHp[this.player.getPlayerInfo().selectedRoleLevel])/ GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHPAll, 1, 1);

                // The energy bar width is scaled in the same way, using maximum energy over
                // MaxEnergyAll.
                this.MPBar.GetComponent<RectTransform>().localScale = new Vector3((GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxEnergy + GamePlayData.GetInstance().AllRoleInfoDic[this.player.getPlayerInfo().selectedPlayerID].addInitalEnergy[this.player.getPlayerInfo().selectedRoleLevel]) / GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxEnergyAll, 1, 1);
                this.Background.transform.GetComponent<RectTransform>().localScale = new Vector3((GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp + GamePlayData.GetInstance().AllRoleInfoDic[this.player.getPlayerInfo().selectedPlayerID].addInitalHp[this.player.getPlayerInfo().selectedRoleLevel]) / GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHPAll, 1, 1);

            }
        }
    }

    public void setPlayerInfo(Player player)
    {
        // The role bonus is added to the base MaxHp from the field initializer, so the trail
        // starts at the full adjusted maximum.
        this.currentDuctHp += GamePlayData.GetInstance().AllRoleInfoDic[player.getPlayerInfo().selectedPlayerID].addInitalHp[player.getPlayerInfo().selectedRoleLevel];
        this.player = player;
        PlayerInfo playerInfo = player.getPlayerInfo();
        // Child objects are found by fixed path names, so the card prefab must keep these names
        // and nesting.
        Ensign = transform.FindChild("Ensign").GetComponent<Image>();
        Area = transform.FindChild("Text-Area").GetComponent<Text>();
        Name = transform.FindChild("Text-Name").GetComponent<Text>();
        Signal = transform.FindChild("Signal").GetComponent<Image>();
        StatusIcon = transform.FindChild("StatusIcon").GetComponent<Image>();
        hpSlider = transform.FindChild("HealthBarBG/Slider").GetComponent<Slider>();
        hpBG = transform.FindChild("HealthBarBG/Slider/Fill Area/FillBG").GetComponent<Image>();
        MPBar = transform.FindChild("HealthBarBG/MPBar").gameObject;
        mpSlider = MPBar.transform.FindChild("Slider").gameObject.GetComponent<Slider>();
        DieImage = transform.FindChild("Die").GetComponent<Image>();
        Background = transform.FindChild("HealthBarBG/Slider/Background").gameObject;
        hpBGSlider = hpBG.GetComponent<Slider>();

        DieImage.gameObject.SetActive(false);

        StatusIcon.enabled = false;
        Debug.Log(playerInfo.country + "playerInfo.country");
        // An unknown country is replaced with the fallback country key, so the ensign lookup below
        // always finds an entry.
        if (!GamePlayData.GetInstance().getEnsignDict().ContainsKey(playerInfo.country))
        {
            playerInfo.country = "中国";
        }
        // The ensign sprite is taken from the SpriteRenderer of a prefab under
        // Resources/Game/ensign, named by the dictionary value.
        Ensign.sprite = Resources.Load<GameObject>("Game/ensign/" + GamePlayData.GetInstance().getEnsignDict()[playerInfo.country]).GetComponent<SpriteRenderer>().sprite;
        // For the fallback country the region is shown. For any other country the country name
        // itself is shown.
        if ("中国".Equals(playerInfo.country))
        {
            Area.text = playerInfo.region;
        }
        else
        {
            Area.text = playerInfo.country;
        }
        Name.text = playerInfo.playerName;
        this.speakerPlayerName = playerInfo.playerName;
        hpSlider.value = this.player.getHp() / (GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp + GamePlayData.GetInstance().AllRoleInfoDic[this.player.getPlayerInfo().selectedPlayerID].addInitalHp[this.player.getPlayerInfo().selectedRoleLevel]);
        // The local player's card gets the green fill.
        if (this.player.GetPhotonPlayerId() == PhotonNetwork.player.ID)
        {
            hpSlider.transform.FindChild("Fill Area/Fill").GetComponent<Image>().sprite = LoadResourceUtils.greenHealthBar;
        }
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.team || GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
        {
            // In team modes, teammates other than the local player get the yellow fill. Everyone
            // else keeps the prefab's default fill.
            if (this.player.GetPhotonPlayerId() != PhotonNetwork.player.ID && this.player.getPlayerTeam() == PlayerManager.getInstance().SetGetSelfTeam)
            {
                hpSlider.transform.FindChild("Fill Area/Fill").GetComponent<Image>().sprite = LoadResourceUtils.yellowHealthBar;
            }
        }
    }

    public void showPursurIcon()
    {
        StatusIcon.enabled = true;
    }

    public void isDie()
    {
        DieImage.gameObject.SetActive(true);
        hidePursurIcon();
        hpSlider.transform.FindChild("Fill Area").gameObject.SetActive(false);

    }
    public void Resume(int photonId)
    {
        // The revive event carries a Photon id, and only the card whose player matches restores
        // its bar and hides the death overlay.
        if (photonId == this.player.getPhotonPlayerId())
        {
            DieImage.gameObject.SetActive(false);
            hpSlider.gameObject.SetActive(true);
            hpSlider.transform.FindChild("Fill Area").gameObject.SetActive(true);
        }
    }

    public void hidePursurIcon()
    {
        StatusIcon.enabled = false;
    }

    #region 队友聊天语音状态

    public void OnOtherPlayerSpeak(string speakerName = "在说话")
    {   
        // Every card receives the speaker event, and only the card whose stored player name
        // matches reacts.
        if (speakerName == this.speakerPlayerName)
        {
            Image_OtherSpeaking_Gray.enabled = false;
            Image_OtherSpeaking_Green.enabled = true;
            
            // The gray image blinks over the green one every otherSpeakChangeSpeed seconds. After
            // speakTimes seconds a single delayed call ends the indicator.
            InvokeRepeating("CahngeSpeakImageState", otherSpeakChangeSpeed,otherSpeakChangeSpeed);
            Invoke("ChangeSpeakStateIntoNoSpeak", speakTimes);

        }
    }

    /// <summary>
    /// This method is called by string name through InvokeRepeating and CancelInvoke, so its
    /// spelling must stay as it is.
    /// </summary>
    private void CahngeSpeakImageState()
    {
        Image_OtherSpeaking_Gray.enabled = Image_OtherSpeaking_Gray.enabled ? false : true;
    }

    private void ChangeSpeakStateIntoNoSpeak()
    {
        CancelInvoke("CahngeSpeakImageState");
        Image_OtherSpeaking_Gray.enabled = false;
        Image_OtherSpeaking_Green.enabled = false;
        // The speaker is also removed from VoiceChatControl's list when its indicator ends.
        VoiceChatControl.instance.RemoveSpeaker(this.speakerPlayerName);
    }

    #endregion


    #region eventListener
    void OnEnable()
    {
        // Listeners are added on enable and removed on disable, so a hidden or destroyed card
        // stops receiving revive and speaker events.
        RegisterEvent();
    }
    void OnDisable()
    {
        UnRegisterEvent();
    }
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<int>("resume_player_success", Resume);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<string>("event_speaker_start_speak", OnOtherPlayerSpeak);
    }
    public void UnRegisterEvent()
    {
        // Removal uses the same event names and method groups as RegisterEvent, so that the
        // handlers match.
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<int>("resume_player_success", Resume);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<string>("event_speaker_start_speak", OnOtherPlayerSpeak);
    }
    #endregion
}
