/*
 * Drives the self player's speed boost: a press on this object or the Space key switches to fast
 * speed and starts an energy drain, and a release restores normal speed and stops it. startGame
 * must run first, because it caches the player and the current mode's data and attaches the
 * pointer handlers. Each frame, Update copies the energy into a fill image. Each drain tick also
 * publishes the energy to the Photon player's custom properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedUp : MonoBehaviour {
    /// <summary>
    /// Scale given to the SpeedUp child while the boost is held; Vector3.one is put back on
    /// release.
    /// </summary>
    public Vector3 targetScale = new Vector3(0.8f, 0.8f, 0);
    private Peekaboo.Player selfPlayer;
    private Image speedupImageFillAmount;
    private GameObject sonSpeedUpObj;
    private bool isStartGame;

    private GameMode gameMode;//游戏模式
    private GameData gameData;

    void Awake()
    {
        // Both lookups go by child name, so renaming those children breaks them.
        speedupImageFillAmount = GameUtility.FindDeepChild<Image>(gameObject, "SpeedUpFillMount");
        sonSpeedUpObj = GameUtility.FindDeepChild(gameObject, "SpeedUp").gameObject;
    }

    public void startGame()
    {
        selfPlayer = PlayerManager.getInstance().GetSelfPlayer();
        gameMode = GamePlayData.GetInstance().GetGameMode();
        gameData = GamePlayData.GetInstance().gameData[gameMode];
        isStartGame = true;
        // The boost only starts while energy is left; with none, the press just hides the boost
        // sprites. The drain first runs 0.1 s after the press, then every 0.1 s.
        EventTriggerListener.Get(gameObject).onPointDown = delegate (GameObject go, int index) {
                if (selfPlayer.getEnergy() > 0)
                {
                    PlayerManager.getInstance().GetSelfPlayer().setSpeed(gameData.getFastSpeed());
                    AudioManager.instance.PlayGameSoundAudio(PropType.SpeedUp, selfPlayer.GetPhotonPlayerId(), false);
                    InvokeRepeating("reductEnergy", 0.1f, 0.1f);
                    sonSpeedUpObj.transform.localScale = targetScale;
                    selfPlayer.ShowSpeedUpSprites();
                }
                else
                {
                    selfPlayer.HideSpeedUpSprites();
                }
        };

        EventTriggerListener.Get(gameObject).onUp = delegate (GameObject go, int index) {
            Debug.Log("UP");
            PlayerManager.getInstance().GetSelfPlayer().setSpeed(GamePlayData.GetInstance().gameData[gameMode].getNormalSpeed());
            selfPlayer.HideSpeedUpSprites();

            // CancelInvoke with no arguments stops every pending Invoke on this component, here
            // the energy drain.
            CancelInvoke();
            sonSpeedUpObj.transform.localScale = Vector3.one;
        };
    }

    /// <summary>
    /// Runs ten times a second, so each tick takes a tenth of the per-second cost, less the role's
    /// reduction for its level. For example, a cost of 20 and a reduction of 5 take 1.5 per tick,
    /// or 15 per second.
    /// </summary>
    private void reductEnergy()
    {
        if (selfPlayer.getEnergy() > 0)
        {
            // When less than a tenth of the unreduced cost remains, energy is set straight to 0
            // instead of going below it.
            if (selfPlayer.getEnergy() < gameData.EnergyConsumptionPerSec / 10)
            {
                selfPlayer.setEnergy(0);
            }
            else
            {
                selfPlayer.setEnergy(
                selfPlayer.getEnergy() - (gameData.EnergyConsumptionPerSec -
                GamePlayData.GetInstance().AllRoleInfoDic[PlayerManager.getInstance().GetSelfPlayer().getPlayerInfo().selectedPlayerID].eneyerConsumptiReduct[PlayerManager.getInstance().GetSelfPlayer().getPlayerInfo().selectedRoleLevel]) / 10);
            }
        }
        else
        {
            CancelInvoke();
            // At zero the drain stops. In guidance mode the bar refills to MaxEnergy plus the
            // role's starting bonus for its level; otherwise speed drops back to normal.
            if(GamePlayData.GetInstance().GetGameMode() == GameMode.guidance) {
                 PlayerManager.getInstance().GetSelfPlayer().setEnergy(gameData.MaxEnergy + GamePlayData.GetInstance().AllRoleInfoDic[selfPlayer.getPlayerInfo().selectedPlayerID].addInitalEnergy[selfPlayer.getPlayerInfo().selectedRoleLevel]);
 
             } else {
                  PlayerManager.getInstance().GetSelfPlayer().setSpeed(gameData.getNormalSpeed());
            }
        
        }
      
             // Runs on every tick, the zero case included, so other clients see the energy under
             // the "Engrgy" key.
             PhotonPlayer me = PhotonNetwork.player;
            ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
            hash.Add("Engrgy",selfPlayer.getEnergy());

            me.SetCustomProperties(hash, null, false);
        
    }

    void Update()
    {

        // Keyboard path that mirrors the pointer handlers but skips the scale change and the boost
        // sprites.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (selfPlayer.getEnergy() > 0)
            {
                PlayerManager.getInstance().GetSelfPlayer().setSpeed(gameData.getFastSpeed());
                AudioManager.instance.PlayGameSoundAudio(PropType.SpeedUp, selfPlayer.GetPhotonPlayerId(), false);
                InvokeRepeating("reductEnergy", 0.1f, 0.1f);
            }
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {

            Debug.Log("UP");
            PlayerManager.getInstance().GetSelfPlayer().setSpeed(gameData.getNormalSpeed());
            CancelInvoke();
        }

        if (isStartGame)
        {
            SynchronousEnergyInformation();
        }
    }

    public void SynchronousEnergyInformation()
    {
        // Fill is current energy over allEnergyNum; for example, 30 of 100 gives 0.3.
        speedupImageFillAmount.fillAmount = selfPlayer.getEnergy() / selfPlayer.allEnergyNum;
    }
}
