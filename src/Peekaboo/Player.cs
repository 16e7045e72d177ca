/*
 * Drives one on-map character in a Photon match: Awake builds its overhead canvas, effect children
 * and ghost body, and initPlayerinfo fills name, flag, bar colours and starting HP and energy.
 * Every frame Update syncs the HP and energy bars, polls for death, sets draw order, sets which
 * other players are visible, and, for pursuers, rewrites walkability in the shared A* grid around
 * them. SetFaction switches the character between lamster, pursuer and angel, with skin
 * cross-fades, stun, light sprites and prop permissions. Death runs setHp, isDownZero, then
 * ShowDeadSoul or a tombstone; revival runs HideDeathTombstone and the invincibility flash.
 * Trigger callbacks send Photon messages only for the owned copy, and timed effects pair a show
 * method with a hide method scheduled by Invoke, coroutines or GameUtility.DelayTime.
 */
using Pathfinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using DG.Tweening;
using Spine;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

namespace Peekaboo
{

    public class Player : MonoBehaviour
    {
        /// <summary>
        /// Per-role bonuses that setPlayerInfo reads from the role table at the selected role
        /// level. They are added to the mode's MaxHp and MaxEnergy wherever start values and bar
        /// ratios are computed, so they stay zero until setPlayerInfo has run.
        /// </summary>
        private float m_addInitalHp;
        private float m_addInitalEnergy;
        #region private回收对象
        /// <summary>
        /// Game-mode row captured once, when the component is constructed, for whatever mode
        /// GamePlayData reports at that moment; gamemode itself is re-read in Awake and
        /// initPlayerinfo, but this row is not.
        /// </summary>
        private readonly GameData m_gameData = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()];
        /// <summary>
        /// Cleared by ChangePlayersSkin when the character is a pursuer and set again once
        /// ChangePlayerSkinAndEffect starts, so movement code that reads it pauses during a faction
        /// switch.
        /// </summary>
        public bool isCanMove = true;
        //改变玩家颜色的速度
        private float colorChangeSpeed = 1000;
        // 模仿currentHp的当前血量
        private float currentDuctHp = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp;
        /// <summary>
        /// Total energy capacity: the mode's MaxEnergy plus the role bonus, recomputed on each
        /// setPlayerInfo call.
        /// </summary>
        public float allEnergyNum;
        private bool isDie_Now;
        private bool isStart_SurvivalDieTips;
        public bool isGhost;
        public bool isHide;
        /// <summary>
        /// Set by playerDie and cleared by ShowDeathTombstone; while it is set, updateColor dims a
        /// dead player at once instead of after its 0.1 s delay.
        /// </summary>
        private bool isDeadAnimationNotEnd;
        /// <summary>
        /// Set in OnDestroy so that showPlayer and hidePlayer, which the local player calls on
        /// everyone from Update, return before touching destroyed children.
        /// </summary>
        private bool isDestroyed;
        //RvS改变骷髅过渡颜色
        private float lamToPurAlp = 1;
        /// <summary>
        /// Delay handed to DelayTimeChangeSkin between consecutive steps of the recursive skin
        /// cross-fade in changePlayesSkinEffect.
        /// </summary>
        public float lamToPurAlpDetime = 0.005f;
        public float purtoLamDetime = 0.005f;
        /// <summary>
        /// Alpha removed from lamToPurAlp at each fade step, one hundredth of the mode's DizzyTime;
        /// with DizzyTime 2.5 each step removes 0.025, so the fade from 1 down past firstChangeAlp
        /// 0 takes about 41 steps.
        /// </summary>
        private float changeColorTime = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].DizzyTime / 100;
        #endregion
        #region public回收对象
        public JoyStickScript joyStick;
        public bool isSelf;
        /// <summary>
        /// Identifier of the hide area the character is in; outHide sets it to -1 so it matches no
        /// area. Players with equal hideNum can see each other while hiding, and during skill 7
        /// cloaking Update rerolls it every frame.
        /// </summary>
        public int hideNum;
        public MeshRenderer meshRenderer;
        public GameObject Polymorph;
        /// <summary>
        /// Sprite of the disguise shown by transformation; updateColor tints it along with the
        /// body, and playerSortIndex keeps its sorting order in step with the body.
        /// </summary>
        private SpriteRenderer PolymorphImage;
        public GameObject HPBar;
        public GameObject MPBar;

        public Canvas canvas;
        #endregion

        #region Player基本数据
        private Faction faction;
        private int photonPlayerId;
        private PlayerInfo playerInfo;
        private Slider hpSlider;
        private Image hpBGSlider;
        private Slider mpSlider;
        public Text playerName, area;
        private GameObject HintHub;
        private Text huntHubText;
        public Image Status;
        public Image Ensign;
        public GameObject StunEffect;
        public GameObject EatEffect;
        public GameObject ReductEffect;
        public GameObject Shadow;
        public GameObject bombEffect;
        private Text TextReduct;
        private Text TextPoisonPotion, TextReversalPotion;
        private GameObject BlindPotion;
        private GameObject BloodingEffect;
        public GameObject TearingEffect;

        private Image HintHubIcon;
        /// <summary>
        /// Rest position that the hint popups are moved back to when hidden, because their tweens
        /// move them; initPlayerinfo assigns it.
        /// </summary>
        public Vector3 HintHubPos;
        private DOTweenAnimation hintHubDotween;
        private GameObject fkEverything;

        private GameObject deathTombstone;
        private int playerBeforeDeathIndex;
        private Team playerTeam;

        private DOTweenAnimation deadSoulDoTween;
        private DOTweenAnimation bananaDoScale;
        private DOTweenAnimation cobwobDoscale;
        private GameObject Electric, ElectricFlash;
        private GameObject Rember;
        private Text RemberText;
        private SpriteRenderer m_ghostLightSpRenderer;
        private GameObject HpMpBg, HpMpBgWhite;
        private GameObject AddSpeedEffect, PS_Smoke_R;
        private GameObject ghost;
        private Image teamNameImage;
        private GameObject AddExpHintHub;
        public MapUtils.MapPos lastPathTilemapPos;//路点:最后一次搜索路径的地图位置
        public Player lasterPursuePlayer = null;
        public float lasterPursuePlayerTime = 0;

        //辉光炸弹
        private GameObject Hack;
        /// <summary>
        /// Light box this player last opened; endGameStopFlash, changePursuer and going down in
        /// team modes leave it when it is still open.
        /// </summary>
        public Lightn currentLightn = null;

        private GameObject dialog;
        private Text dialogText;
        public Image GhostImage;
        private GameMode gamemode;
        public event SearchPathDeleGate searchPathDeleGate;
        private DOTweenAnimation AddExpHintHubDotween;
        private GameObject PursuerMissLamster;
        private DOTweenAnimation PursuerMissLamsterbDotween;
        /// <summary>
        /// Light box an AI has targeted; becoming a pursuer clears its isSelfAITarget flag.
        /// </summary>
        public Lightn AItargrtLightn = null;
        private MeshRenderer m_gameObjectMeshRenderer;
        private MeshRenderer m_ghostHackGoMeshRenderer;
        private SpriteRenderer m_electricSpriteRenderer;
        private SpriteRenderer m_electricFlashSpriteRenderer;
        private SpriteRenderer m_hackSpriteRenderer;
        private SpriteRenderer m_bloodingEffectSpriteRenderer;
        private SpriteRenderer m_tearingEffectSpriteRenderer;
        private Text attackTxt;
        private Text protextTxt;
        public int attackEnergy;
        public int protexEnergy;
        private Image FogOfWar_Image;
        private bool isUseTransCloaking;
        public bool isResurgenceTarger;
        #endregion
        /// <summary>
        /// Guards the one-time creation of playerLevel in hunt modes, because initPlayerinfo is
        /// public and can run again after Start.
        /// </summary>
        private bool isFirstChangeVisibility = false;
        GameObject playerGo;
        private string name;
        private float hp;
        /// <summary>
        /// Manual prop slot; setProp fills it when the mode's prop table marks the prop type 2, and
        /// the auto slot below takes every other type.
        /// </summary>
        private Prop currentProp;
        private int currentPropType;
        private Prop autoCurrenrProp;
        private int autoCurrentPropType;
        private GameObject Grade;
        SkeletonAnimation skAnim;
        SkeletonDataAsset selfPlayerDataAsset;
        string selfPlayerDataAssetSkinName;
        private float speed;
        private float energy;
        public bool isStun;

        private bool downZero = false;
        private MeshRenderer m_meshRenderer;
        private GameObject canvasGo;
        private PlayerLevel playerLevel;
        //  斥候
        private PlayerAI playerAI;
        /// <summary>
        /// Cached by initPlayerinfo; useProp reads isMine from it, so useProp needs initPlayerinfo
        /// to have run first.
        /// </summary>
        private PhotonView photonview;
        public Seeker seeker;

        public float resurgerProb;
        public float eatFlashProb;
        public float openBoxProb;
        public float eatPowerProb;
        public float StrollProb;
        public float PursureSrollProb;
        public float LamsterStrollProb;
        public int resurgerRound;
        public int LamsterFleeRound;
        public int PursuerStrollRound;
        public int StrollRound;
        public int eatFlashRound;
        public int openBoxRound;
        public int eatPowerRound;

        /// <summary>
        /// Stores the info and derives the role bonuses. addInitalHp and addInitalEnergy are arrays
        /// indexed by selectedRoleLevel, so the level must be in their range. Call this before
        /// Start so initPlayerinfo includes the bonuses in the bars and start values.
        /// </summary>
        public void setPlayerInfo(PlayerInfo playerInfo)
        {
            this.playerInfo = playerInfo;
            int roleID = this.playerInfo.selectedPlayerID;
            RoleInfo roleInfo = GamePlayData.GetInstance().AllRoleInfoDic[roleID];
            m_addInitalHp = roleInfo.addInitalHp[playerInfo.selectedRoleLevel];
            if (playerInfo.id == GamePlayData.GetInstance().PlayerID)
            {
                Debug.LogWarning(playerInfo.selectedRoleLevel + "\t\t" + playerInfo.playerName);
            }
            m_addInitalEnergy = roleInfo.addInitalEnergy[playerInfo.selectedRoleLevel];
            // e.g. a MaxEnergy of 100 and a level bonus of 20 give an allEnergyNum of 120.
            allEnergyNum = m_addInitalEnergy + m_gameData.MaxEnergy;
        }

        public PlayerInfo getPlayerInfo()
        {
            return playerInfo;
        }

        public PlayerLevel getPlayerLevel()
        {
            return playerLevel;
        }

        public void setPlayerAI(PlayerAI playerAI)
        {
            this.playerAI = playerAI;
        }

        public PlayerAI getPlayerAI()
        {
            return playerAI;
        }

        public Slider getHpSlider()
        {
            return hpSlider;
        }

        public GameObject getHpBar()
        {
            return HPBar;
        }

        public Image getHpBgSlider()
        {
            return hpBGSlider;
        }

        public Image getGhostImage()
        {
            return GhostImage;
        }
        /// <summary>
        /// Setting true plays the ghost death sound for every player, and for the local player also
        /// the die sound and the event_player_is_died event. Each true assignment replays them,
        /// which is why playerDie checks !isDie first. Setting false only stores the flag.
        /// </summary>
        public bool isDie
        {
            get
            {
                return isDie_Now;
            }
            set
            {
                isDie_Now = value;
                if (value && isSelf)
                {
                    AudioManager.instance.PlayEffect(SoundType.Sound_PlayerDie);
                    EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent(EGameEvent.event_player_is_died.ToString());
                }
                if (value) AudioManager.instance.PlayEffect(SoundType.Sound_ghost_die);
            }
        }

        public int GetAttackEnergy()
        {
            return attackEnergy;
        }


        /// <summary>
        /// Stores any value but refreshes the label only for values of zero or more, so a negative
        /// value leaves the previous number on screen.
        /// </summary>
        public void SetAttackeEnergy(int value)
        {
            attackEnergy = value;
            if (attackEnergy >= 0)
            {
                attackTxt.text = attackEnergy.ToString();
            }

        }

        public int GetProtectEnergy()
        {
            return protexEnergy;
        }

        public void SetProtextedEnergy(int value)
        {
            protexEnergy = value;
            if (protexEnergy >= 0)
            {
                protextTxt.text = protexEnergy.ToString();
            }

        }

        public Team getPlayerTeam()
        {
            return playerTeam;
        }

        public void setPlayerTeam(Team team)
        {
            playerTeam = team;
        }

        /// <summary>
        /// The world anchor is the transform lifted by a fixed vertical offset, and
        /// setWorldPosition subtracts the same offset, so the pair round-trips; a transform at y 2
        /// reports about y 2.714.
        /// </summary>
        public Vector3 getWorldPosition()
        {
            return transform.position + new Vector3(0, 0.71428573f, 0);
        }

        public void setWorldPosition(Vector3 pos)
        {
            transform.position = pos + new Vector3(0, -0.71428573f, 0);
        }


        /// <summary>
        /// Turns the stored speed into movement units by dividing by 21 and then by 2, so a stored
        /// 84 gives 2. In hunt and huntFriend an angel first adds AngelSpeedUpNum, taken from the
        /// hunt row in both modes.
        /// </summary>
        public float getSpeed()
        {

            if (gamemode == GameMode.hunt|| gamemode == GameMode.huntFriend)
            {
                if (GetFaction() == Faction.angel)
                {
                    return (speed + GamePlayData.GetInstance().gameData[GameMode.hunt].AngelSpeedUpNum) / (float)21 / 2;
                }
            }

            return speed / (float)21 / 2;
        }

        public void setSpeed(float speed)
        {
            this.speed = speed;
        }

        public float getEnergy()
        {
            return energy;
        }

        /// <summary>
        /// Stores without clamping; addEnergy caps the top. At zero or below on the local player it
        /// stops the speed-up visuals, and HideSpeedUpSprites then reports the stop to the network.
        /// </summary>
        public void setEnergy(float energy)
        {
            this.energy = energy;

            if (this.energy <= 0 && isSelf)
            {
                HideSpeedUpSprites();
            }
        }

        /// <summary>
        /// Adds and caps at m_gameData.getMaxMp(this); a negative amount passes through with no
        /// floor. e.g. energy 95 with a cap of 100 plus 10 gives 100.
        /// </summary>
        public void addEnergy(float energy)
        {
            float afterEnergy = getEnergy() + energy;
            float maxEnergy = m_gameData.getMaxMp(this);
            if (afterEnergy >= maxEnergy)
            {
                afterEnergy = maxEnergy;
            }
            setEnergy(afterEnergy);
        }

        public string getName()
        {
            return name;
        }

        public void setName(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Clamps the stored field to 0 before returning it, so a negative hp written by setHp
        /// reads back as 0 here, while Update reads the raw field.
        /// </summary>
        public float getHp()
        {
            if (hp <= 0)
                hp = 0;

            return hp;
        }

        /// <summary>
        /// Setting true in team modes reports to the network that this player left its light,
        /// closes the current light box if it is open, and hides the status icon. Other modes, and
        /// setting false, only store the flag.
        /// </summary>
        public bool isDownZero
        {
            get { return downZero; }
            set
            {
                downZero = value;
                if (downZero)
                {
                    // 倒地后离开光圈
                    if (gamemode == GameMode.team || gamemode == GameMode.teamFriend)
                    {
                        // The player's current tile position identifies the light being left.
                        PhotonNetworkManager.leavetLightn(photonPlayerId, MapUtils.calculatePlayerTiledMapPosition(this));
                        if (currentLightn != null && currentLightn.isOpening)
                        {
                            currentLightn.levealLightnBox(getPhotonPlayerId());
                        }
                        Status.enabled = false;
                    }
                }
            }
        }
        /// <summary>
        /// Stores hp first, so the field can hold a negative value. At zero or below it ends any
        /// transformation and, only on the first drop while isDownZero is still false, marks the
        /// player down and starts the mode's death visuals. Later non-positive calls do nothing
        /// more until HideDeathTombstone clears isDownZero.
        /// </summary>
        public void setHp(float hp)
        {
            this.hp = hp;
            if (hp <= 0)
            {
                hp = 0;
                resetTransformation();
                if (!isDownZero)
                {
                    isDownZero = true;
                    switch (gamemode)
                    {
                        case GameMode.team:
                        case GameMode.teamFriend:
                            ShowDeadSoul();
                            break;
                        case GameMode.single:
                        case GameMode.singleFriend:
                            ShowDeadSoul();
                            break;
                        // Guidance has no dead-soul sequence: it plays the die particle, hides the
                        // ghost body and deactivates the whole character 0.3 s later.
                        case GameMode.guidance:
                            CreateGameParticle(LoadResourceUtils.PlayerDieParticle);
                            ghostHackGO.SetActive(false);
                            GameUtility.GetInstance().DelayTime(0.3f, () =>
                            {
                                gameObject.SetActive(false);
                            });

                            break;
                        case GameMode.hunt:
                        case GameMode.huntFriend:
                            ShowDeadSoul();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// getProp and getPropType read the auto slot, while getManualProp and getMaualPropType
        /// read the manual slot.
        /// </summary>
        public Prop getProp()
        {
            return autoCurrenrProp;
        }

        public Prop getManualProp()
        {
            return currentProp;
        }

        public PropType getMaualPropType()
        {
            return (PropType)currentPropType;
        }

        public PropType getPropType()
        {
            return (PropType)autoCurrentPropType;
        }

        /// <summary>
        /// The slot is chosen from this mode's prop table row at (int)prop.propType, not from the
        /// Prop itself, so that row must exist. Only the manual slot shows a UI icon, and only for
        /// the local player.
        /// </summary>
        public void setProp(Prop prop)
        {
            if (GamePlayData.GetInstance().propData[gamemode][(int)prop.propType].type == 2)
            {
                currentProp = prop;
                currentPropType = (int)currentProp.propType;
                if (isSelf)
                {
                    GameManager.getInstance().showPropIcon(prop.name);
                }
            }
            else
            {
                autoCurrenrProp = prop;
                autoCurrentPropType = (int)autoCurrenrProp.propType;
            }
        }

        /// <summary>
        /// Clears the slot chosen by the PropData type, using the same type 2 rule as setProp.
        /// </summary>
        public void removeProp(PropData prop)
        {
            if (prop.type == 2)
            {
                currentProp = null;
            }
            else
            {
                autoCurrenrProp = null;
            }
        }

        public int getPhotonPlayerId()
        {
            return photonPlayerId;
        }

        public void setPhotonPlayerId(int playerId)
        {
            this.photonPlayerId = playerId;
        }

        GameObject ghostHackPre;
        /// <summary>
        /// Second skeleton used as the pursuer and angel body. It is a child of this player, is
        /// toggled opposite meshRenderer, and is also referenced as ghost.
        /// </summary>
        public GameObject ghostHackGO;
        public SkeletonAnimation ghostHackSkeAnima;

        /// <summary>
        /// Instance of the PlayerEffect prefab; ShowDeadSoul deactivates it for remote players so
        /// every effect child vanishes together.
        /// </summary>
        public GameObject PlayerEffectGoCreate;


        /// <summary>
        /// Builds the children in a fixed order: load the mode's canvas, the effect prefab and the
        /// ghost body, instantiate and parent them, rename the clones, then resolve every FindChild
        /// path. The renames must come before the lookups because Instantiate names clones with a
        /// "(Clone)" suffix.
        /// </summary>
        private void Awake()
        {
            gamemode = GamePlayData.GetInstance().GetGameMode();
            isDestroyed = false;
            // hunt and huntFriend use the Canvas_Hunt layout and every other mode the common
            // Canvas; FogOfWar_Image below is looked up only for these two modes.
            if (gamemode == GameMode.hunt)
            {
                canvasGo = Resources.Load<GameObject>("Player/PlayerComment/Canvas_Hunt");
            }
            else if (gamemode == GameMode.huntFriend)
            {
                canvasGo = Resources.Load<GameObject>("Player/PlayerComment/Canvas_Hunt");
            }
            else
            {
                canvasGo = Resources.Load<GameObject>("Player/PlayerComment/Canvas");
            }

            ghostHackPre = Resources.Load<GameObject>("Player/GhostHack");
            ghostHackGO = Instantiate<GameObject>(ghostHackPre);
            ghostHackSkeAnima = ghostHackGO.GetComponent<SkeletonAnimation>();

            GameObject PlayerEffectGo = Resources.Load<GameObject>("Player/PlayerComment/PlayerEffect");
            GameObject canvasGoCreate = Instantiate<GameObject>(canvasGo);
            PlayerEffectGoCreate = Instantiate<GameObject>(PlayerEffectGo);
            // SetParent with worldPositionStays false keeps each prefab's local layout relative to
            // the player.
            canvasGoCreate.transform.SetParent(this.transform, false);
            PlayerEffectGoCreate.transform.SetParent(this.transform, false);
            ghostHackGO.transform.SetParent(this.transform, false);

            ghostHackGO.SetActive(false);
            ghost = ghostHackGO;

            canvasGoCreate.name = "Canvas";
            PlayerEffectGoCreate.name = "PlayerEffect";

            canvas = transform.FindChild("Canvas").GetComponent<Canvas>();
            hpSlider = transform.FindChild("Canvas/HPBar/Slider").GetComponent<Slider>();
            hpBGSlider = transform.FindChild("Canvas/HPBar/Slider/Fill Area/FillBG").GetComponent<Image>();
            mpSlider = transform.FindChild("Canvas/MPBar/Slider").GetComponent<Slider>();
            HPBar = transform.FindChild("Canvas/HPBar").gameObject;
            MPBar = transform.FindChild("Canvas/MPBar").gameObject;
            skAnim = this.gameObject.GetComponent<SkeletonAnimation>();
            Grade = transform.FindChild("Canvas/Grade").gameObject;
            selfPlayerDataAsset = this.gameObject.GetComponent<SkeletonAnimation>().SkeletonDataAsset;
            selfPlayerDataAssetSkinName = this.gameObject.GetComponent<SkeletonAnimation>().initialSkinName;
            playerName = transform.FindChild("Canvas/Text-Name").GetComponent<Text>();
            area = transform.FindChild("Canvas/Text-Area").GetComponent<Text>();
            HintHub = transform.FindChild("Canvas/HintHub").gameObject;
            huntHubText = transform.FindChild("Canvas/HintHub/Text-HintHub").GetComponent<Text>();
            Status = transform.FindChild("Canvas/Status").GetComponent<Image>();
            Ensign = transform.FindChild("Canvas/EnsignBG/Ensign").GetComponent<Image>();
            StunEffect = transform.FindChild("PlayerEffect/StunEffect").gameObject;
            TearingEffect = transform.FindChild("PlayerEffect/TearingEffect").gameObject;
            BloodingEffect = transform.FindChild("PlayerEffect/BloodingEffect").gameObject;
            EatEffect = transform.FindChild("PlayerEffect/EatEffect").gameObject;
            ReductEffect = transform.FindChild("PlayerEffect/ReductEffect").gameObject;
            bombEffect = transform.FindChild("PlayerEffect/bombEffect").gameObject;
            Shadow = transform.FindChild("PlayerEffect/Shadow").gameObject;
            HintHubIcon = transform.FindChild("Canvas/HintHub/Icon").GetComponent<Image>();
            hintHubDotween = HintHub.GetComponent<DOTweenAnimation>();
            Rember = transform.FindChild("Canvas/Rember").gameObject;
            RemberText = transform.FindChild("Canvas/Rember/Rember-Text").GetComponent<Text>();
            BlindPotion = transform.FindChild("Canvas/BlindPotion").gameObject;
            BlindPotion.SetActive(false);
            seeker = this.gameObject.GetComponent<Seeker>();
            deadSoulDoTween = transform.FindChild("Canvas/DeadSoul").GetComponent<DOTweenAnimation>();
            bananaDoScale = transform.FindChild("Canvas/BananaDoScale").GetComponent<DOTweenAnimation>();
            cobwobDoscale = transform.FindChild("Canvas/CobwibDoScale").GetComponent<DOTweenAnimation>();
            TextReduct = transform.FindChild("Canvas/Buff/Text-Reduct").GetComponent<Text>();
            TextPoisonPotion = transform.FindChild("Canvas/Buff/Text-PoisonPotion").GetComponent<Text>();
            TextReversalPotion = transform.FindChild("Canvas/Buff/Text-ReversalPotion").GetComponent<Text>();
            HpMpBgWhite = transform.FindChild("Canvas/HpMpBgWhite").gameObject;
            Electric = transform.FindChild("PlayerEffect/Electric").gameObject;
            ElectricFlash = transform.FindChild("PlayerEffect/ElectricFlash").gameObject;
            AddSpeedEffect = transform.FindChild("PlayerEffect/AddSpeedEffect").gameObject;
            PS_Smoke_R = transform.FindChild("PlayerEffect/PS_Smoke_R").gameObject;
            Hack = transform.FindChild("PlayerEffect/Hack").gameObject;

            HpMpBg = transform.FindChild("Canvas/HpMpBg").gameObject;

            dialog = transform.FindChild("Canvas/Dialog").gameObject;
            dialogText = dialog.transform.FindChild("DialogText").GetComponent<Text>();
            fkEverything = transform.FindChild("PlayerEffect/FkEverything").gameObject;
            // Only hunt modes resolve the fog image, so HideFogOfWar_Image, ShowFogOfWar_Image and
            // ChangeFogOfWarScale need one of those modes.
            if (gamemode == GameMode.hunt || gamemode == GameMode.huntFriend)
            {
                FogOfWar_Image = transform.FindChild("Canvas/FogOfWar_Image").GetComponent<Image>();
                FogOfWar_Image.gameObject.SetActive(false);
            }
            // Looked up by name through GameUtility.FindDeepChild rather than a fixed path like
            // the lookups above.
            AddExpHintHub = GameUtility.FindDeepChild(gameObject, "AddExphintHub").gameObject;
            PursuerMissLamster = GameUtility.FindDeepChild(gameObject, "PursuerMissLamster").gameObject;
            AddExpHintHubDotween = AddExpHintHub.GetComponent<DOTweenAnimation>();
            PursuerMissLamsterbDotween = PursuerMissLamster.GetComponent<DOTweenAnimation>();
            AddExpHintHub.SetActive(false);
            PursuerMissLamster.SetActive(false);
            // Every optional piece starts hidden here; later show methods turn pieces on, and
            // their scheduled partner methods turn them off.
            ghost.SetActive(false);

            teamNameImage = transform.FindChild("Canvas/TeamName").GetComponent<Image>();
            Hack.SetActive(false);
            Electric.SetActive(false);
            dialog.SetActive(false);
            ElectricFlash.SetActive(false);
            AddSpeedEffect.SetActive(false);
            PS_Smoke_R.SetActive(false);
            TextReduct.enabled = false;
            TextPoisonPotion.enabled = false;
            TextReversalPotion.enabled = false;
            Rember.SetActive(false);
            HintHub.SetActive(false);
            StunEffect.SetActive(false);
            EatEffect.SetActive(false);
            ReductEffect.SetActive(false);
            Status.enabled = false;
            bombEffect.SetActive(false);
            this.deadSoulDoTween.gameObject.SetActive(false);
            this.bananaDoScale.gameObject.SetActive(false);
            this.cobwobDoscale.gameObject.SetActive(false);
            teamNameImage.enabled = false;
            // Besides hiding the marker, HideFkEveryThing stops DynamicPlayerColor and resets the
            // material tint for the faction, which at this point is still the enum default.
            HideFkEveryThing();
            BloodingEffect.gameObject.SetActive(false);
            TearingEffect.gameObject.SetActive(false);
            m_ghostLightSpRenderer = transform.FindChild("PlayerEffect/Light").gameObject.GetComponent<SpriteRenderer>();
            m_ghostLightSpRenderer.gameObject.SetActive(false);

            Polymorph = transform.FindChild("PlayerEffect/Polymorph").gameObject;
            PolymorphImage = Polymorph.GetComponent<SpriteRenderer>();
            Polymorph.SetActive(false);

            meshRenderer = GetComponent<MeshRenderer>();
            m_gameObjectMeshRenderer = gameObject.GetComponent<MeshRenderer>();
            m_ghostHackGoMeshRenderer = ghostHackGO.GetComponent<MeshRenderer>();
            m_electricSpriteRenderer = Electric.GetComponent<SpriteRenderer>();
            m_electricFlashSpriteRenderer = ElectricFlash.GetComponent<SpriteRenderer>();
            m_hackSpriteRenderer = Hack.GetComponent<SpriteRenderer>();
            m_bloodingEffectSpriteRenderer = BloodingEffect.GetComponent<SpriteRenderer>();
            m_tearingEffectSpriteRenderer = TearingEffect.GetComponent<SpriteRenderer>();

            // Attaches the behaviour tree asset for the mode; guidance and any other unlisted mode
            // keep whatever ExternalBehavior the prefab already has.
            switch (gamemode)
            {
                case GameMode.single:
                case GameMode.singleFriend:
                    GetComponent<BehaviorTree>().ExternalBehavior = Resources.Load<ExternalBehavior>("AITree/NewExternalBehavior");
                    break;
                case GameMode.team:
                case GameMode.teamFriend:
                    GetComponent<BehaviorTree>().ExternalBehavior = Resources.Load<ExternalBehavior>("AITree/teamAItree");
                    break;
                case GameMode.hunt:
                    if(GamePlayData.GetInstance().IsNeedGuidanced)
                    {
                        // During the hunt tutorial the guide step picks the scripted tree: step 6
                        // or lower uses beginhunt1, later steps use beginhunt2.
                        if (GamePlayData.GetInstance().PlayerGuideID <= 6)
                        {
                            GetComponent<BehaviorTree>().ExternalBehavior = Resources.Load<ExternalBehavior>("AITree/beginhunt1");
                        }
                        else
                        {
                            GetComponent<BehaviorTree>().ExternalBehavior = Resources.Load<ExternalBehavior>("AITree/beginhunt2");
                        }
                    }
                    else
                    {
                        GetComponent<BehaviorTree>().ExternalBehavior = Resources.Load<ExternalBehavior>("AITree/HuntAITree");
                    }
                    
                    break;
                case GameMode.huntFriend:
                    
                    GetComponent<BehaviorTree>().ExternalBehavior = Resources.Load<ExternalBehavior>("AITree/HuntAITree");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Start runs after Awake and before this object's first Update, so setPlayerInfo,
        /// setPlayerTeam and the photon id must be set between instantiation and the first frame
        /// for initPlayerinfo to use them.
        /// </summary>
        private void Start()
        {
            initPlayerinfo();
        }

        /// <summary>
        /// Adds the ladder badge under Grade only while Grade has no children, so repeated calls
        /// create it once. It uses the local GamePlayData ladder values whichever player this is.
        /// </summary>
        private void initGrade()
        {
            if (Grade.transform.childCount == 0)
            {
                GameObject itemGo = UIResourceManager.getLadderForGrade(GamePlayData.GetInstance().LadderID);

                GameObject item = Instantiate<GameObject>(itemGo);
                item.transform.SetParent(Grade.transform, false);
                item.GetComponent<LadderItem>().Init(GamePlayData.GetInstance().LadderStarNum, GamePlayData.GetInstance().ladderDic[GamePlayData.GetInstance().LadderID].rank_name, 1, false, false, null, false);
            }
        }
        /// <summary>
        /// Generic popup, skipped while dead or polymorphed. It shows and restarts the tween, sets
        /// the text when a Text is given, and after the tween's duration hides the popup, moves it
        /// back to HintHubPos and runs animaFinish. animaFinish is called without a null check, so
        /// callers pass an empty lambda when they need nothing.
        /// </summary>
        public void showHintHub(GameObject HintHub, DOTweenAnimation hintHubDotween, string content, Action animaFinish, Text huntHubText = null)
        {
            if (isDie || GameObjectExtensions.GetActive(Polymorph.gameObject))
            {
                return;
            }
            HintHub.SetActive(true);
            hintHubDotween.DORestart(true);
            if (huntHubText != null)
            {
                huntHubText.text = content;
            }
            // The hide waits for the tween's own duration, so a longer tween keeps the popup up
            // longer with no code change.
            GameUtility.GetInstance().DelayTime(hintHubDotween.duration, () =>
            {
                hideHintHub(HintHub);
                animaFinish();
            });
        }
        private void hideHintHub(GameObject HintHub)
        {
            HintHub.SetActive(false);
            HintHub.transform.localPosition = HintHubPos;
        }
        /// <summary>
        /// e.g. hp 15 shows "HP+15" in the AddExphintHub popup, with no completion work.
        /// </summary>
        public void showAddHpHint(float hp)
        {
            showHintHub(AddExpHintHub, AddExpHintHubDotween, "HP+" + hp, () =>
            {
            }, AddExpHintHub.transform.FindChild("Content").GetComponent<Text>());
        }

        public void showJianRen()
        {
            ShowMissTips();
        }

        private bool isMissTipsPlaying = false;
        /// <summary>
        /// The flag prevents a restart while the tip is playing, but every call schedules its own
        /// hide, so the earliest pending hide ends the tip and clears the flag.
        /// </summary>
        public void ShowMissTips()
        {
            if (!isMissTipsPlaying)
            {
                PursuerMissLamsterbDotween.gameObject.SetActive(true);
                PursuerMissLamsterbDotween.DORestart(false);
                isMissTipsPlaying = true;
            }
            GameUtility.GetInstance().DelayTime(PursuerMissLamsterbDotween.duration, () =>
            {
                PursuerMissLamsterbDotween.gameObject.SetActive(false);
                isMissTipsPlaying = false;
            });
        }
        /// <summary>
        /// Re-reads the mode, fills name, flag, area, bar colours and team badge from playerInfo,
        /// sets the depth offset and, when info exists, fills HP and energy to their maximums. Bar
        /// colour and badge depend on the photon id and team, so both must be set beforehand.
        /// </summary>
        public void initPlayerinfo()
        {
            gamemode = GamePlayData.GetInstance().GetGameMode();
            // Hunt and huntFriend each create playerLevel once through the same guard flag.
            if (gamemode == GameMode.hunt)
            {
                if(!isFirstChangeVisibility)
                {
                    isFirstChangeVisibility = true;
                    playerLevel = new PlayerLevel();
                    playerLevel.init(this);
                }
            }
            if (gamemode == GameMode.huntFriend)
            {
                if (!isFirstChangeVisibility)
                {
                    isFirstChangeVisibility = true;
                    playerLevel = new PlayerLevel();
                    playerLevel.init(this);
                }
            }


            HintHubPos = new Vector3(-23, -252, 0);
            if (playerInfo != null)
            {
                playerName.text = playerInfo.playerName;
                // A country absent from the ensign dictionary is replaced by the fixed default
                // entry, so the ensign lookup below always finds a key; for that default entry the
                // area text shows the region instead of the country.
                if (!GamePlayData.GetInstance().getEnsignDict().ContainsKey(playerInfo.country))
                {
                    playerInfo.country = "中国";
                }
                Ensign.sprite = Resources.Load<GameObject>("Game/ensign/" + GamePlayData.GetInstance().getEnsignDict()[playerInfo.country]).GetComponent<SpriteRenderer>().sprite;

                if ("中国".Equals(playerInfo.country))
                {
                    area.text = playerInfo.region;

                }
                else
                {
                    area.text = playerInfo.country;
                }
            }
            this.photonview = this.gameObject.transform.GetComponent<PhotonView>();
            // A green HP fill marks the player owned by this client; in team modes teammates get
            // yellow below, and everyone else keeps the prefab's fill.
            if (GetPhotonPlayerId() == PhotonNetwork.player.ID)
            {
                hpSlider.transform.FindChild("Fill Area/Fill").GetComponent<Image>().sprite =
                LoadResourceUtils.greenHealthBar;
            }

            if (gamemode == GameMode.team || gamemode == GameMode.teamFriend)
            {
                // A teammate is a player on the local player's team whose id differs from this
                // client's id.
                if (GetPhotonPlayerId() != PhotonNetwork.player.ID && getPlayerTeam() == PlayerManager.getInstance().SetGetSelfTeam)
                {
                    hpSlider.transform.FindChild("Fill Area/Fill").GetComponent<Image>().sprite =
                        LoadResourceUtils.yellowHealthBar;
                }


                teamNameImage.enabled = true;
                if (getPlayerTeam() == Team.left)
                {
                    teamNameImage.sprite = LoadResourceUtils.PlayerTeamAImage;
                }
                else
                {
                    teamNameImage.sprite = LoadResourceUtils.PlayerTeamBImage;
                }
            }

            if (getPlayerInfo() != null)
            {
                initHpSlider();
            }

            if (gamemode == GameMode.guidance)
            {
                area.enabled = false;
                Ensign.enabled = false;
                Image img = Ensign.transform.parent.GetComponent<Image>();
                img.enabled = false;
                HideRember();
            }
            // Depth offset read by updateZ: the photon id itself, or for ids of 1000 and up, id -
            // 1000 + 5, so id 1003 gives 8.
            zIncrement = GetPhotonPlayerId();

            if (GetPhotonPlayerId() >= 1000)
            {
                zIncrement = GetPhotonPlayerId() - 1000 + 5;
            }
            // Skipped without playerInfo; otherwise HP and energy start at the mode maximum plus
            // the role bonus, e.g. a MaxHp of 100 with a bonus of 20 starts at 120.
            if (getPlayerInfo() != null)
            {
                //初始化生命值法力值上限
                setHp(m_gameData.MaxHp+ m_addInitalHp);
                setEnergy(m_gameData.MaxEnergy+ m_addInitalEnergy);
            }
        }

        /// <summary>
        /// Resets the trailing damage value to full. Outside guidance it widens each bar by this
        /// player's maximum relative to the mode's largest possible maximum; guidance keeps both
        /// bars at scale 1.
        /// </summary>
        private void initHpSlider()
        {
            //  每个角色都会取配置表中的数据
            currentDuctHp = m_gameData.MaxHp + m_addInitalHp;
            if (gamemode == GameMode.guidance)
            {
                   HPBar.GetComponent<RectTransform>().localScale =Vector3.one;
                   MPBar.GetComponent<RectTransform>().localScale = Vector3.one;
            }
            else
            {
               // e.g. MaxEnergy 100, bonus 20 and MaxEnergyAll 200 give an x scale of 0.6, so
               // roles with larger bonuses draw longer bars.
               MPBar.GetComponent<RectTransform>().localScale = new Vector3((m_gameData.MaxEnergy + m_addInitalEnergy)
                / m_gameData.MaxEnergyAll, 1, 1);
                Vector2 position = hpSlider.GetComponent<RectTransform>().anchoredPosition;
                // The HP bar follows the same ratio, currentDuctHp over MaxHPAll.
                HPBar.GetComponent<RectTransform>().localScale = new Vector3(currentDuctHp / m_gameData.MaxHPAll,
                1, 1);
            } 
        }

        /// <summary>
        /// Each call replaces the click handler, so only the latest callback runs when the dialog
        /// is tapped; callBack is called without a null check.
        /// </summary>
        public void showDiaLog(string content, System.Action callBack)
        {
            dialog.SetActive(true);
            dialogText.text = content;
            // The click handler hides the dialog before running the callback, so the callback can
            // open a new dialog.
            EventTriggerListener.Get(dialog.transform.FindChild("DialogImage").gameObject).onClick = (GameObject go, int pos) =>
            {
                dialog.SetActive(false);
                callBack();
            };
        }

        /// <summary>
        /// Pooled particles parented by CreateGameParticle carry "PlayerParticle" in their names;
        /// they are deactivated and detached first so destroying the player does not destroy pool
        /// objects. Pending Invokes are cancelled and the tombstone is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject.name.Contains("PlayerParticle"))
                {
                    child.gameObject.SetActive(false);
                    child.SetParent(null);
                }
            }
            // Stops named Invoke callbacks, such as the hide methods, from firing after teardown.
            CancelInvoke();
            Destroy(deathTombstone);

            isDestroyed = true;
        }
        /// <summary>
        /// Shows the eat effect and schedules hideEatEffect one second later; a repeat call does
        /// not cancel the earlier schedule.
        /// </summary>
        public void showEatEffect()
        {
            if (EatEffect != null)
            {
                EatEffect.SetActive(true);
                Invoke("hideEatEffect", 1.0f);
            }
        }
        private void hideEatEffect()
        {
            EatEffect.SetActive(false);
        }

        public void ShowTearingEffect()
        {
            if (TearingEffect != null)
            {
                TearingEffect.SetActive(true);
                Invoke("HideTearingEffect", 1.0f);
            }
        }

        public void HideTearingEffect()
        {
            if (TearingEffect != null)
            {
                TearingEffect.SetActive(false);
            }
        }

        public void ShowBloodingEffect()
        {
            if (BloodingEffect != null)
            {
                BloodingEffect.SetActive(true);
                Invoke("HideBloodeffect", 1.0f);
            }
        }

        public void HideBloodeffect()
        {
            if (BloodingEffect != null)
            {
                BloodingEffect.SetActive(false);
            }
        }
        /// <summary>
        /// Shows the stun mark, forces the idle animation on the body and, if active, on the ghost
        /// body, and schedules hideStunEffect after time seconds. changePursuer cancels that
        /// schedule and ends the stun through relieveStun instead.
        /// </summary>
        public void showStunEffect(float time)
        {
            if (StunEffect != null)
            {
                StunEffect.SetActive(true);
                GetComponent<SkeletonAnimation>().AnimationName = "daiji";
                if (ghostHackGO.activeSelf)
                {
                    ghostHackSkeAnima.AnimationName = "daiji";
                }

                Invoke("hideStunEffect", time);
            }
        }
        public void showbombEffect()
        {
            if (bombEffect != null)
            {
                bombEffect.SetActive(true);
                Invoke("hidebombEffect", 0.5f);
            }
        }
        public void hidebombEffect()
        {
            if (bombEffect != null)
            {
                bombEffect.SetActive(false);
            }
        }
        /// <summary>
        /// Clears isStun and restores the looping run animation if the joystick still reports
        /// movement, so a stun that ends mid-move does not leave the character idling.
        /// </summary>
        public void hideStunEffect()
        {
            isStun = false;
            if (StunEffect != null)
            {
                StunEffect.SetActive(false);
                if (joyStick != null && joyStick.isMoving)
                {
                    if (this.gameObject.GetComponent<SkeletonAnimation>().AnimationName != "pao")
                    {
                        this.gameObject.GetComponent<SkeletonAnimation>().loop = true;
                        this.gameObject.GetComponent<SkeletonAnimation>().AnimationName = "pao";
                    }
                }
            }
        }
        /// <summary>
        /// CancelInvoke first makes the newest call decide when the effect ends: a 5 s call at 0 s
        /// followed by a 1 s call at 2 s ends the effect at 3 s.
        /// </summary>
        public void showReductEffect(float time)
        {
            CancelInvoke("hideReductEffect");
            ReductEffect.SetActive(true);
            Invoke("hideReductEffect", time);
        }
        public void hideReductEffect()
        {
            ReductEffect.SetActive(false);
        }
        /// <summary>
        /// Same restart pattern for each buff label below: the latest duration wins.
        /// </summary>
        public void showBuffReduct(float time)
        {
            CancelInvoke("hideBuffReduct");
            TextReduct.enabled = true;
            Invoke("hideBuffReduct", time);
        }
        public void hideBuffReduct()
        {
            TextReduct.enabled = false;
        }
        public void showBuffPoisonPotion(float time)
        {
            CancelInvoke("hideBuffPoisonPotion");
            TextPoisonPotion.enabled = true;
            Invoke("hideBuffPoisonPotion", time);
        }
        public void hideBuffPoisonPotion()
        {
            TextPoisonPotion.enabled = false;
        }
        public void showBuffReversalPotion(float time)
        {
            CancelInvoke("hideBuffReversalPotion");
            TextReversalPotion.enabled = true;
            Invoke("hideBuffReversalPotion", time);
        }
        public void hideBuffReversalPotion()
        {
            TextReversalPotion.enabled = false;
        }
        /// <summary>
        /// Prop pickup popup, skipped while dead. The icon is loaded from Game/Prop by itemName,
        /// and the label turns red for bufftype 1 and magenta for bufftype 2; any other bufftype
        /// keeps the colour last set. The parameterless hideHintHub closes it 1.5 s later.
        /// </summary>
        public void showHintHub(PropData prop, string name)
        {
            if (isDie)
            {
                return;
            }
            HintHubIcon.sprite = Resources.Load<GameObject>("Game/Prop/" + prop.itemName).GetComponent<SpriteRenderer>().sprite;
            HintHub.SetActive(true);
            hintHubDotween.DORestart(true);
            huntHubText.text = name;
            if (prop.bufftype == 1)
            {
                huntHubText.color = Color.red;
            }
            else if (prop.bufftype == 2)
            {
                huntHubText.color = new Color(1, 0, 1);
            }
            Invoke("hideHintHub", 1.5f);
        }

        /// <summary>
        /// 复活动画播放完成
        /// </summary>
        private void SetDeadSoulEnd()
        {
            // Runs deadSoulDoTween.duration + 0.1 s after ShowDeadSoul. It clears the blind
            // overlay, the soul animation and the ghost body, and for the local player in hunt
            // modes opens the resurrection panel.
            closeBlindPotion();
            deadSoulDoTween.gameObject.SetActive(false);
            ghostHackGO.SetActive(false);

            // Both hunt modes open the same panel.
            if(gamemode == GameMode.hunt&& isSelf)
            {
                HuntGameModePanel.instance.ShowPlayerResurrectionPanel();
            }

            if (gamemode == GameMode.huntFriend && isSelf)
            {
                HuntGameModePanel.instance.ShowPlayerResurrectionPanel();
            }
        }
        /// <summary>
        /// 显示死亡骷髅
        /// </summary>
        public void ShowDeadSoul()
        {
            // Two blocks, which can both run. The first covers the local player in any mode and
            // every player in single, guidance and hunt modes: it plays the soul tween (except in
            // hunt modes) and either shows the local death effects or hides a remote player and
            // leaves a single-mode stone. The second covers team modes and ends in
            // ShowDeathTombstone.
            if (isSelf || gamemode == GameMode.single || gamemode == GameMode.singleFriend || gamemode == GameMode.guidance || gamemode == GameMode.hunt|| gamemode == GameMode.huntFriend)
            {
                // Hunt modes skip the soul tween but still schedule SetDeadSoulEnd below from its
                // duration.
                if(gamemode!=GameMode.hunt && gamemode != GameMode.huntFriend)
                {
                    deadSoulDoTween.gameObject.SetActive(true);
                    deadSoulDoTween.DORestart(false);
                }
                
                // Only the local player keeps its body visible and gets the die particle and the
                // grey camera.
                if (isSelf)
                {
                    meshRenderer.enabled = true;

                    CreateGameParticle(LoadResourceUtils.PlayerDieParticle);
                    //截屏变灰色
                    GameUIManager.instance.SurvivalShowGrayCamera();
                }
                else
                {
                    // Remote players vanish entirely: body, overhead canvas and every effect
                    // child.
                    meshRenderer.enabled = false;
                    canvas.enabled = false;
                    PlayerEffectGoCreate.SetActive(false);
                    //用于单机死亡
                    createSingleModeDeadStone();
                }
                ghostHackGO.SetActive(false);
                // Scheduled with Invoke, so OnDestroy's CancelInvoke stops it.
                Invoke("SetDeadSoulEnd", deadSoulDoTween.duration + 0.1f);
            }

            // In team modes a revivable tombstone replaces the body.
            if (gamemode == GameMode.team || gamemode == GameMode.teamFriend)
            {
                //创建死亡粒子
                CreateGameParticle(LoadResourceUtils.PlayerDieParticle);
                // The local player sees the soul tween before its tombstone appears; others get
                // the tombstone at once.
                if (isSelf)
                {
                    deadSoulDoTween.gameObject.SetActive(true);
                    deadSoulDoTween.DORestart(false);
                    GameUtility.GetInstance().DelayTime(deadSoulDoTween.duration + 0.1f, () =>
                    {
                        deadSoulDoTween.gameObject.SetActive(false);
                        ShowDeathTombstone();
                    });
                }
                else
                {
                    ShowDeathTombstone();
                }
            }
        }

        /// <summary>
        /// The energy bar is shown for the local player in every mode and for everyone outside hunt
        /// modes; in hunt modes other players' energy stays hidden.
        /// </summary>
        private void showMpBar()
        {
            if (isSelf || (gamemode != GameMode.hunt && gamemode != GameMode.huntFriend))
            {
                mpSlider.gameObject.transform.parent.gameObject.SetActive(true);
                mpSlider.gameObject.SetActive(true);
            }
            else
            {
                mpSlider.gameObject.transform.parent.gameObject.SetActive(false);
                mpSlider.gameObject.SetActive(false);
            }

        }

        private void hideMpBar()
        {
            mpSlider.gameObject.transform.parent.gameObject.SetActive(false);
            mpSlider.gameObject.SetActive(false);

        }

        /// <summary>
        /// Brings a dead player back into view: reactivates the object, restores the overhead UI,
        /// shows the ghost body or the human body by faction, and only deactivates the tombstone,
        /// whereas HideDeathTombstone destroys it.
        /// </summary>
        public void DestroyDeathTombStone()
        {
            gameObject.SetActive(true);

            // A polymorphed player keeps its body hidden so the disguise stays the only thing
            // visible.
            if (!Polymorph.activeSelf)
            {
                meshRenderer.enabled = true;
            }
            HPBar.SetActive(true);
            area.enabled = true;
            Ensign.transform.parent.gameObject.SetActive(true);
            Shadow.SetActive(true);
            m_ghostLightSpRenderer.gameObject.SetActive(false);
            // Pursuers show the ghost body and status icon in place of the human body.
            if (GetFaction() == Faction.pursuer)
            {
                ghostHackGO.SetActive(true);
                meshRenderer.enabled = false;
                Status.enabled = true;
            }
            else
            {
                ghostHackGO.SetActive(false);
                if (!Polymorph.activeSelf)
                {
                    meshRenderer.enabled = true;
                }
                Status.enabled = false;
            }

            playerName.enabled = true;
            HpMpBg.SetActive(true);
            canvas.enabled = true;
            hpSlider.gameObject.SetActive(true);
            showMpBar();
            if (deathTombstone != null)
            {
                deathTombstone.gameObject.SetActive(false);
            }

        }

        GameObject particle;
        /// <summary>
        /// Spawns the effect from the shared pool, tags its name with "PlayerParticle" so OnDestroy
        /// can detach it, and despawns it after the first child's ParticleSystem duration, then
        /// runs callBack. For the local player and in team modes it is parented and sorted on top;
        /// otherwise it is parented 2 units up, or with isSingleDie placed at the player's world
        /// position without reparenting.
        /// </summary>
        public void CreateGameParticle(GameObject particles, bool isSingleDie = false, System.Action callBack = null)
        {
            particle = GameManager.getInstance().getSpawnPool().Spawn(particles).gameObject;
            particle.transform.localScale = Vector3.one;
            particle.transform.localEulerAngles = Vector3.zero;

            // The check stops a reused pool object from collecting the suffix twice.
            if (!particle.gameObject.name.Contains("PlayerParticle"))
            {
                particle.gameObject.name += "PlayerParticle";
            }
            if (isSelf || gamemode == GameMode.team || gamemode == GameMode.teamFriend)
            {
                particle.transform.SetParent(this.transform, false);
                particle.gameObject.GetComponent<Renderer>().sortingOrder = 9995;
                foreach (Transform child in particle.transform)
                {
                    // Children named text_image sort above the rest (9999 against 9995) and sit
                    // further toward negative z (-10 against -5), so text stays over the burst.
                    if (child.name.ToLower().Contains("text_image"))
                    {
                        child.gameObject.GetComponent<Renderer>().sortingOrder = 9999;
                        child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, -10);

                    }
                    else
                    {
                        child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, -5);
                        child.gameObject.GetComponent<Renderer>().sortingOrder = 9995;

                    }
                }

            }
            else
            {
                // isSingleDie leaves the particle where the player died, so it stays there when
                // the player object is deactivated or moves.
                if (!isSingleDie)
                {
                    particle.transform.SetParent(this.transform, false);
                    particle.transform.localPosition = new Vector3(0, 2, 0);
                }
                else
                {
                    particle.transform.position = this.transform.position;
                }
            }
            // Copied to a local because the particle field is overwritten by the next spawn; the
            // delayed despawn must release this spawn, not the latest one.
            GameObject spawnedParticle = particle;
            // The lifetime comes from the first child's ParticleSystem, so every prefab passed
            // here needs one there.
            GameUtility.GetInstance().DelayTime(particle.transform.GetChild(0).GetComponent<ParticleSystem>().duration, () =>
            {
                if (callBack != null)
                    callBack();
                GameManager.getInstance().getSpawnPool().Despawn(spawnedParticle.transform);
            });
        }

        /// <summary>
        /// Teammates of the local player get the animated DeadWaitForResume prefab and opponents
        /// the Opposite one. The stone sorts at the player's tile index, carries team and photon id
        /// for the revive triggers, and is parented to the player so it follows it.
        /// </summary>
        private void InstantiateDeathTombstone()
        {
            if (getPlayerTeam() == PlayerManager.getInstance().SetGetSelfTeam)
            {
                GameObject go1 = Resources.Load<GameObject>("Map/DeadWaitForResume");
                deathTombstone = Instantiate<GameObject>(go1);
                deathTombstone.transform.localScale = go1.transform.localScale;
                deathTombstone.transform.localEulerAngles = Vector3.zero;
                DOTweenAnimation anim = deathTombstone.transform.GetChild(0).transform.GetComponent<DOTweenAnimation>();
                anim.DOPlay();
                // When the tombstone's tween completes, the player's first child is set to scale
                // 1.24.
                anim.tween.OnComplete(() =>
                {
                    transform.GetChild(0).transform.localScale = new Vector3(1.24f, 1.24f, 1.24f);
                });
           
            }
            else
            {
                GameObject go2 = Resources.Load<GameObject>("Map/DeadWaitForResumeOpposite");
                deathTombstone = Instantiate<GameObject>(go2);
                deathTombstone.transform.localScale = go2.transform.localScale;
                deathTombstone.transform.localEulerAngles = Vector3.zero;
            }

            MapUtils.MapPos mapPos = MapUtils.calculatePlayerTiledMapPosition(this);
            // Tile index is x + y * map width; tile (3, 5) on a 20-wide map gives sorting order
            // 103, so each row draws over the rows before it.
            int playerSortingOrderIndex = (int)(mapPos.x + mapPos.y * MapUtils.getMapData().width);
            playerBeforeDeathIndex = playerSortingOrderIndex;
            if (joyStick != null)
            {
                joyStick.setTransformation();
            }
            deathTombstone.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = playerBeforeDeathIndex;
            // Adds the Prop component that the revive triggers call ActiviteDeathStone and
            // LeaveActiviteDeathStone on.
            deathTombstone.AddComponent<Prop>();
            deathTombstone.GetComponent<DeadWaitForResume>().deathStoneTeam = getPlayerTeam();
            deathTombstone.GetComponent<DeadWaitForResume>().playerPhotonId = getPhotonPlayerId();
            // worldPositionStays false places the stone at its prefab local position relative to
            // the player, using the scale already copied from the prefab.
            deathTombstone.transform.SetParent(this.transform,false);
        }

        /// <summary>
        /// Single-mode stone: left unparented at the player's position, sorted by tile index,
        /// labelled with the player's name, with the die particle placed at the same spot.
        /// </summary>
        private void createSingleModeDeadStone()
        {
            deathTombstone = Instantiate<GameObject>(Resources.Load<GameObject>("Map/DeadWaitSingleMode"));
            deathTombstone.transform.localScale = Resources.Load<GameObject>("Map/DeadWaitSingleMode").transform.localScale; ;
            deathTombstone.transform.localEulerAngles = Vector3.zero;
            deathTombstone.transform.position = this.transform.position;
            MapUtils.MapPos mapPos = MapUtils.calculatePlayerTiledMapPosition(this);
            int playerSortingOrderIndex = (int)(mapPos.x + mapPos.y * MapUtils.getMapData().width);
            deathTombstone.transform.FindChild("DeadWaitForSprite").GetComponent<SpriteRenderer>().sortingOrder = playerSortingOrderIndex;
            GameUtility.FindDeepChild<Text>(deathTombstone, "Text-NickName").text = playerInfo.playerName;
            CreateGameParticle(LoadResourceUtils.PlayerDieParticle, true);
        }
        /// <summary>
        /// 团队显示墓碑
        /// </summary>
        public void ShowDeathTombstone()
        {
            // Flag that resetTransformation and resetelectricFlash check so they do not show the
            // body while the tombstone stands.
            isShowDeadStone = true;
            
            meshRenderer.enabled = false;
            HPBar.SetActive(false);
            canvas.enabled = false;
            hideMpBar();
            area.enabled = false;
            Ensign.transform.parent.gameObject.SetActive(false);
            Shadow.SetActive(false);
            m_ghostLightSpRenderer.gameObject.SetActive(false);
            Status.enabled = false;
            playerName.enabled = false;
            HpMpBg.SetActive(false);
            HpMpBgWhite.SetActive(false);
            hpSlider.gameObject.SetActive(false);
            ghostHackGO.SetActive(false);

            isDeadAnimationNotEnd = false;
            deadSoulDoTween.gameObject.SetActive(false);

            // The player keeps moving as a tombstone, at the mode's GraveSpeed.
            setSpeed(m_gameData.GraveSpeed);
            HideRember();
            InstantiateDeathTombstone();
            // Squashes x to 0.5 and keeps y and z.
            transform.localScale = new Vector3(0.5f, transform.localScale.y, transform.localScale.z);
        }

        /// <summary>
        /// True between ShowDeathTombstone and HideDeathTombstone.
        /// </summary>
        private bool isShowDeadStone;

        /// <summary>
        /// 隐藏死亡的墓碑
        /// </summary>
        public void HideDeathTombstone()
        {
            // Revive path. It destroys the tombstone, clearing isDownZero only when one existed,
            // resets the joystick and restores speed. Unless polymorphed, it then restores the
            // overhead UI, makes the player a lamster and starts the invincibility flash for
            // ReviveInvincibleTime.
            isShowDeadStone = false;
            if (deathTombstone != null)
            {
                Destroy(deathTombstone);
                isDownZero = false;
            }
            if (joyStick != null)
            {
                joyStick.resetTransformation();
            }
            // The canvas x scale takes the same sign as the body's x scale, so the overhead UI
            // follows the current facing.
            if (transform.localScale.x > 0)
            {
                canvas.transform.localScale = new Vector3(Mathf.Abs(canvas.transform.localScale.x), canvas.transform.localScale.y, 1);
            }
            else
            {
                canvas.transform.localScale = new Vector3(-Mathf.Abs(canvas.transform.localScale.x), canvas.transform.localScale.y, 1);
            }
            // Ids of 1000 and up while guidance is needed use the guidance AI fast speed; everyone
            // else gets the mode's fast speed.
            if (GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
            {
                setSpeed(m_gameData.GuidanceAIFastSpeed);
            }
            else
            {
                setSpeed(m_gameData.getFastSpeed());
            }

            // A polymorphed revival skips the visual restore and the faction reset, so the
            // disguise stays until resetTransformation.
            if (!Polymorph.activeSelf)
            {
                gameObject.SetActive(true);
                showRemberTeamMode();
                if (!Polymorph.activeSelf)
                {
                    meshRenderer.enabled = true;
                }
                HPBar.SetActive(true);


                HpMpBgWhite.SetActive(true);
                area.enabled = true;
                showMpBar();
                Ensign.transform.parent.gameObject.SetActive(true);
                Shadow.SetActive(true);

                m_ghostLightSpRenderer.gameObject.SetActive(false);
                Status.enabled = true;
                playerName.enabled = true;
                HpMpBg.SetActive(true);
                // The team badge comes back in every mode except survival and the two hunt modes.
                if (gamemode != GameMode.survival && gamemode != GameMode.hunt && gamemode != GameMode.huntFriend)
                {
                    teamNameImage.enabled = true;
                }

                canvas.enabled = true;
                // Revived players always return as lamsters; SetFaction also resets any
                // transformation and restarts the skin change.
                SetFaction(Faction.lamster, 0, 0);
                hpSlider.gameObject.SetActive(true);

                // Stopping first keeps a single copy of the flash running; coroutines started by
                // name can be stopped by the same name.
                StopCoroutine("DynamicPlayerColor");
                StartCoroutine("DynamicPlayerColor");
                fkEverything.gameObject.SetActive(true);
                // HideFkEveryThing ends the flash and restores the normal tint.
                Invoke("HideFkEveryThing", m_gameData.ReviveInvincibleTime);



            }
        }

        private float startColorNum;
        private float targetColorNum;
        /// <summary>
        /// Lowest channel value, on a 0 to 255 scale, that the invincibility flash dims to.
        /// </summary>
        public float minColorNum = 120;
        private bool isMinus = false;

        /// <summary>
        /// Starts the invincibility marker and flash, for InitialInvincibleTime at game start or
        /// ReviveInvincibleTime otherwise.
        /// </summary>
        public void fkEverythingFaction(bool isStartGame)
        {
            float time;
            if (isStartGame)
            {
                time = m_gameData.InitialInvincibleTime;
            }
            else
            {
                time = m_gameData.ReviveInvincibleTime;
            }

            fkEverything.gameObject.SetActive(true);
            // Restarting the flash by name keeps a single copy running, and the Invoke below
            // schedules its end.
            StopCoroutine("DynamicPlayerColor");
            StartCoroutine("DynamicPlayerColor");

            Invoke("HideFkEveryThing", time);
        }

        /// <summary>
        /// Pulses every body material between 255 and minColorNum at colorChangeSpeed units per
        /// second. At 1000 per second and 60 fps each frame moves about 16.7, so going from 255 to
        /// 120 takes roughly 8 frames. fkEverythingFaction and HideDeathTombstone start it;
        /// HideFkEveryThing stops it.
        /// </summary>
        private IEnumerator DynamicPlayerColor()
        {
            startColorNum = 255;
            targetColorNum = minColorNum;
            isMinus = true;
            float middle = startColorNum;
            while (true)//动态改变无敌时间玩家的颜色
            {
                if (isMinus)
                {
                    middle = middle - colorChangeSpeed * Time.deltaTime;
                }
                else
                {
                    middle = middle + colorChangeSpeed * Time.deltaTime;
                }

                foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                {
                    // Grey level and alpha move together, with alpha 10 units higher: middle 120
                    // gives colour 0.47 and alpha about 0.51.
                    mat.SetColor("_Color", new Color(middle / 255, middle / 255, middle / 255, (middle + 10) / 255));
                }
                // At either bound it clamps middle to the bound just crossed and reverses
                // direction.
                if (middle <= minColorNum || middle >= 255)
                {
                    float middleNum = startColorNum;
                    startColorNum = targetColorNum;
                    targetColorNum = middleNum;
                    isMinus = !isMinus;
                    middle = isMinus ? 255 : minColorNum;
                }
                // One step per rendered frame.
                yield return 0;
            }
        }

        private float ductHp;
        /// <summary>
        /// Stops the flash and sets the tint for the current look: dimmed while hidden and white
        /// otherwise. Lamsters and the zero faction value are tinted on the body, every other
        /// faction on the ghost body. The marker is then hidden.
        /// </summary>
        public void HideFkEveryThing()
        {
            StopCoroutine("DynamicPlayerColor");
            if (isHide)
            {
                // (int)GetFaction() == 0 treats the enum's zero value like a lamster.
                if (GetFaction() == Faction.lamster || (int)GetFaction() == 0)
                {
                    foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                    {
                        mat.SetColor("_Color", new Color(114f / 255f, 108f / 255f, 108f / 255f, 200f / 255f)); ;
                    }
                }
                else
                {
                    foreach (Material mat in ghostHackGO.gameObject.GetComponent<Renderer>().materials)
                    {
                        mat.SetColor("_Color", new Color(114f / 255f, 108f / 255f, 108f / 255f, 200f / 255f)); ;
                    }
                }
            }
            else
            {
                if (GetFaction() == Faction.lamster || (int)GetFaction() == 0)
                {
                    foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                    {
                        mat.SetColor("_Color", Color.white); ;
                    }
                }
                else
                {
                    foreach (Material mat in ghostHackGO.gameObject.GetComponent<Renderer>().materials)
                    {
                        mat.SetColor("_Color", Color.white); ;
                    }
                }
            }

            fkEverything.gameObject.SetActive(false);
        }


        /// <summary>
        /// Plays the banana tween and hides it 0.1 s after its duration; ShowCobwobDoscale does the
        /// same with the cobweb tween.
        /// </summary>
        public void ShowBanansDoscale()
        {
            this.bananaDoScale.gameObject.SetActive(true);
            bananaDoScale.DORestart(false);
            GameUtility.GetInstance().DelayTime(this.bananaDoScale. duration + 0.1f, () =>
            {
                this.bananaDoScale.gameObject.SetActive(false);
            });
        }

        public void ShowCobwobDoscale()
        {
            this.cobwobDoscale.gameObject.SetActive(true);
            cobwobDoscale.DORestart(false);
            GameUtility.GetInstance().DelayTime(this.cobwobDoscale. duration + 0.1f, () =>
            {
                this.cobwobDoscale.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Parameterless hide for the prop popup, invoked by name 1.5 s after showHintHub(PropData,
        /// string).
        /// </summary>
        private void hideHintHub()
        {
            HintHub.SetActive(false);
            HintHub.transform.localPosition = HintHubPos;
        }

        /// <summary>
        /// Called from Update for pursuers. It acts only in ghost form and after the first skin
        /// change has finished (index &gt; 0). While checkLamster(this, 2) returns a player it
        /// swaps idle and run to their "2" variants, and swaps back when it returns none.
        /// </summary>
        private void checkNearplayer()
        {
            if (isGhosthack && index > 0)
            {
                Player player = FindTargerManager.checkLamster(this, 2) as Player;
                if (player != null)
                {
                    if (ghostHackSkeAnima.AnimationName == "daiji")
                    {
                        ghostHackSkeAnima.AnimationName = "daiji2";
                    }
                    else if (ghostHackSkeAnima.AnimationName == "pao")
                    {
                        ghostHackSkeAnima.AnimationName = "pao2";
                    }
                    ghostHackSkeAnima.loop = true;
                }
                else
                {
                    if (ghostHackSkeAnima.AnimationName == "daiji2")
                    {
                        ghostHackSkeAnima.AnimationName = "daiji";
                    }
                    else if (ghostHackSkeAnima.AnimationName == "pao2")
                    {
                        ghostHackSkeAnima.AnimationName = "pao";
                    }
                }
            }
        }

        /// <summary>
        /// Per-frame order: near-lamster animation, HP bar and trailing bar, energy bar, death
        /// poll, local draw order, cloaking, visibility of the other players, pursuer grid
        /// blocking, pursuer depth jitter and the hunt-mode death hiding.
        /// </summary>
        void Update()
        {
            if (GetFaction() == Faction.pursuer)
            {
                checkNearplayer();
            }
            if (hpSlider != null)
            {
                // e.g. hp 60 against 100 + 20 gives a slider value of 0.5; ductHp copies hp so the
                // trailing bar knows where to stop.
                hpSlider.value = (this.hp) / (m_gameData.MaxHp+ m_addInitalHp);
                ductHp = hp;
            }
            // The trailing bar drains 20 percent of max HP per second until it reaches hp, 24 HP
            // per second for a 120 maximum, while its fill drops 0.2 per second.
            if (currentDuctHp > ductHp && hpBGSlider != null)
            {
                currentDuctHp -= (m_gameData.MaxHp + m_addInitalHp) / 100 * Time.deltaTime * 20;
                hpBGSlider.fillAmount -= ((float)0.01) * Time.deltaTime * 20;
            }


            
            if (mpSlider != null && mpSlider.enabled)
            {
                mpSlider.value = (this.energy) / (m_gameData.MaxEnergy + m_addInitalEnergy);
            }

            // Death is found by polling hp rather than inside setHp, and only while the game
            // reports running; playerDie guards repeats with isDie.
            if (hp <= 0 && GameManager.getInstance().CheckGameIsRun())
            {
                playerDie();
            }

            // The local player sets its own draw order here; other players get theirs through
            // showPlayer from playerHideShowStatus.
            if (isSelf)
            {
                playerSortIndex();
            }
            // Skill 7 cloaking: a new random hideNum each frame keeps the player hidden from
            // everyone, since no other player can hold the same number for long, and updateColor
            // applies the dimmed tint.
            if (isUseTransCloaking)
            {
                isHide = true;
                hideNum = UnityEngine.Random.Range(0, int.MaxValue);
                updateColor();
            }
            // Does nothing unless this is the local player.
            playerHideShowStatus();
            pursuerAroundObs();

            // Pursuers get a new z every frame.
            if (GetFaction() == Faction.pursuer)
            {
                updateZ();
            }

            // In hunt modes a dead player's body, ghost body and light are forced off every frame,
            // so anything that turns them back on is undone on the next Update.
            if (gamemode == GameMode.hunt || gamemode == GameMode.huntFriend)
            {
                if(isDie)
                {
                    if (meshRenderer.enabled)
                    {
                        meshRenderer.enabled = false;
                    }
                    if (ghostHackGO.activeSelf)
                    {
                        ghostHackGO.SetActive(false);
                    }
                    if (m_ghostLightSpRenderer.enabled)
                    {
                        m_ghostLightSpRenderer.enabled = false;
                    }
                    
                }
            }
        }


        /// <summary>
        /// Jitters the pursuer's z from zIncrement; with offset 8 the z is 9/42 or 10/42, because
        /// Random.Range with int arguments excludes the upper bound.
        /// </summary>
        private void updateZ()
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, (UnityEngine.Random.Range(1, 3) + zIncrement) / 42f);
        }


        /// <summary>
        /// 影响迷失点属性
        /// </summary>
        private void pursuerAroundObs()
        {
            // Rewrites the shared A* grid for each pursuer each frame: restore every node from
            // MapUtils.MapNodes, block the pursuer's 3x3 cells, reopen cells other players stand
            // on, then re-block every node MapNodes marks unwalkable. Each pursuer's pass starts
            // by restoring, so the grid holds the block of whichever pursuer ran last;
            // AISearchPath reruns it for itself before searching.
            if (gamemode != GameMode.guidance)
            {
                if (GetFaction() == Faction.pursuer)
                {
                    // Restores the whole grid to the base walkability before blocking.
                    for (int i = 0; i < MapUtils.MapNodes.Length; i++)
                    {
                        MapUtils.gridGraph.nodes[i].Walkable = MapUtils.MapNodes[i];
                    }
                    // tilePos2Index and currentMapIndexToFindIndex turn the tile position into the
                    // grid node index; the offsets below assume rows of map width.
                    int playerIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(MapUtils.calculatePlayerTiledMapPosition(this)));

                    // Neighbours are ±1 along the row and ±width for the rows above and below;
                    // index 103 on a 20-wide map blocks 82 to 84, 102 to 104 and 122 to 124.
                    MapUtils.gridGraph.nodes[playerIndex].Walkable = false;

                    MapUtils.gridGraph.nodes[playerIndex + 1].Walkable = false;
                    MapUtils.gridGraph.nodes[playerIndex - 1].Walkable = false;
                    MapUtils.gridGraph.nodes[playerIndex - (int)MapUtils.getMapData().width].Walkable = false;
                    MapUtils.gridGraph.nodes[playerIndex - (int)MapUtils.getMapData().width - 1].Walkable = false;
                    MapUtils.gridGraph.nodes[playerIndex - (int)MapUtils.getMapData().width + 1].Walkable = false;
                    MapUtils.gridGraph.nodes[playerIndex + (int)MapUtils.getMapData().width].Walkable = false;
                    MapUtils.gridGraph.nodes[playerIndex + (int)MapUtils.getMapData().width - 1].Walkable = false;
                    MapUtils.gridGraph.nodes[playerIndex + (int)MapUtils.getMapData().width + 1].Walkable = false;

                    // Other players must not be fenced in by this block, so cells they occupy are
                    // reopened.
                    foreach (KeyValuePair<int, Player> p in PlayerManager.getInstance().getPlayers())
                    {
                        if (p.Value.GetPhotonPlayerId() != GetPhotonPlayerId() && p.Value.gameObject != null)
                        {
                            int otherIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index((MapUtils.calculatePlayerTiledMapPosition(p.Value))));
                            // A player on the pursuer's own cell reopens the whole block; a player
                            // on one neighbour reopens only that cell.
                            if (otherIndex == playerIndex)
                            {
                                resetpursuerObs(playerIndex);
                            }
                            if (otherIndex == playerIndex + 1)
                            {
                                MapUtils.gridGraph.nodes[playerIndex + 1].Walkable = true;
                            }
                            if (otherIndex == playerIndex - 1)
                            {
                                MapUtils.gridGraph.nodes[playerIndex - 1].Walkable = true;
                            }
                            if (otherIndex == playerIndex - (int)MapUtils.getMapData().width)
                            {
                                MapUtils.gridGraph.nodes[playerIndex - (int)MapUtils.getMapData().width].Walkable = true;
                            }
                            if (otherIndex == playerIndex - (int)MapUtils.getMapData().width - 1)
                            {
                                MapUtils.gridGraph.nodes[playerIndex - (int)MapUtils.getMapData().width - 1].Walkable = true;
                            }
                            if (otherIndex == playerIndex - (int)MapUtils.getMapData().width + 1)
                            {
                                MapUtils.gridGraph.nodes[playerIndex - (int)MapUtils.getMapData().width + 1].Walkable = true;
                            }
                            if (otherIndex == playerIndex + (int)MapUtils.getMapData().width)
                            {
                                MapUtils.gridGraph.nodes[playerIndex + (int)MapUtils.getMapData().width].Walkable = true;
                            }
                            if (otherIndex == playerIndex + (int)MapUtils.getMapData().width - 1)
                            {
                                MapUtils.gridGraph.nodes[playerIndex + (int)MapUtils.getMapData().width - 1].Walkable = true;
                            }
                            if (otherIndex == playerIndex + (int)MapUtils.getMapData().width + 1)
                            {
                                MapUtils.gridGraph.nodes[playerIndex + (int)MapUtils.getMapData().width + 1].Walkable = true;
                            }
                        }
                    }

                    // The final pass keeps permanent obstacles blocked even where the reopen steps
                    // set them walkable.
                    for (int i = 0; i < MapUtils.MapNodes.Length; i++)
                    {
                        if (!MapUtils.MapNodes[i])
                        {
                            MapUtils.gridGraph.nodes[i].Walkable = MapUtils.MapNodes[i];
                        }
                    }
                }
            }
        }

        //  恢复挖光不能行走的节点
        private void resetpursuerObs(int playerIndex)
        {
            // Reopens the pursuer's cell and its eight neighbours, using the same offsets as the
            // blocking pass.
            MapUtils.gridGraph.nodes[playerIndex].Walkable = true;
            MapUtils.gridGraph.nodes[playerIndex + 1].Walkable = true;
            MapUtils.gridGraph.nodes[playerIndex - 1].Walkable = true;
            MapUtils.gridGraph.nodes[playerIndex - (int)MapUtils.getMapData().width].Walkable = true;
            MapUtils.gridGraph.nodes[playerIndex - (int)MapUtils.getMapData().width - 1].Walkable = true;
            MapUtils.gridGraph.nodes[playerIndex - (int)MapUtils.getMapData().width + 1].Walkable = true;
            MapUtils.gridGraph.nodes[playerIndex + (int)MapUtils.getMapData().width].Walkable = true;
            MapUtils.gridGraph.nodes[playerIndex + (int)MapUtils.getMapData().width - 1].Walkable = true;
            MapUtils.gridGraph.nodes[playerIndex + (int)MapUtils.getMapData().width + 1].Walkable = true;
        }


        /// <summary>
        /// The tile index x + y * width is applied to the body, light, disguise, active effects and
        /// tombstone. The ghost body sorts one above, except for a lamster whose fade alpha is
        /// under 0.3, where it sorts one below. An open dialog puts the body at 32767, the top of
        /// Unity's sorting-order range.
        /// </summary>
        private void playerSortIndex()
        {
            MapUtils.MapPos mapPos = MapUtils.calculatePlayerTiledMapPosition(this);
            int playerSortingOrderIndex = (int)(mapPos.x + mapPos.y * MapUtils.getMapData().width);
            m_gameObjectMeshRenderer.sortingOrder = playerSortingOrderIndex;


            m_ghostLightSpRenderer.sortingOrder = playerSortingOrderIndex;

            // Only an active ghost body needs its order.
            if (ghostHackGO.activeSelf)
            {
                if (GetFaction() == Faction.lamster)
                {
                    // During a lamster's fade the ghost body drops behind the body once
                    // lamToPurAlp falls under 0.3.
                    if (lamToPurAlp >= 0.3f)
                    {
                        m_ghostHackGoMeshRenderer.sortingOrder = playerSortingOrderIndex + 1;
                    }
                    else
                    {
                        m_ghostHackGoMeshRenderer.sortingOrder = playerSortingOrderIndex - 1;
                    }
                }
                else
                {
                    m_ghostHackGoMeshRenderer.sortingOrder = playerSortingOrderIndex + 1;
                }
            }



            if (GameObjectExtensions.GetActive(Polymorph))
            {
                PolymorphImage.sortingOrder = playerSortingOrderIndex;
            }

            if (Electric.activeSelf)
            {
                m_electricSpriteRenderer.sortingOrder = playerSortingOrderIndex;
            }
            if (ElectricFlash.activeSelf)
            {
                m_electricFlashSpriteRenderer.sortingOrder = playerSortingOrderIndex;
            }
            if (Hack.activeSelf)
            {
                m_hackSpriteRenderer.sortingOrder = playerSortingOrderIndex;
            }

            if (BloodingEffect.activeSelf)
            {
                m_bloodingEffectSpriteRenderer.sortingOrder = playerSortingOrderIndex;
            }
            if (TearingEffect.activeSelf)
            {
                m_tearingEffectSpriteRenderer.sortingOrder = playerSortingOrderIndex;
            }

            // The tombstone and both wound effects copy the body's facing by matching the sign of
            // its x scale; their z scale is set to 0.
            if (deathTombstone != null && deathTombstone.activeSelf)
            {
                deathTombstone.GetComponentInChildren<SpriteRenderer>().sortingOrder = playerSortingOrderIndex;
                if (transform.localScale.x < 0)
                {
                    deathTombstone.transform.localScale = new Vector3(-Mathf.Abs(deathTombstone.transform.localScale.x), deathTombstone.transform.localScale.y, 0);
                }
                else
                {
                    deathTombstone.transform.localScale = new Vector3(Mathf.Abs(deathTombstone.transform.localScale.x), deathTombstone.transform.localScale.y, 0);
                }
            }

            if (BloodingEffect.gameObject.activeSelf)
            {
                if (transform.localScale.x < 0)
                {
                    BloodingEffect.transform.localScale = new Vector3(-Mathf.Abs(BloodingEffect.transform.localScale.x), BloodingEffect.transform.localScale.y, 0);
                }
                else
                {
                    BloodingEffect.transform.localScale = new Vector3(Mathf.Abs(BloodingEffect.transform.localScale.x), BloodingEffect.transform.localScale.y, 0);
                }
            }

            if (TearingEffect.gameObject.activeSelf)
            {
                if (transform.localScale.x < 0)
                {
                    TearingEffect.transform.localScale = new Vector3(-Mathf.Abs(TearingEffect.transform.localScale.x), TearingEffect.transform.localScale.y, 0);
                }
                else
                {
                    TearingEffect.transform.localScale = new Vector3(Mathf.Abs(TearingEffect.transform.localScale.x), TearingEffect.transform.localScale.y, 0);
                }
            }


            // Set last so the dialog's lift overrides the tile-based order.
            if (dialog.activeSelf)
            {
                m_gameObjectMeshRenderer.sortingOrder = 32767;
            }
        }

        /// <summary>
        /// Set by hidePlayer and cleared by showPlayer.
        /// </summary>
        public bool Hide;

        /// <summary>
        /// Makes this player visible again; it returns early once destroyed, while down, or when
        /// the game is not running, so a downed player's state is left as it is.
        /// </summary>
        public void showPlayer()
        {
            if (isDestroyed || isDownZero || !GameManager.getInstance().CheckGameIsRun())
            {
                return;
            }
            Hide = false;
            gameObject.SetActive(true);
            canvas.enabled = true;
            // Recomputes draw order, because hidePlayer pushed the renderers to -1.
            playerSortIndex();
            StunEffect.GetComponent<SpriteRenderer>().enabled = true;
            EatEffect.GetComponent<SpriteRenderer>().enabled = true;
            ReductEffect.GetComponent<SpriteRenderer>().enabled = true;
            Shadow.GetComponent<SpriteRenderer>().enabled = true;
            m_ghostLightSpRenderer.enabled = true;

        }

        /// <summary>
        /// Hides by pushing sorting orders to -1 and disabling the canvas and effect sprites,
        /// leaving the object active so its scripts and triggers keep running.
        /// </summary>
        public void hidePlayer()
        {
            if (isDestroyed)
            {
                return;
            }

            Hide = true;
            m_gameObjectMeshRenderer.sortingOrder = -1;
            canvas.enabled = false;
            if (ghostHackGO.activeSelf)
            {
                ghostHackGO.GetComponent<MeshRenderer>().sortingOrder = -1;
            }
            StunEffect.GetComponent<SpriteRenderer>().enabled = false;
            EatEffect.GetComponent<SpriteRenderer>().enabled = false;
            ReductEffect.GetComponent<SpriteRenderer>().enabled = false;
            Shadow.GetComponent<SpriteRenderer>().enabled = false;
            m_ghostLightSpRenderer.enabled = false;
            if (GameObjectExtensions.GetActive(Polymorph))
            {
                Polymorph.GetComponent<SpriteRenderer>().sortingOrder = -1;
            }
        }

        /// <summary>
        /// Runs from Update every frame while hp is zero or below. The first call hides a remote
        /// player (the whole object in single modes, only the body elsewhere) and its bars, marks
        /// it dead, and makes it a lamster so the death plays on the human body. In team modes the
        /// body is hidden on every call.
        /// </summary>
        private void playerDie()
        {
            if (!isDie)
            {
                // The local player stays visible for its own death sequence.
                if (!isSelf)
                {
                    if (gamemode == GameMode.single || gamemode == GameMode.singleFriend)
                    {
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        meshRenderer.enabled = false;
                    }
                    HPBar.gameObject.SetActive(false);
                    hpSlider.gameObject.SetActive(false);
                    hideMpBar();
                    HpMpBg.gameObject.SetActive(false);
                }
                isDie = true;
                isDeadAnimationNotEnd = true;
                SetFaction(Faction.lamster, 0, 0);//死亡之后是骷髅，变成人类来演示死亡动画

            }
            if (gamemode == GameMode.team || gamemode == GameMode.teamFriend)
            {
                meshRenderer.enabled = false;
            }

        }


        /// <summary>
        /// Reactivates the object, recolours it and marks it as a ghost.
        /// </summary>
        public void GhostStatus()
        {
            gameObject.SetActive(true);
            updateColor();
            isGhost = true;
        }




        /// <summary>
        /// Marks this as the local player only when a JoyStickScript exists in the scene: links the
        /// stick, sets its target to this position at z -882 and moves the camera there.
        /// </summary>
        public void SetSelfPlayer()
        {
            joyStick = FindObjectOfType<JoyStickScript>();

            if (joyStick != null)
            {
                joyStick.setPlayer(this);
                joyStick.mTragetPos = new Vector3(transform.position.x, transform.position.y, -882);
                Camera.main.transform.position = joyStick.mTragetPos;
                isSelf = true;
            }

            // Runs even without a joystick; in that case it acts only if isSelf was already true.
            WhileInGameFirst();
        }

        private void WhileInGameFirst()
        {
            Debug.LogError("isSelfisSelfisSelfisSelfisSelf" + isSelf);
            if (isSelf)
            {
                Camera.main.transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z);
                this.gameObject.GetComponent<SkeletonAnimation>().loop = true;
                this.gameObject.GetComponent<SkeletonAnimation>().AnimationName = "daiji";
                // In single modes the label over the local player hides after DizzyTime.
                if (gamemode == GameMode.single || gamemode == GameMode.singleFriend)
                {
                    Invoke("HideRember", m_gameData.DizzyTime);
                }
            }
        }

        public void HideRember()
        {
            Rember.SetActive(false);
        }

        /// <summary>
        /// Looks the label up again before showing it with the fixed self text.
        /// </summary>
        public void showRemberMe()
        {
            Rember = transform.FindChild("Canvas/Rember").gameObject;
            RemberText = transform.FindChild("Canvas/Rember/Rember-Text").GetComponent<Text>();
            Rember.SetActive(true);
            RemberText.text = "我";
        }

        /// <summary>
        /// Outside hunt modes, shows the label over the player with teammate, self or enemy text
        /// and colour, judged against the local player's team.
        /// </summary>
        public void showRemberTeamMode()
        {
            if(gamemode!=GameMode.hunt&& gamemode != GameMode.huntFriend)
            {
                Rember = transform.FindChild("Canvas/Rember").gameObject;
                RemberText = transform.FindChild("Canvas/Rember/Rember-Text").GetComponent<Text>();
                Rember.SetActive(true);
                // The teammate text is tested first, and !isSelf keeps the local player out of it.
                if (getPlayerTeam() == PlayerManager.getInstance().SetGetSelfTeam && !isSelf)
                {
                    RemberText.text = "队友";
                    Debug.Log("duiyou");
                    RemberText.color = new Color(255 / 255f, 185 / 255f, 0 / 255f);

                }
                else if (isSelf)
                {
                    RemberText.text = "我";
                    Debug.Log("wo");
                    RemberText.color = new Color(255 / 255f, 185 / 255f, 0 / 255f);
                }
                else if (getPlayerTeam() != PlayerManager.getInstance().SetGetSelfTeam)
                {
                    RemberText.text = "敌人";
                    Debug.Log("diren ");
                    RemberText.color = new Color(255 / 255f, 0 / 255f, 227 / 255f);

                }
            }
        }

        /// <summary>
        /// Leaving a trigger: the owning client reports the exit to the network and to the object,
        /// while other clients only notify the object. Nothing happens while dead.
        /// </summary>
        private void OnTriggerExit2D(Collider2D other)
        {
            if (!isDie)
            {
                // Ownership decides whether the exit is sent to the network.
                if (this.gameObject.transform.GetComponent<PhotonView>().photonView.isMine)
                {
                    if (other.gameObject.tag.Equals("propbox"))
                    {
                        PhotonNetworkManager.leaveProp(photonPlayerId, MapUtils.convertWorldPos2TiledPos(other.gameObject.transform.position));
                        other.GetComponent<Prop>().levealPropBox(getPhotonPlayerId());
                    }

                    if (other.gameObject.tag.Equals("Lightn"))
                    {
                        PhotonNetworkManager.leavetLightn(photonPlayerId, MapUtils.convertWorldPos2TiledPos(other.gameObject.transform.position));
                        other.GetComponent<Lightn>().levealLightnBox(getPhotonPlayerId());
                    }
                    if (other.gameObject.tag.Equals("Ghost"))
                    {
                        PhotonNetworkManager.leavetGhost(photonPlayerId, MapUtils.convertWorldPos2TiledPos(other.gameObject.transform.position));
                        other.GetComponent<GhostProp>().levealLightnBox(getPhotonPlayerId());
                    }

                    if (other.gameObject.tag.Equals("Angel"))
                    {
                        PhotonNetworkManager.leavetAngel(photonPlayerId, MapUtils.convertWorldPos2TiledPos(other.gameObject.transform.position));
                        other.GetComponent<AngelProp>().levealLightnBox(getPhotonPlayerId());

                    }

                    if (other.gameObject.tag.Equals("Empir"))
                    {
                        PhotonNetworkManager.leavetEmpir(photonPlayerId, MapUtils.convertWorldPos2TiledPos(other.gameObject.transform.position));
                        other.GetComponent<EmpirProp>().levealPropBox(getPhotonPlayerId());
                    }

                    // Tombstone exits count only for teammates, and on the owning client not in
                    // survival mode.
                    if (other.gameObject.tag.Equals("deathTombstone")&&gamemode!=GameMode.survival)
                    {
                        if(other.GetComponent<DeadWaitForResume>().deathStoneTeam == getPlayerTeam())
                        {
                            PhotonNetworkManager.LeaveDeathTombstone(other.GetComponent<DeadWaitForResume>().playerPhotonId,
                            photonPlayerId);
                            other.GetComponent<Prop>().LeaveActiviteDeathStone(getPhotonPlayerId());
                        }
                    }
                }
                else
                {
                    // Remote copies tell the objects about the exit locally, so their state
                    // matches without a second network message.
                    if (other.gameObject.tag.Equals("propbox"))
                    {
                        other.GetComponent<Prop>().levealPropBox(getPhotonPlayerId());
                    }

                    if (other.gameObject.tag.Equals("Lightn"))
                    {
                        other.GetComponent<Lightn>().levealLightnBox(getPhotonPlayerId());
                    }
                    if (other.gameObject.tag.Equals("Ghost"))
                    {
                        other.GetComponent<GhostProp>().levealLightnBox(getPhotonPlayerId());
                    }

                    if (other.gameObject.tag.Equals("Angel"))
                    {
                        other.GetComponent<AngelProp>().levealLightnBox(getPhotonPlayerId());

                    }
                    if (other.gameObject.tag.Equals("Empir"))
                    {
                        other.GetComponent<EmpirProp>().levealPropBox(getPhotonPlayerId());
                    }
                    if (other.gameObject.tag.Equals("deathTombstone"))
                    {
                        if (other.GetComponent<DeadWaitForResume>().deathStoneTeam == getPlayerTeam())
                        {
                            other.GetComponent<Prop>().LeaveActiviteDeathStone(getPhotonPlayerId());
                        }
                    }
                }

                // Leaving a hide area ends hiding 0.15 s later; an enter or stay in another hide
                // area cancels outHide, so moving between touching hide areas keeps the player
                // hidden.
                if (other.gameObject.tag.Equals("hide"))
                {
                    Invoke("outHide", 0.15f);
                }


            }
        }

        /// <summary>
        /// Runs only on the local player and sets every other player's visibility. While hiding,
        /// others are shown if alive and either not hiding or sharing this hideNum; while not
        /// hiding, alive hiders are hidden and the rest shown. A final pass shows alive players
        /// with the same hideNum, and a dead local player shows everyone alive.
        /// </summary>
        private void playerHideShowStatus()
        {
            if (!isDie && isSelf)
            {
                if (isHide && isSelf)
                {
                    // Dead players fall to hidePlayer in this branch.
                    foreach (KeyValuePair<int, Player> p in PlayerManager.getInstance().getPlayers())
                    {
                        if (p.Value.isSelf)
                        {
                            continue;
                        }
                        else if ((!p.Value.isDie && p.Value.isHide && (hideNum == p.Value.hideNum)) || (!p.Value.isHide && !p.Value.isDie))
                        {
                            p.Value.showPlayer();
                        }
                        else
                        {
                            p.Value.hidePlayer();
                        }
                    }
                }
                else if (!isHide && isSelf)
                {
                    // Dead players are left as they are in this branch.
                    foreach (KeyValuePair<int, Player> p in PlayerManager.getInstance().getPlayers())
                    {
                        if (p.Value.isSelf)
                        {
                            continue;
                        }
                        else if (!p.Value.isDie && p.Value.isHide)
                        {
                            p.Value.hidePlayer();
                        }
                        else if (!p.Value.isDie)
                        {
                            p.Value.showPlayer();
                        }
                    }
                }

                // This pass repeats the shared-hideNum rule for both branches above.
                if (!isDie)
                {
                    foreach (KeyValuePair<int, Player> p in PlayerManager.getInstance().getPlayers())
                    {
                        if (p.Value.isSelf)
                        {
                            continue;
                        }
                        if (!p.Value.isDie && hideNum == p.Value.hideNum)
                        {
                            p.Value.showPlayer();
                        }
                    }
                }
            }
            else if (isSelf && isDie)
            {//自己死亡显示所有人
                foreach (KeyValuePair<int, Player> p in PlayerManager.getInstance().getPlayers())
                {
                    if (p.Value.isSelf)
                    {
                        showPlayer();
                    }
                    else if (!p.Value.isDie)
                    {
                        p.Value.showPlayer();
                        playerSortIndex();
                    }
                }
            }
        }
        /// <summary>
        /// Each frame in contact: stay hidden while inside a hide area, and as an owned pursuer
        /// touching a lamster that is not down, build up contact time and send graspLamster every 3
        /// s (against the other team only, in team modes).
        /// </summary>
        private void OnTriggerStay2D(Collider2D other)
        {
            if (!isDie)
            {
                // Cancelling outHide each frame keeps an exit from another hide area from ending
                // hiding while this one is still touched.
                if (other.gameObject.tag.Equals("hide"))
                {
                    CancelInvoke("outHide");
                    inHide(other.GetComponent<Hide>().hideNum);

                }

                if (this.gameObject.transform.GetComponent<PhotonView>().photonView.isMine && other.gameObject.tag.Equals("Player"))
                {
                    Player pl = other.gameObject.GetComponent<Player>();
                    if (pl != null)
                    {
                        switch (faction)
                        {
                            case Faction.lamster:
                                {//普通朝圣者
                                    break;
                                }
                            case Faction.pursuer:
                                {//迷失者
                                    if (pl.GetFaction() == Faction.lamster && !pl.isDownZero)
                                    {
                                        // stayPursuerTime is one counter shared by every contact
                                        // and is reset only when a grasp is sent.
                                        stayPursuerTime += Time.deltaTime;
                                        if (gamemode == GameMode.team || gamemode == GameMode.teamFriend)
                                        {
                                            if (pl.getPlayerTeam() != getPlayerTeam() && stayPursuerTime >= 3)
                                            {
                                                stayPursuerTime = 0;
                                                PhotonNetworkManager.graspLamster(pl.getPhotonPlayerId(), photonPlayerId);
                                            }
                                        }
                                        else
                                        {
                                            if (stayPursuerTime >= 3)
                                            {
                                                stayPursuerTime = 0;
                                                PhotonNetworkManager.graspLamster(pl.getPhotonPlayerId(), photonPlayerId);
                                            }
                                        }
                                    }

                                    break;
                                }
                        }
                    }
                }
            }
        }

        private float stayPursuerTime = 0;
        /// <summary>
        /// Last prop box this owned player opened.
        /// </summary>
        public Prop lastOpenProp;
        /// <summary>
        /// Entering a trigger: the owning client reports player contacts, power pickups, prop
        /// boxes, light, ghost, angel and empir props, and tombstones over the network; remote
        /// copies only run the objects' local open handlers. Nothing happens while dead.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {

            if (!isDie)
            {
                // Only the owning client sends network messages from here.
                if (this.gameObject.transform.GetComponent<PhotonView>().photonView.isMine)
                {
                    if (other.gameObject.tag.Equals("Player"))
                    {
                        Player pl = other.gameObject.GetComponent<Player>();
                        if (pl != null)
                        {
                            switch (faction)
                            {
                                case Faction.angel:
                                    {//寻父者
                                        // An angel touching a pursuer sends angelGraspPursuer.
                                        if (pl.GetFaction() == Faction.pursuer)
                                        {
                                            PhotonNetworkManager.angelGraspPursuer(pl.getPhotonPlayerId(), photonPlayerId);
                                        }
                                        break;
                                    }
                                case Faction.lamster:
                                    {//普通朝圣者
                                        break;
                                    }
                                case Faction.pursuer:
                                    {//迷失者

                                        // A player still at the zero faction value is made a
                                        // lamster first, so the grasp check below applies to it.
                                        if ((int)pl.GetFaction() == 0)
                                                pl.SetFaction(Faction.lamster, 0, 0);

                                        if (pl.GetFaction() == Faction.lamster && !pl.isDownZero)
                                        {
                                            // In team modes only opponents are grasped; in hunt
                                            // modes the ghost body's attack animation also plays
                                            // on this pursuer.
                                            if (gamemode == GameMode.team || gamemode == GameMode.teamFriend)
                                            {
                                                if (pl.getPlayerTeam() != getPlayerTeam())
                                                {
                                                    PhotonNetworkManager.graspLamster(pl.getPhotonPlayerId(), photonPlayerId);
                                                }
                                            }
                                            else if (gamemode == GameMode.guidance)
                                            {
                                                PhotonNetworkManager.graspLamster(pl.getPhotonPlayerId(), photonPlayerId);
                                            }
                                            else
                                            {
                                                PhotonNetworkManager.graspLamster(pl.getPhotonPlayerId(), photonPlayerId);

                                                if (gamemode == GameMode.hunt)
                                                {
                                                    PlayHackAnimaAndChangePlayerskin((Spine.AnimationState state, int trackIndex, int loopCount) =>
                                                    {
                                                    });
                                                }
                                                if (gamemode == GameMode.huntFriend)
                                                {
                                                    PlayHackAnimaAndChangePlayerskin((Spine.AnimationState state, int trackIndex, int loopCount) =>
                                                    {
                                                    });
                                                }
                                            }

                                        }
                                        else if (pl.GetFaction() == Faction.pursuer)
                                        {
                                            // Pursuer touching pursuer sends pursuerCatchPursuer,
                                            // with this player's id first.
                                            PhotonNetworkManager.pursuerCatchPursuer(photonPlayerId, pl.GetPhotonPlayerId());
                                        }
                                        break;
                                    }
                            }
                        }

                    }
                    else if (other.gameObject.tag.Equals("power"))
                    {
                        // Random.Range(1, 6) gives 1 to 5, so one of sound ids 101 to 105 plays.
                        int soundIndex = UnityEngine.Random.Range(1, 6);
                        AudioManager.instance.PlayEffect((SoundType)(soundIndex + 100));
                        PhotonNetworkManager.eatPower(photonPlayerId, MapUtils.convertWorldPos2TiledPos(other.gameObject.transform.position), other.GetComponent<Power>().index);
                    }
                    else if (other.gameObject.tag.Equals("propbox"))
                    {
                        if (this.gameObject.transform.GetComponent<PhotonView>().photonView.isMine)
                        {
                            other.GetComponent<Prop>().openPropBox(getPhotonPlayerId(), other, gameObject);
                            lastOpenProp = other.GetComponent<Prop>();
                        }
                    }
                    else if (other.gameObject.tag.Equals("Lightn") && !GamePlayData.GetInstance().IsEndGame)
                    {
                        if (this.gameObject.transform.GetComponent<PhotonView>().photonView.isMine)
                        {
                            // Pursuers cannot open light, ghost or angel props; prop boxes and
                            // empir props have no faction check, and the light, ghost, angel and
                            // empir props are ignored once the game has ended.
                            if (GetFaction() != Faction.pursuer)
                            {
                                currentLightn = other.GetComponent<Lightn>();
                                other.GetComponent<Lightn>().openLightn(getPhotonPlayerId(), other, gameObject);
                            }
                        }
                    }
                    else if (other.gameObject.tag.Equals("Ghost") && !GamePlayData.GetInstance().IsEndGame)
                    {
                        if (this.gameObject.transform.GetComponent<PhotonView>().photonView.isMine)
                        {
                            if (GetFaction() != Faction.pursuer)
                            {
                                other.GetComponent<GhostProp>().openGhost(getPhotonPlayerId(), other, gameObject);
                            }
                        }
                    }
                    else if (other.gameObject.tag.Equals("Angel") && !GamePlayData.GetInstance().IsEndGame)
                    {
                        if (this.gameObject.transform.GetComponent<PhotonView>().photonView.isMine)
                        {
                            if (GetFaction() != Faction.pursuer)
                            {
                                other.GetComponent<AngelProp>().openAngel(getPhotonPlayerId(), other, gameObject);
                            }
                        }
                    }
                    else if (other.gameObject.tag.Equals("Empir") && !GamePlayData.GetInstance().IsEndGame)
                    {
                        if (this.gameObject.transform.GetComponent<PhotonView>().photonView.isMine)
                        {
                            other.GetComponent<EmpirProp>().openPropBox(getPhotonPlayerId(), other, gameObject);
                        }
                    }
                    else if (other.gameObject.tag.Equals("deathTombstone"))
                    {
                        // Stepping onto a teammate's tombstone starts a revive only while hp is
                        // above ReviveHPReduce.
                        if (other.GetComponent<DeadWaitForResume>().deathStoneTeam == getPlayerTeam())
                        {
                            if (hp > m_gameData.ReviveHPReduce)
                            {
                                PhotonNetworkManager.TriggerDeathTombstone(other.GetComponent<DeadWaitForResume>().playerPhotonId,
                                photonPlayerId);
                                other.GetComponent<Prop>().ActiviteDeathStone(getPhotonPlayerId());
                            }
                        }
                    }
                    // Hiding also starts on entry, not only in OnTriggerStay2D.
                    if (other.gameObject.tag.Equals("hide"))
                    {
                        CancelInvoke("outHide");
                        inHide(other.GetComponent<Hide>().hideNum);
                    }
                }
                else
                {
                    // Remote copies mirror the local effects with no network calls; their
                    // tombstone branch has no hp check.
                    if (other.gameObject.tag.Equals("propbox"))
                    {
                        other.GetComponent<Prop>().openPropBox(getPhotonPlayerId(), other, gameObject);
                    }
                    if (other.gameObject.tag.Equals("Lightn"))
                    {
                        if (GetFaction() != Faction.pursuer)
                        {
                            other.GetComponent<Lightn>().openLightn(getPhotonPlayerId(), other, gameObject);
                            currentLightn = other.GetComponent<Lightn>();
                        }
                    }
                    if (other.gameObject.tag.Equals("Ghost"))
                    {
                        if (GetFaction() != Faction.pursuer)
                        {
                            other.GetComponent<GhostProp>().openGhost(getPhotonPlayerId(), other, gameObject);
                        }
                    }

                    if (other.gameObject.tag.Equals("Angel"))
                    {
                        if (GetFaction() != Faction.pursuer)
                        {
                            other.GetComponent<AngelProp>().openAngel(getPhotonPlayerId(), other, gameObject);
                        }
                    }
                    if (other.gameObject.tag.Equals("Empir"))
                    {
                        other.GetComponent<EmpirProp>().openPropBox(getPhotonPlayerId(), other, gameObject);
                    }
                    if (other.gameObject.tag.Equals("hide"))
                    {
                        CancelInvoke("outHide");
                        inHide(other.GetComponent<Hide>().hideNum);
                    }
                    if (other.gameObject.tag.Equals("deathTombstone"))
                    {
                        if (other.GetComponent<DeadWaitForResume>().deathStoneTeam == getPlayerTeam())
                        {
                            other.GetComponent<Prop>().ActiviteDeathStone(getPhotonPlayerId());
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Sets speed to normal speed times (1 + value1 / 100), and cancelSpeedUp restores it after
        /// the value2 of prop row 1 in this mode's table, not the passed prop's value2.
        /// </summary>
        public void useSpeedUp(PropData prop)
        {
            
            // Cancelling first lets a second speed-up restart the timer.
            CancelInvoke("cancelSpeedUp");
            // Ids of 1000 and up while guidance is needed use the guidance AI base speed; the same
            // rule appears in every speed restore below.
            if (GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
            {
                setSpeed(m_gameData.GuidanceAINormalSpeed * (1 + (prop.value1 / 100)));
            }
            else
            {
                setSpeed(m_gameData.getNormalSpeed() * (1 + (prop.value1 / 100)));
            }
            Invoke("cancelSpeedUp", GamePlayData.GetInstance().propData[gamemode][1].value2);


        }


        //减速药水
        public void SlowPotion(PropData prop)
        {

            // Mirror of useSpeedUp: normal speed times (1 - value1 / 100) for prop row 7's value2
            // seconds. A speed-up and a slow overwrite each other's speed, and whichever cancel
            // fires first restores normal speed.
            CancelInvoke("cancelSlowPotion");
            if (GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
            {
                setSpeed(m_gameData.GuidanceAINormalSpeed * (1 - (prop.value1 / 100)));
            }
            else
            {
                setSpeed(m_gameData.getNormalSpeed() * (1 - (prop.value1 / 100)));
            }
            Invoke("cancelSlowPotion", GamePlayData.GetInstance().propData[gamemode][7].value2);


        }
        /// <summary>
        /// Both cancel methods restore the same base speed.
        /// </summary>
        private void cancelSlowPotion()
        {
            if (GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
            {
                setSpeed(m_gameData.GuidanceAINormalSpeed);
            }
            else
            {
                setSpeed(m_gameData.getNormalSpeed());
            }
        }

        private void cancelSpeedUp()
        {
            if (GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
            {
                setSpeed(m_gameData.GuidanceAINormalSpeed);
            }
            else
            {
                setSpeed(m_gameData.getNormalSpeed());
            }
        }

        /// <summary>
        /// Angels and pursuers record the hide area but never set isHide; everyone else becomes
        /// hidden. updateColor then applies the tint.
        /// </summary>
        private void inHide(int hideNum)
        {
            if (GetFaction() != Faction.angel && GetFaction() != Faction.pursuer)
            {
                isHide = true;
            }
            this.hideNum = hideNum;
            updateColor();
        }

        /// <summary>
        /// Clears the flag, sets hideNum to -1 so it matches no area, and recolours.
        /// </summary>
        private void outHide()
        {
            isHide = false;
            hideNum = -1;
            updateColor();
        }

        /// <summary>
        /// re-spawn after die for lives
        /// </summary>
        public void DieForLiveUpdateColor()
        {
            updateColor();
        }

        /// <summary>
        /// Reports leaving the light at the current tile, closes the current light box if open, and
        /// hides the status icon.
        /// </summary>
        public void endGameStopFlash()
        {
            PhotonNetworkManager.leavetLightn(photonPlayerId, MapUtils.calculatePlayerTiledMapPosition(this));
            if (currentLightn != null && currentLightn.isOpening)
            {
                currentLightn.levealLightnBox(getPhotonPlayerId());
            }
            Status.enabled = false;
        }



        /// <summary>
        /// Dims while hidden or dead and shows white otherwise, on the body for lamsters and on the
        /// ghost body for other factions; the disguise sprite and the light follow. Once the death
        /// animation has ended, the dimming is applied 0.1 s later.
        /// </summary>
        public void updateColor()
        {
            Debug.Log("inhide");
            if (isHide || isDie)
            {

                if (isDie && !isDeadAnimationNotEnd)
                {
                    GameUtility.GetInstance().DelayTime(0.1f, () =>
                    {
                        if (GetFaction() == Faction.lamster)
                        {
                            foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                            {
                                mat.SetColor("_Color", new Color(114f / 255f, 108f / 255f, 108f / 255f, 200f / 255f)); ;
                            }
                        }
                        else
                        {
                            foreach (Material mat in ghostHackGO.gameObject.GetComponent<Renderer>().materials)
                            {
                                mat.SetColor("_Color", new Color(114f / 255f, 108f / 255f, 108f / 255f, 200f / 255f)); ;
                            }
                        }

                        PolymorphImage.color = new Color(114f / 255f, 108f / 255f, 108f / 255f, 200f / 255f); ;
                        m_ghostLightSpRenderer.color = new Color(1f, 1f, 1f, 0.7f);
                    });
                }
                else
                {
                    if (GetFaction() == Faction.lamster)
                    {
                        foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                        {
                            mat.SetColor("_Color", new Color(114f / 255f, 108f / 255f, 108f / 255f, 200f / 255f)); ;
                        }
                    }
                    else
                    {
                        foreach (Material mat in ghostHackGO.gameObject.GetComponent<Renderer>().materials)
                        {
                            mat.SetColor("_Color", new Color(114f / 255f, 108f / 255f, 108f / 255f, 200f / 255f)); ;
                        }
                    }

                    if (gamemode == GameMode.hunt || gamemode == GameMode.huntFriend)
                    {
                        // In hunt modes the body is also tinted while its renderer is enabled.
                        if (!GetComponent<Renderer>().enabled)//鬼魂hask状态
                        {
                        }
                        else
                        {
                            foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                            {
                                mat.SetColor("_Color", new Color(114f / 255f, 108f / 255f, 108f / 255f, 200f / 255f)); ;
                            }
                        }
                    }
                    PolymorphImage.color = new Color(114f / 255f, 108f / 255f, 108f / 255f, 200f / 255f); ;
                    m_ghostLightSpRenderer.color = new Color(1f, 1f, 1f, 0.7f);
                }
            }
            else
            {
                if (GetFaction() == Faction.lamster)
                {
                    foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                    {
                        mat.SetColor("_Color", Color.white); ;
                    }
                }
                else
                {
                    foreach (Material mat in ghostHackGO.gameObject.GetComponent<Renderer>().materials)
                    {
                        mat.SetColor("_Color", Color.white); ;
                    }
                }
                if (gamemode == GameMode.hunt || gamemode == GameMode.huntFriend)
                {
                    if (!GetComponent<Renderer>().enabled)//鬼魂hask状态
                    {

                    }
                    else
                    {
                        foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                        {
                            mat.SetColor("_Color", Color.white); ;
                        }
                    }
                }
                PolymorphImage.color = Color.white;
                m_ghostLightSpRenderer.color = Color.white;
            }
        }

        /// <summary>
        /// Read everywhere in place of the field, including by other players' trigger checks.
        /// </summary>
        public Faction GetFaction()
        {
            return faction;
        }
        /// <summary>
        /// Local player's faction, captured at the start of SetFaction, used to tell whether this
        /// call changed the local player's own faction.
        /// </summary>
        Faction selfPlayerFaction;
        /// <summary>
        /// Threshold lamToPurAlp must be at or above for the skin fade to take another step; at 0
        /// the fade runs until alpha is negative.
        /// </summary>
        public float firstChangeAlp = 0;
        /// <summary>
        /// Does nothing before the local player is registered. It resets any polymorph, stores the
        /// faction, then sets the faction's visuals, light sprite, prop permission and skin.
        /// lastFaction is written last, so ChangePlayersSkin, called inside, still compares against
        /// the previous faction.
        /// </summary>
        public void SetFaction(Faction faction, int pursuerID = 0, int lamsterID = 0)
        {
            if (PlayerManager.getInstance().GetSelfPlayer() != null)
            {
                selfPlayerFaction = PlayerManager.getInstance().GetSelfPlayer().GetFaction();
            }
            else
            {
                return;
            }
            // A downed player keeps its polymorph state, except in hunt mode.
            if (!isDownZero || gamemode == GameMode.hunt)//倒下不管地图事件
            {
                resetTransformation();
            }
            this.faction = faction;

            switch (faction)
            {
                case Faction.lamster:
                    {
                        if (gamemode == GameMode.hunt)
                        {
                            playerLevel.huntModeChangeLamster();
                        }
                        // lamsterID and pursuerID name the players involved in a catch; the
                        // matching catch particle plays 0.25 s later.
                        if (lamsterID != 0 && lamsterID == PlayerManager.getInstance().GetSelfPhotonID && isSelf)//自己把别人变成了鬼
                        {
                            Debug.LogError("自己把别人变成了鬼");
                            GameUtility.GetInstance().DelayTime(0.25f, () =>
                            {
                                CreateGameParticle(LoadResourceUtils.SelfCatchOther);
                            });
                        }
                        else if (lamsterID != 0 && lamsterID != PlayerManager.getInstance().GetSelfPhotonID && pursuerID != PlayerManager.getInstance().GetSelfPhotonID && !isSelf)//别人把别人变成了鬼
                        {
                            Debug.LogError("这人把别人变成了鬼");
                        }


                        // In team modes the local lamster sees light boxes with the eatFlash
                        // sprite; as a pursuer they change to UneatFlash.
                        if (gamemode == GameMode.team || gamemode == GameMode.teamFriend)
                        {
                            if (isSelf)
                            {
                                foreach (KeyValuePair<MapUtils.MapPos, GameObject> p in MapUtils.lightnGoDict)
                                    p.Value.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = LoadResourceUtils.eatFlash;
                            }
                        }
                        if (gamemode == GameMode.hunt && isSelf)
                        {
                            MapUtils.huntModePursuerShowProp();
                        }

                        ChangePlayersSkin("pifu1");
                        if (Status != null)
                            Status.enabled = false;
                        // The local player's faction before and after this call are compared; a
                        // difference means this call converted the local player, so the blood
                        // overlay is cleared.
                        if (PlayerManager.getInstance().GetSelfPlayer().GetFaction() != selfPlayerFaction)
                        {
                            GameManager.getInstance().showBlood(false);
                        }
                        // Only lamsters may use props; the pursuer and angel branches call
                        // CanNotUseProp.
                        if (isSelf)
                        {
                            FindObjectOfType<CurrentProp>().CanUseProp();
                        }

                        break;
                    }
                case Faction.pursuer:
                    {//迷失者
                        if (gamemode == GameMode.hunt)
                        {
                            playerLevel.huntModeChangePursuer();
                        }

                        // Turns on camera layer 19; a local pursuer in hunt turns it off again
                        // below.
                        Camera.main.cullingMask |= (1 << 19); //显示掩罩

                        if (isSelf)
                        {
                            if (gamemode == GameMode.teamFriend || gamemode == GameMode.team)
                            {
                                foreach (KeyValuePair<MapUtils.MapPos, GameObject> p in MapUtils.lightnGoDict)
                                    p.Value.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = LoadResourceUtils.UneatFlash;
                            }
                            if (gamemode == GameMode.hunt && isSelf)
                            {
                                Camera.main.cullingMask &= ~(1 << 19); //隐藏掩罩
                                MapUtils.huntModePursuerHideProp();
                            }




                        }

                        if (pursuerID != 0 && pursuerID == PlayerManager.getInstance().GetSelfPhotonID && isSelf)//别人把自己变成鬼了
                        {
                            Debug.LogError("别人把自己变成鬼了");
                            GameUtility.GetInstance().DelayTime(0.25f, () =>
                            {
                                CreateGameParticle(LoadResourceUtils.SelfbeCatch);
                            });
                        }
                        else if (pursuerID != 0 && pursuerID != PlayerManager.getInstance().GetSelfPhotonID && lamsterID != PlayerManager.getInstance().GetSelfPhotonID && !isSelf)//别人把别人变成了鬼
                        {
                            Debug.LogError("别人把别人变成鬼了");
                            GameUtility.GetInstance().DelayTime(0.25f, () =>
                            {
                                CreateGameParticle(LoadResourceUtils.OtherCatchOter);
                            });
                        }



                        // Light sprite: yellow for teammates in team modes or for the local player
                        // in single and hunt modes, purple otherwise.
                        m_ghostLightSpRenderer.enabled = true;
                        if (AItargrtLightn != null)
                        {
                            AItargrtLightn.isSelfAITarget = false;
                        }
                        if (gamemode == GameMode.teamFriend || gamemode == GameMode.team)
                        {
                            if (getPlayerTeam() == PlayerManager.getInstance().SetGetSelfTeam)
                            {
                                m_ghostLightSpRenderer.sprite = LoadResourceUtils.yellow_Light;
                            }
                            else
                            {
                                m_ghostLightSpRenderer.sprite = LoadResourceUtils.purple_Light;
                            }
                        }

                        if (gamemode == GameMode.single || gamemode == GameMode.singleFriend || gamemode == GameMode.hunt)
                        {
                            if (isSelf)
                            {
                                m_ghostLightSpRenderer.sprite = LoadResourceUtils.yellow_Light;
                            }
                            else
                            {
                                m_ghostLightSpRenderer.sprite = LoadResourceUtils.purple_Light;
                            }
                        }
                        if (isSelf)
                        {
                            FindObjectOfType<CurrentProp>().CanNotUseProp();
                        }
                        // Starts the skin switch to the ghost form.
                        ChangePlayersSkin("pifu2");

                        // The ghost body is rebuilt from the GhostHack skeleton; ChangeRoleModel
                        // swaps only the skeleton data asset.
                        SkeletonDataAsset roleSkeletonDataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset("GhostHack");
                        ChangeRoleModel(roleSkeletonDataAsset, UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(GamePlayData.GetInstance().GetRoleItembyId(1).roleInfo.name));

                        break;
                    }
                case Faction.angel:
                    {//寻父者
                        // Hunt angels get the light and level change; the light is yellow unless
                        // the local player is a pursuer and this is another player.
                        if (gamemode == GameMode.hunt)
                        {
                            m_ghostLightSpRenderer.enabled = true;
                            playerLevel.huntModeChangeAngel();

                            if (isSelf || PlayerManager.getInstance().GetSelfPlayer().GetFaction() != Faction.pursuer)
                            {
                                m_ghostLightSpRenderer.sprite = LoadResourceUtils.yellow_Light;
                            }
                            else
                            {
                                m_ghostLightSpRenderer.sprite = LoadResourceUtils.purple_Light;
                            }
                        }
                            // Angels always show the ghost body and hide the human body.
                            ghostHackGO.SetActive(true);
                        meshRenderer.enabled = false;
                        m_ghostLightSpRenderer.gameObject.SetActive(true);
                       
                        m_ghostLightSpRenderer.enabled = true;
                        if (isSelf)
                        {
                            FindObjectOfType<CurrentProp>().CanNotUseProp();
                        }
                        if (GetFaction() == Faction.lamster)
                        {
                            m_ghostLightSpRenderer.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1);
                        }
                        SkeletonDataAsset roleSkeletonDataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset("Angel");
                        ChangeRoleModel(roleSkeletonDataAsset, UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(GamePlayData.GetInstance().GetRoleItembyId(1).roleInfo.name));
                        break;
                    }
            }
            // Stored after ChangePlayersSkin has read the previous value.
            lastFaction = faction;
        }



        /// <summary>
        /// Stun after becoming a pursuer: leave any light, stun for DizzyTime, show the status icon
        /// and label (label outside guidance and hunt, both only while not down), show the game
        /// banner, and show the blood overlay if the local player has just become a pursuer.
        /// </summary>
        private void changePursuer(Faction selfPlayerFaction)
        {
            PhotonNetworkManager.leavetLightn(photonPlayerId, MapUtils.calculatePlayerTiledMapPosition(this));
            if (currentLightn != null && currentLightn.isOpening)
            {
                currentLightn.levealLightnBox(getPhotonPlayerId());
            }
            // isStun is set before showStunEffect so movement code sees it at once.
            isStun = true;
            showStunEffect(m_gameData.DizzyTime);
            if (Status != null && !isDownZero)
                Status.enabled = true;
            if (!isDownZero && gamemode != GameMode.guidance&& gamemode != GameMode.hunt)
            {
                Rember.SetActive(true);
            }
            if (gamemode == GameMode.single || gamemode == GameMode.singleFriend)
            {
                RemberText.text = "鬼";
                Invoke("HideRember", m_gameData.DizzyTime);
            }

            // showStunEffect scheduled hideStunEffect for the same time; cancelling it leaves
            // relieveStun as the single place the stun ends.
            CancelInvoke("hideStunEffect");
            Invoke("relieveStun", m_gameData.DizzyTime);
            GameManager.getInstance().showGameHintBanner(playerInfo);
            // selfPlayerFaction is the value last captured by SetFaction, so this compares the
            // local player's current faction to that capture.
            if (PlayerManager.getInstance().GetSelfPlayer().GetFaction() != selfPlayerFaction
                && PlayerManager.getInstance().GetSelfPlayer().GetFaction() == Faction.pursuer)
            {
                GameManager.getInstance().showBlood(true);
            }
        }

        /// <summary>
        /// Ends the stun and restores the looping run animation if the stick is still moving.
        /// </summary>
        private void relieveStun()
        {
            isStun = false;
            hideStunEffect();
            if (joyStick != null && joyStick.isMoving)
            {

                if (this.gameObject.GetComponent<SkeletonAnimation>().AnimationName != "pao")
                {
                    this.gameObject.GetComponent<SkeletonAnimation>().loop = true;
                    this.gameObject.GetComponent<SkeletonAnimation>().AnimationName = "pao";
                }
            }
        }

        /// <summary>
        /// Swaps the ghost body's skeleton data and reinitialises it, which resets its animation
        /// state.
        /// </summary>
        public void ChangeRoleModel(SkeletonDataAsset dataAssetw, string skinName = "")
        {
            ghostHackGO.GetComponent<SkeletonAnimation>().skeletonDataAsset = dataAssetw;
            ghostHackGO.GetComponent<SkeletonAnimation>().Initialize(true);
        }

        /// <summary>
        /// Count of finished skin changes; 0 means the first one has not completed, which changes
        /// the paths in ChangePlayersSkin, changePlayesSkinEffect and checkNearplayer.
        /// </summary>
        private int index;
        /// <summary>
        /// While true, the recursive fade stops at its next step; ChangePlayerSkinAndEffect sets it
        /// for 0.15 s to end a running fade before starting a new one, and transformation sets it
        /// for a polymorph.
        /// </summary>
        private bool stopChangeplayersskinEffect;
        /// <summary>
        /// Recursive cross-fade: each DelayTimeChangeSkin step lowers lamToPurAlp by
        /// changeColorTime, trades alpha between the human body and the ghost body, and calls
        /// itself. Once alpha is below firstChangeAlp the final body is chosen, the light set by
        /// faction and alpha reset to 1 after 0.1 s. The closing block forces body visibility by
        /// faction and hides both while down or dead.
        /// </summary>
        private void changePlayesSkinEffect(string skinName)
        {
            // A lamster's first change skips the fade and only runs the closing block.
            if (index > 0 || GetFaction() == Faction.pursuer || GetFaction() == Faction.angel)
            {
                if (!stopChangeplayersskinEffect)
                {
                    // pifu1 comes from lamster changes and shows the human body; pifu2 comes from
                    // pursuer changes, makes the body transparent and activates the ghost body.
                    if (skinName == "pifu1")
                    {
                        if (!Polymorph.activeSelf && !Polymorph.activeSelf)
                        {
                            meshRenderer.enabled = true;
                        }
                    }
                    else if (skinName == "pifu2")
                    {
                        foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                        {
                            mat.SetColor("_Color", new Color(1, 1, 1, 0));
                        }
                        ghostHackGO.SetActive(true);
                    }
                    // Each pass schedules one step and returns; the final switch runs only once
                    // alpha is under the threshold.
                    if (lamToPurAlp >= firstChangeAlp)
                    {
                        GameUtility.GetInstance().DelayTimeChangeSkin(lamToPurAlpDetime, () =>
                        {
                            lamToPurAlp -= changeColorTime;
                            // For a lamster, at lamToPurAlp 0.6 the body gets alpha 0.4 and the
                            // ghost 0.6, so the body fades in as the value drops; other factions
                            // get the reverse.
                            if (GetFaction() == Faction.lamster)
                            {
                                foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                                {
                                    mat.SetColor("_Color", new Color(1, 1, 1, 1 - lamToPurAlp));
                                }
                                foreach (Material mat in ghost.gameObject.GetComponent<Renderer>().materials)
                                {
                                    mat.SetColor("_Color", new Color(1, 1, 1, lamToPurAlp));
                                }
                            }
                            else
                            {
                                foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                                {
                                    mat.SetColor("_Color", new Color(1, 1, 1, lamToPurAlp));
                                }
                                foreach (Material mat in ghost.gameObject.GetComponent<Renderer>().materials)
                                {
                                    mat.SetColor("_Color", new Color(1, 1, 1, 1 - lamToPurAlp));
                                }
                            }
                            ghost.SetActive(true);

                            if (GetFaction() == Faction.lamster)
                                m_ghostLightSpRenderer.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, lamToPurAlp);
                            // Recursion goes through the scheduler rather than the call stack, one
                            // step per delay.
                            changePlayesSkinEffect(skinName);
                        });
                        return;
                    }
                    else
                    {
                        if (skinName == "pifu1")
                        {
                            ghostHackGO.SetActive(false);
                            if (!Polymorph.activeSelf && !Polymorph.activeSelf)
                            {
                                meshRenderer.enabled = true;
                            }
                        }
                        else if (skinName == "pifu2")
                        {
                            foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                            {
                                mat.SetColor("_Color", new Color(1, 1, 1, 0));
                            }
                            meshRenderer.enabled = false;
                            ghostHackGO.SetActive(true);
                        }
                        //骷髅显示灯
                        if (GetFaction() == Faction.pursuer || GetFaction() == Faction.angel)
                        {
                            m_ghostLightSpRenderer.gameObject.SetActive(true);
                        }
                        else
                        {
                            m_ghostLightSpRenderer.gameObject.SetActive(false);
                        }
                        // Alpha goes back to full after the switch, so the next change starts from
                        // 1.
                        GameUtility.GetInstance().DelayTime(0.1f, () =>
                        {
                            lamToPurAlp = 1;
                            updateColor();
                        });
                    }
                }

            }
            // Reached on every path that does not schedule another step.
            if (GetFaction() == Faction.lamster)
            {
                if (!Polymorph.activeSelf && !Polymorph.activeSelf)
                {
                    meshRenderer.enabled = true;
                }
                ghostHackGO.SetActive(false);
            }
            if (GetFaction() == Faction.pursuer)
            {
                ghostHackGO.SetActive(true);
                meshRenderer.enabled = false;
            }

            // Downed or dead players show neither body.
            if (isDownZero || isDie)
            {
                ghostHackGO.SetActive(false);
                meshRenderer.enabled = false;
            }
        }



        /// <summary>
        /// True in ghost form, any faction except lamster, after a skin change; it gates
        /// checkNearplayer.
        /// </summary>
        private bool isGhosthack = false;
        /// <summary>
        /// Per-player z offset set in initPlayerinfo and read by updateZ.
        /// </summary>
        private float zIncrement;
        float energtTime = 0;
        /// <summary>
        /// Skipped while down or dead. The first change (index 0) goes straight to
        /// ChangePlayerSkinAndEffect. Later ones play the ghost attack animation when a pursuer
        /// turns lamster outside hunt, and apply the skin after 0.5 s if the faction actually
        /// changed or the mode is hunt; otherwise they only restore movement.
        /// </summary>
        public void ChangePlayersSkin(string skinName)
        {
            if (!isDownZero && !isDie)
            {
                // Pursuers stay still until the change begins.
                if (GetFaction() == Faction.pursuer)
                {
                    isCanMove = false;
                }

                if (index == 0)
                {
                    ChangePlayerSkinAndEffect(skinName);
                }
                else
                {
                    //用于猎魂鬼转换为人类的的动画
                    if (GetFaction() == Faction.lamster && lastFaction == Faction.pursuer && gamemode != GameMode.hunt)
                    {
                        PlayHackAnimaAndChangePlayerskin((Spine.AnimationState state, int trackIndex, int loopCount) =>
                        {
                        });
                    }

                    // Without a real faction change outside hunt, the skin is left as it is.
                    if ((lastFaction != GetFaction() && !isDownZero) || (gamemode == GameMode.hunt && !isDownZero))
                    {
                        GameUtility.GetInstance().DelayTime(0.5f, () =>
                        {
                            ChangePlayerSkinAndEffect(skinName);
                        });
                    }
                    else
                    {
                        isCanMove = true;
                    }
                }
            }

        }

        /// <summary>
        /// Blocks any running fade for 0.15 s, then resets alpha and runs the fade, or in hunt
        /// shows a lamster's plain body directly; index counts up inside that callback. Movement
        /// returns at once, isGhosthack follows the faction, and a pursuer gets the stun sequence.
        /// </summary>
        private void ChangePlayerSkinAndEffect(string skinName)
        {
            // The running fade sees this flag at its next step and stops, so two fades never
            // interleave.
            stopChangeplayersskinEffect = true;
            GameUtility.GetInstance().DelayTime(0.15f, () =>
            {
                lamToPurAlp = 1;
                stopChangeplayersskinEffect = false;

                if (gamemode != GameMode.hunt)
                {
                    changePlayesSkinEffect(skinName);
                }
                else
                {
                    //人类
                    if (GetFaction() == Faction.lamster)
                    {
                        if (!Polymorph.activeSelf && !Polymorph.activeSelf)
                        {
                            meshRenderer.enabled = true;
                        }
                        ghostHackGO.SetActive(false);
                        foreach (Material mat in gameObject.gameObject.GetComponent<Renderer>().materials)
                        {
                            mat.SetColor("_Color", new Color(1, 1, 1, 1));
                        }
                        m_ghostLightSpRenderer.gameObject.SetActive(false);
                    }
                    else
                        changePlayesSkinEffect(skinName);
                }
                // index counts up only when the delayed change actually runs.
                index++;
            });
            isCanMove = true;
            if (GetFaction() == Faction.lamster)
            {
                isGhosthack = false;
            }
            else
            {
                isGhosthack = true;
            }
            if (GetFaction() == Faction.pursuer)
            {
                changePursuer(selfPlayerFaction);
            }
        }

        /// <summary>
        /// Faction before the latest SetFaction, compared in ChangePlayersSkin.
        /// </summary>
        Faction lastFaction = Faction.lamster;
        /// <summary>
        /// Reads the same field as getPhotonPlayerId; both getter and setter pairs share
        /// photonPlayerId.
        /// </summary>
        public int GetPhotonPlayerId()
        {
            return photonPlayerId;
        }

        public void SetPhotonPlayerId(int playerId)
        {
            this.photonPlayerId = playerId;
        }

        /// <summary>
        /// Callback type for AI path results passed to AISearchPath.
        /// </summary>
        public delegate void SearchPathDeleGate(Path p);

        public void ShapeshiftingPursuer()
        {
            //体验模式没有逻辑
        }

        public void ShapeshiftingLamsterI()
        {
            //体验模式没有逻辑
        }

        public void addBoom()
        {
        }

        /// <summary>
        /// Uses the prop in the slot its table type selects. The manual slot runs only on the
        /// owning client, except for propType 6, which runs on every client; the auto slot runs
        /// everywhere. An empty slot does nothing.
        /// </summary>
        public void useProp(int propType, int propParm)
        {
            PropData prop = GamePlayData.GetInstance().propData[gamemode][propType];
            if (prop.type == 2)
            {
                if (currentProp != null)
                {
                    if (photonview.isMine || propType == 6)
                    {
                        currentProp.usePropSuccess(this, propParm, (PropType)propType);
                    }
                }
            }
            else
            {
                if (autoCurrenrProp != null)
                {
                    autoCurrenrProp.usePropSuccess(this, propParm, (PropType)propType);
                }
            }
        }

        public void AIMove()
        {
            //体验模式没有AI控制角色移动的逻辑，这个方法的定义是从接口中继承而来
        }

        /// <summary>
        /// Handle of the pending cloaking end, kept so a new transformation can stop the previous
        /// one.
        /// </summary>
        private Coroutine xiaoshiCoroutine;

        //变身中Polymorph
        public void transformation(PropData prop, int propParm)
        {
            // Duration is prop row 6's value2; skill 3 multiplies it by (1 + its value2), so 8 s
            // with 0.25 becomes 10 s.
            float time = GamePlayData.GetInstance().propData[gamemode][6].value2;
            //时间加成
            if (getPlayerInfo().playerGameRoleSkills.Contains(3))
            {
                time *= (1 + GamePlayData.GetInstance().SkillDic[3].value2);
            }

            // Stops an earlier cloaking timer so it cannot end the new effect early.
            if (xiaoshiCoroutine != null)
            {
                GameUtility.GetInstance().StopCoroutine(xiaoshiCoroutine);
            }

            //小屎技能
            if (getPlayerInfo().playerGameRoleSkills.Contains(7))
            {
                // Skill 7 replaces the disguise with cloaking: Update keeps the player hidden with
                // a random hideNum until the timer, also stretched by skill 3, clears it, and the
                // method returns without polymorphing.
                isUseTransCloaking = true;

                float xiaoshitime = GamePlayData.GetInstance().SkillDic[7].value2;  //小屎效果的隐身时间

                if (getPlayerInfo().playerGameRoleSkills.Contains(3))
                {
                    xiaoshitime *= (1 + GamePlayData.GetInstance().SkillDic[3].value2);
                }
                //小屎倒计时
                if (isSelf)
                {
                    GameUIManager.instance.ShowPolymhCountDown(xiaoshitime);
                }

                xiaoshiCoroutine= GameUtility.GetInstance().DelayTime(xiaoshitime, () =>
                {
                    isUseTransCloaking = false;
                    isHide = false;
                    updateColor();
                });
                return;
            }
            else
            {
                //变身倒计时
                if (isSelf)
                {
                    GameUIManager.instance.ShowPolymhCountDown(time);
                }
            }

            // Disguise path: the stick direction is reset before the body is swapped.
            if (joyStick != null)
            {
                joyStick.setTransformation();//  重置摇杆方向
            }

            Polymorph.SetActive(true);
            //骷髅处理
            if (fkEverything.activeSelf)
            {
                // Ends the invincibility flash so it does not tint the disguise.
                StopCoroutine("DynamicPlayerColor");
                CancelInvoke("HideFkEveryThing");
                HideFkEveryThing();
            }
            stopChangeplayersskinEffect = true;
            CancelInvoke("resetTransformation");
            meshRenderer.enabled = false;
            // Cancel then Invoke means the latest transformation decides when the disguise ends.
            Invoke("resetTransformation", time);

            if (gamemode == GameMode.hunt)
            {
                playerLevel.HideTipsWhileChangeModel();
            }

            // The mode's polymorph table maps the current map name to a comma-separated list of
            // prefab names, and propParm picks one: "a,b,c" with propParm 1 loads Map/b.
            string maps = string.Empty;

            if (gamemode == GameMode.single || gamemode == GameMode.singleFriend)
            {
                maps = GamePlayData.GetInstance().mapsPolymorphSingle[MapUtils.currentMapName];
            }
            else if (gamemode == GameMode.team || gamemode == GameMode.teamFriend)
            {
                maps = GamePlayData.GetInstance().mapsPolymorphTeam[MapUtils.currentMapName];
            }
            else if (gamemode == GameMode.hunt || gamemode == GameMode.huntFriend)
            {
                maps = GamePlayData.GetInstance().mapsPolymorphHunt[MapUtils.currentMapName];

                playerLevel.hideLevel();
            }
            string[] mapArr = maps.Split(',');

            GameObject propGo = Resources.Load<GameObject>("Map/" + mapArr[propParm]);
            SpriteRenderer spp = propGo.GetComponent<SpriteRenderer>();

            // Uses the prefab's own sprite, or the first child sprite when the root has none.
            if (spp != null)
            {
                PolymorphImage.sprite = spp.sprite;
            }
            else
            {
                PolymorphImage.sprite = propGo.GetComponentInChildren<SpriteRenderer>().sprite;
            }
            // Prefabs whose name contains "power" follow the player's facing; the rest keep a
            // positive x. The scale 1/0.21 is about 4.76.
            if (propGo.name.ToLower().Contains("power"))
            {
                if (transform.localScale.x < 0)
                {
                    Polymorph.transform.localScale = new Vector3(-1 / 0.21f, 1 / 0.21f, propGo.transform.localScale.z);
                }
                else
                {
                    Polymorph.transform.localScale = new Vector3(1 / 0.21f, 1 / 0.21f, propGo.transform.localScale.z);
                }
            }
            else
            {
                Polymorph.transform.localScale = new Vector3(1 / 0.21f, 1 / 0.21f, propGo.transform.localScale.z);
            }
            // All overhead UI is hidden so only the disguise shows.
            HPBar.SetActive(false);
            hideMpBar();
            area.enabled = false;
            Ensign.transform.parent.gameObject.SetActive(false);
            Shadow.SetActive(false);

            m_ghostLightSpRenderer.gameObject.SetActive(false);
            Status.enabled = false;
            playerName.enabled = false;
            HpMpBg.SetActive(false);

            ghostHackGO.SetActive(false);

            Rember.gameObject.SetActive(false);
            teamNameImage.enabled = false;
            HpMpBgWhite.SetActive(false);


            HideSpeedUpSprites();
        }

        /// <summary>
        /// When the ghost body is active it plays the attack animation on track 1, returns to idle
        /// after 0.5 s outside hunt, and plays catch sounds chosen by whether this is the local
        /// player.
        /// </summary>
        private void PlayHackAnimaAndChangePlayerskin(Spine.AnimationState.CompleteDelegate complete)
        {

            if (ghostHackGO.activeSelf)
            {
                ghostHackSkeAnima.state.SetAnimation(1, "gongji", false);

                if (gamemode != GameMode.hunt)//猎魂当中不恢复
                {
                    Invoke("DoIdle", 0.5f);
                }

                if (isSelf)
                {
                    AudioManager.instance.PlayEffect(SoundType.Sound_Catch_Me);
                    AudioManager.instance.PlayEffect(SoundType.Sound_BeGhost2);
                }
                else
                {
                    AudioManager.instance.PlayEffect(SoundType.Sound_Catch_Other);
                    AudioManager.instance.PlayEffect(SoundType.Sound_BeGhost3);
                }
            }
        }

        /// <summary>
        /// Idle on track 0, looping.
        /// </summary>
        private void DoIdle()
        {
            ghostHackSkeAnima.state.SetAnimation(0, "daiji", true);
        }

        /// <summary>
        /// 小食技能
        /// </summary>
        public void electricFlash()
        {
            // Flash effect: hides the body and all overhead UI, shows the electric sprites, and
            // restores after 1.4 s through resetelectricFlash; without a mesh renderer it does
            // nothing.
            if (meshRenderer != null)
            {
                meshRenderer.enabled = false;
                HPBar.SetActive(false);
                hideMpBar();
                area.enabled = false;
                Ensign.transform.parent.gameObject.SetActive(false);
                Shadow.SetActive(false);
                m_ghostLightSpRenderer.gameObject.SetActive(false);
                Status.enabled = false;
                playerName.enabled = false;
                Electric.SetActive(true);
                ElectricFlash.SetActive(true);
                HpMpBg.SetActive(false);
                canvas.enabled = false;
                HpMpBgWhite.SetActive(false);

                ghostHackGO.SetActive(false);

                Invoke("resetelectricFlash", 1.4f);

                AudioManager.instance.PlayEffect(SoundType.Sound_Flash);
            }

        }
        /// <summary>
        /// Down players keep the body hidden; a standing tombstone stops the restore; a polymorphed
        /// player keeps its disguise and only loses the electric sprites; otherwise the human body
        /// or the ghost body returns by faction.
        /// </summary>
        private void resetelectricFlash()
        {
            if (isDownZero)
            {
                m_ghostLightSpRenderer.gameObject.SetActive(false);
                Status.enabled = false;
                Electric.SetActive(false);
                ElectricFlash.SetActive(false);
                HideRember();
                meshRenderer.enabled = false;
            }
            else
            {
                if (isShowDeadStone)
                {
                    return;
                }
                canvas.enabled = true;
                if (!Polymorph.activeSelf)
                {
                    meshRenderer.enabled = true;
                    Polymorph.SetActive(false);
                    teamNameImage.enabled = true;
                    HPBar.SetActive(true);
                    showMpBar();
                    area.enabled = true;
                    Ensign.transform.parent.gameObject.SetActive(true);
                    Shadow.SetActive(true);
                    playerName.enabled = true;
                    HpMpBg.SetActive(true);
                    HpMpBgWhite.SetActive(true);
                    // Pursuers come back as the ghost body with light and status, but only while
                    // not down.
                    if (faction == Faction.pursuer)
                    {
                        if (!isDownZero)
                        {
                            m_ghostLightSpRenderer.gameObject.SetActive(true);
                            Status.enabled = true;
                            meshRenderer.enabled = false;
                            ghostHackGO.SetActive(true);
                        }
                    }
                    else
                    {
                        m_ghostLightSpRenderer.gameObject.SetActive(false);
                        Status.enabled = false;
                        if (!Polymorph.activeSelf)
                        {
                            meshRenderer.enabled = true;
                        }
                        ghostHackGO.SetActive(false);
                    }
                }
                Electric.SetActive(false);
                ElectricFlash.SetActive(false);
            }

        }

        /// <summary>
        /// Reverses the stick directions and restores them after prop row 13's value2; a repeat
        /// call restarts the timer.
        /// </summary>
        public void setDirOpposite(PropData prop)
        {
            if (joyStick != null)
            {
                this.joyStick.setDirOpposite();
            }
            CancelInvoke("resetDirOpposite");
            Invoke("resetDirOpposite", GamePlayData.GetInstance().propData[gamemode][13].value2);
        }

        public void resetDirOpposite()
        {
            if (joyStick != null)
            {
                this.joyStick.resetDirOpposite();
            }
        }

        /// <summary>
        /// Ends a disguise or cloaking: hides the local countdown and resets the stick. Unless dead
        /// or under a tombstone it then restores body, overhead UI and faction visuals, the hunt
        /// level, and the speed-up effect if one was running. SetFaction, unless down outside hunt,
        /// and setHp at zero both call it.
        /// </summary>
        public void resetTransformation()
        {
            if (isSelf)
            {
                Debug.LogError(GameUIManager.instance + "GameUIManager.instance");
                if (GameUIManager.instance != null && GameUIManager.instance.polyCountDownTime != null)
                {
                    GameUIManager.instance.polyCountDownTime.gameObject.SetActive(false);
                }
            }

            if (joyStick != null)
            {
                joyStick.resetTransformation();
            }
            // Dead players and tombstones keep their death visuals, so the restore stops here.
            if (isShowDeadStone || isDie)
            {
                return;
            }
            if (!Polymorph.activeSelf && !Polymorph.activeSelf)
            {
                meshRenderer.enabled = true;
            }
            isUseTransCloaking = false;
            isHide = false;
            Polymorph.SetActive(false);
            HPBar.SetActive(true);
            hpSlider.enabled = true;
            hpBGSlider.enabled = true;
            area.enabled = true;
            Ensign.transform.parent.gameObject.SetActive(true);
            Shadow.SetActive(true);
            canvas.enabled = true;
            // Team modes also bring back the label and the team badge.
            if (gamemode == GameMode.team || gamemode == GameMode.teamFriend)
            {
                Rember.gameObject.SetActive(true);
                teamNameImage.enabled = true;
            }


            // Pursuers and angels show the ghost body, light and status icon; lamsters and any
            // other value show the human body.
            if (faction == Faction.pursuer)
            {
                m_ghostLightSpRenderer.gameObject.SetActive(true);
                ghostHackGO.SetActive(true);
                meshRenderer.enabled = false;
                Status.enabled = true;

            }
            else if (faction == Faction.lamster)
            {
                Status.enabled = false;
                ghostHackGO.SetActive(false);
                meshRenderer.enabled = true;
            }
            else if (faction == Faction.angel)
            {
                m_ghostLightSpRenderer.gameObject.SetActive(true);
                ghostHackGO.SetActive(true);
                meshRenderer.enabled = false;
                Status.enabled = true;
            }
            else
            {
                Status.enabled = false;
                ghostHackGO.SetActive(false);
                meshRenderer.enabled = true;
            }
            HpMpBgWhite.SetActive(true);
            playerName.enabled = true;
            HpMpBg.SetActive(true);
            showMpBar();


            if (gamemode == GameMode.hunt || gamemode == GameMode.huntFriend)
            {
                playerLevel.showLevel();
            }
            // Speed-up visuals hidden during the disguise come back.
            if (isSpeedUp)
            {
                ShowSpeedUpSprites();
            }
        }


        /// <summary>
        /// Shows the blind overlay on the local player and hides it after prop row 5's value2; the
        /// close is scheduled on every client.
        /// </summary>
        public void openBlindPotion(PropData prop)
        {
            Invoke("closeBlindPotion", GamePlayData.GetInstance().propData[gamemode][5].value2);
            if (isSelf)
            {
                BlindPotion.SetActive(true);
            }
        }
        //暂时没用到为了死后显示而存在的
        public void openBlindPotion()
        {
            if (isSelf)
            {
                BlindPotion.SetActive(true);
            }
        }
        /// <summary>
        /// Null-checked because SetDeadSoulEnd calls it on every player.
        /// </summary>
        public void closeBlindPotion()
        {
            if (BlindPotion != null)
            {
                BlindPotion.SetActive(false);
            }
        }

        public void HideFogOfWar_Image()
        {
            FogOfWar_Image.gameObject.SetActive(false);
        }
        public void ShowFogOfWar_Image()
        {
            FogOfWar_Image.gameObject.SetActive(true);
        }
        /// <summary>
        /// The skill check uses the local selected role, not this player's role; size 1 with a
        /// yingyan value of 0.2 gives 1.2.
        /// </summary>
        public void ChangeFogOfWarScale(float size = 1)
        {
            //技能影响
            if (GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList.Contains(SkillType.yingyan))
            {
                size *= (1 + GamePlayData.GetInstance().SkillDic[5].value2);
            }
            FogOfWar_Image.transform.localScale = Vector3.one * size;
        }

        /// <summary>
        /// Speed-up visual state; resetTransformation reads it to bring the effect back after a
        /// disguise.
        /// </summary>
        private bool isSpeedUp;
        public bool AIisSpeedUp;
        /// <summary>
        /// speedUpTimeTemp counts 0.1 s ticks up to speedUpTime.
        /// </summary>
        private int speedUpTimeTemp;
        private int speedUpTime;

        /// <summary>
        /// 狂奔动画
        /// </summary>
        public void ShowSpeedUpSprites()
        {
            // Skipped while polymorphed. Plays the burst, and WaitforSpeedUpParticle swaps it for
            // the smoke trail; the local player also reports the start to the network.
            if (AddSpeedEffect == null || Polymorph.gameObject.activeSelf)
                return;

            AddSpeedEffect.SetActive(true);
            AddSpeedEffect.GetComponent<Animator>().Play("speedUp");
            StopCoroutine("WaitforSpeedUpParticle");
            StartCoroutine("WaitforSpeedUpParticle");

            isSpeedUp = true;
            if (isSelf)
            {
                PhotonNetworkManager.PlayerStartSpeedUp();
            }
        }

        /// <summary>
        /// 关闭狂奔动画
        /// </summary>
        public void HideSpeedUpSprites()
        {
            // Stops both effects, clears the flag, and on the local player reports the stop.
            AddSpeedEffect.GetComponent<Animator>().Stop();
            AddSpeedEffect.SetActive(false);
            PS_Smoke_R.SetActive(false);

            isSpeedUp = false;
            if (isSelf)
            {
                PhotonNetworkManager.PlayerStopSpeedUp();
            }
        }

        /// <summary>
        /// 狂奔动画协程
        /// </summary>
        /// <returns></returns>
        IEnumerator WaitforSpeedUpParticle()
        {
            // Waits for the length of the current animator state, then switches to smoke only if
            // the speed-up is still on.
            float animationLenth = AddSpeedEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
            yield return new WaitForSeconds(animationLenth);

            if (isSpeedUp)
            {
                AddSpeedEffect.SetActive(false);
                PS_Smoke_R.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// 朝圣者狂奔技能
        /// </summary>
        /// <param name="time"></param>
        public void AISpeedUp(int time)
        {
            // AI speed-up lasting time ticks of 0.1 s, so 30 means 3 s, draining energy each tick
            // through reductEnergy.
            speedUpTime = time;
            speedUpTimeTemp = 0;
            AIisSpeedUp = true;
            ShowSpeedUpSprites();
            InvokeRepeating("reductEnergy", 0.1f, 0.1f);
        }

        /// <summary>
        /// 狂奔消耗法力值
        /// </summary>
        public void reductEnergy()
        {
            // Called every 0.1 s and drains EnergyConsumptionPerSec / 10 per tick; 20 per second
            // drains 2 per tick, and when less than that remains energy is set to 0.
            speedUpTimeTemp++;
            if (speedUpTimeTemp >= speedUpTime)
            {
                cancelAISpeedUp();
            }
            // At zero energy the next tick ends the speed-up; a tick that reaches speedUpTime
            // still drains once.
            if (getEnergy() > 0)
            {
                if (getEnergy() < m_gameData.EnergyConsumptionPerSec / 10)
                    setEnergy(0);
                else
                    setEnergy(getEnergy() - m_gameData.EnergyConsumptionPerSec / 10);
            }
            else
            {
                cancelAISpeedUp();
            }
        }

        /// <summary>
        /// 猎魂模式为玩家增加法力值
        /// </summary>
        public void HuntAddPlayerEnergy_Start()
        {
            // Starts regeneration in hunt mode, or in any mode when the local selected role has
            // the chijiu skill.
            if (gamemode == GameMode.hunt || GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList.Contains(SkillType.chijiu))
            StartCoroutine("AddEnergy_Ie");
        }

        /// <summary>
        ///  猎魂模式为玩家增加法力值
        /// </summary>
        /// <returns></returns>
        IEnumerator AddEnergy_Ie()
        {
            Debug.LogWarning(isSelf + "isSelfisSelfisSelfisSelfisSelf");
            // Loops every 0.1 s while this is the local player, adding a tenth of the per-second
            // amount; level bonus 2 plus basic 3 gives 0.5 per tick, capped by addEnergy. It ends
            // only when isSelf turns false or coroutines on this object stop.
            while (isSelf)
            {
                Debug.LogWarning("AddEnergy_IeAddEnergy_IeAddEnergy_IeAddEnergy_Ie");
                float addEnergyNum = 0;
                if (gamemode == GameMode.hunt)
                {
                    addEnergyNum = playerLevel.levelEnergyAdd + GamePlayData.GetInstance().gameData[GameMode.hunt].basicRepowerPerSecond;
                }
                // chijiu adds SkillDic[4].value2 per second on top, in any mode.
                if (GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList.Contains(SkillType.chijiu))
                {
                    addEnergyNum += GamePlayData.GetInstance().SkillDic[4].value2;
                }

                addEnergy(addEnergyNum / 10);
                yield return new WaitForSeconds(0.1f);
            }

        }

        /// <summary>
        /// 关闭狂奔AI状态
        /// </summary>
        private void cancelAISpeedUp()
        {
            // Stops the drain, restores base speed, resets the tick target and hides the visuals.
            CancelInvoke("reductEnergy");
            if (GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
            {
                setSpeed(m_gameData.GuidanceAINormalSpeed);
            }
            else
            {
                setSpeed(m_gameData.getNormalSpeed());
            }
            speedUpTime = 0;
            AIisSpeedUp = false;
            HideSpeedUpSprites();
        }

        /// <summary>
        /// AI时进行的寻路
        /// </summary>
        /// <param name="startPathIndex">起始寻路index</param>
        /// <param name="targetPathIndex">目标寻路index</param>
        /// <param name="searchPathDeleGate">寻路委托</param>
        /// <param name="baseAIAction">调用寻路方法的对象(朝圣者，迷失者，赏金猎人)便于赋值FindPathSycn和清理船体对象节点</param>
        public void AISearchPath(int startPathIndex, int targetPathIndex, SearchPathDeleGate searchPathDeleGate, BaseAIAction baseAIAction)
        {
            // Reruns this player's pursuer blocking first so the search sees current obstacles.
            pursuerAroundObs();
            MapUtils.MapPos mapPos = MapUtils.MapIndex2TiledMapPos(MapUtils.findIndexToCurrentMapIndex(startPathIndex));

            // An unwalkable start cell aborts the search: the action is flagged, its path cleared
            // and it moves back to its last position; the bounds check only logs.
            if (!MapUtils.MapNodes[startPathIndex])
            {
                baseAIAction.pathNotSearch = true;
                int[] maps = MapUtils.getMapData().layers[0].data;
                if (MapUtils.findIndexToCurrentMapIndex(startPathIndex) >= maps.Length)
                {
                    Debug.LogError(startPathIndex + "startPathIndexstartPathIndexstartPathIndex");
                }

                baseAIAction.FindPathSycn = false;
                baseAIAction.paths.Clear();
                baseAIAction.moveTolastPos();
                return;
            }


            // Map positions go to the seeker as (x, 0, y), with map y on the z axis.
            MapUtils.MapPos startPos = MapUtils.convertPathIndex2PathPos(startPathIndex);
            MapUtils.MapPos targetPos = MapUtils.convertPathIndex2PathPos(targetPathIndex);
            // Passed as the last StartPath argument, which A* Pathfinding's Seeker reads as a
            // graph mask, so 1 searches graph 0 and 2 searches graph 1.
            int searchpath_ShortestPath = 1;
            int searchpath_RandomPath = 2;

            //朝圣者类型巡查走房间中间寻找
            if (GetFaction() == Faction.lamster && gamemode != GameMode.hunt)
            {
                // Actions are matched by runtime type name, so renaming an action class changes
                // which search it gets; LamsterStroll uses search 2 and other lamster actions
                // search 1.
                if (baseAIAction.GetType().ToString() == "LamsterStroll")
                {
                    // Each callback passes the path on and resets the action's retry count.
                    seeker.StartPath(new Vector3(startPos.x, 0, startPos.y), new Vector3(targetPos.x, 0, targetPos.y), (Path p) =>
                    {
                        searchPathDeleGate(p);
                        baseAIAction.reSearchPathcount = 0;
                    },
                    searchpath_RandomPath);

                }
                else
                {

                    seeker.StartPath(new Vector3(startPos.x, 0, startPos.y), new Vector3(targetPos.x, 0, targetPos.y), (Path p) =>
                    {
                        searchPathDeleGate(p);
                        baseAIAction.reSearchPathcount = 0;
                    },
                            searchpath_ShortestPath);
                }


            }
            //迷失者贴墙走
            else if (GetFaction() == Faction.pursuer || GetFaction() == Faction.angel)
            {
                startPos = MapUtils.convertPathIndex2PathPos(startPathIndex);
                targetPos = MapUtils.convertPathIndex2PathPos(targetPathIndex);
                // Pursuers and angels always use search 2.
                seeker.StartPath(new Vector3(startPos.x, 0, startPos.y), new Vector3(targetPos.x, 0, targetPos.y), (Path p) =>
                {
                    searchPathDeleGate(p);
                    baseAIAction.reSearchPathcount = 0;
                },
                searchpath_RandomPath);
            }

            else if (gamemode == GameMode.hunt)
            {
                // Hunt lamsters use search 2 for EatGhost, EatAngel and EatProp, and search 1 for
                // every other action.
                if (baseAIAction.GetType().ToString() == "EatGhost"|| baseAIAction.GetType().ToString() == "EatAngel" || baseAIAction.GetType().ToString() == "EatProp")
                {
                    seeker.StartPath(new Vector3(startPos.x, 0, startPos.y), new Vector3(targetPos.x, 0, targetPos.y), (Path p) =>
                    {
                        searchPathDeleGate(p);
                        baseAIAction.reSearchPathcount = 0;
                    },
                       searchpath_RandomPath);
                }
                else
                {
                    seeker.StartPath(new Vector3(startPos.x, 0, startPos.y), new Vector3(targetPos.x, 0, targetPos.y), (Path p) =>
                    {
                        searchPathDeleGate(p);
                        baseAIAction.reSearchPathcount = 0;
                    },
                            searchpath_ShortestPath);
                }
            }
        }
    }
}
