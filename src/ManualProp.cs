/*
 * A networked prop (banana, bomb or cobweb) left on the map that goes off when a player touches
 * it. Trigger entries are handled only on the client that owns the PhotonView. Entering a "hide"
 * area makes the prop translucent and stores its sorting order, which Update then adjusts based on
 * whether the local player is hidden. Touching a living player sends the prop type and that
 * player's id through PhotonNetworkManager.triggerProp, then destroys the prop on every client.
 * isActive starts false and becomes true on the first trigger exit, so usePlayer cannot set the
 * prop off before then.
 */
using UnityEngine;
using DG.Tweening;
using Peekaboo;

/// <summary>
/// 手动道具
/// </summary>
public class ManualProp : MonoBehaviour {

	public PropType propType;

	//道具持续时间 （香蕉、陷阱）
	private float duration;
	private SpriteRenderer sr;
	private Player player;
	public Player usePlayer;
	//陷阱开启标志
	private bool isActive = false;
	//判断道具是否在草丛里面
	public bool isInHiden = false;
	//道具所在层级
	private int sortingOrder;
	Tweener doScale;
    private PhotonView photonView;
    // Use this for initialization
    void Start () {
		sr = GetComponent<SpriteRenderer>();
		// Gives the prop a Rigidbody2D with zero gravity, so it takes part in 2D physics contacts
		// without falling.
		sr.gameObject.AddComponent<Rigidbody2D>();
		sr.gameObject.GetComponent<Rigidbody2D>().gravityScale = 0;
        photonView = GetComponent<PhotonView>();
    } 

	private void OnTriggerExit2D(Collider2D other)
	{
		// Any collider leaving the prop arms it, including the player who dropped it walking away.
		isActive = true;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
        if (photonView.isMine){
            if (other.tag.Equals("hide"))
            {
                isInHiden = true;
                Debug.Log(" Prop Is In hide");
                // Keeps the RGB channels and lowers only the alpha, so the prop looks translucent
                // inside a hide area.
                this.gameObject.GetComponent<SpriteRenderer>().color = new Color(this.gameObject.GetComponent<SpriteRenderer>().color.r,
                                                                                 this.gameObject.GetComponent<SpriteRenderer>().color.g,
                                                                                 this.gameObject.GetComponent<SpriteRenderer>().color.b,
                                                                                 0.627451f);
                // Base order that Update either restores or raises by 9999.
                sortingOrder = this.gameObject.GetComponent<SpriteRenderer>().sortingOrder;
            }
            else if (other.tag.Equals("Player"))
            {
                if (other.GetComponent<Player>() != null)
                {
                    player = other.GetComponent<Player>();
                }
                // Example: usePlayer is still standing on the prop it just dropped, so isActive is
                // false and the ids match; nothing happens. Any other player sets the prop off at
                // once.
                if (isActive || player.GetPhotonPlayerId() != usePlayer.GetPhotonPlayerId())
                {
                    if (player != null && !player.isDie)
                    {
                        // Hides the sprite right away so it disappears locally before the network
                        // destroy arrives.
                        sr.enabled = false;
                        // Each case sends the type as an int plus the victim's id. A type with no
                        // case sends nothing, but the prop is still destroyed below.
                        switch (propType)
                        {
                            case PropType.banana:
                                PhotonNetworkManager.triggerProp((int)PropType.banana, player.GetPhotonPlayerId());
                                break;
                            case PropType.Bomb:
                                sr.enabled = false;
                                PhotonNetworkManager.triggerProp((int)PropType.Bomb, player.GetPhotonPlayerId());
                                break;
                            case PropType.Cobweb:
                                PhotonNetworkManager.triggerProp((int)PropType.Cobweb, player.GetPhotonPlayerId());
                                break;
                        }
                        // Removes the prop on all clients. The step-on sound plays only on this
                        // client.
                        PhotonNetwork.Destroy(gameObject);
                        AudioManager.instance.PlayEffect(SoundType.Sound_StepOnProp);
                    }
                }
            }
        }
    }

    //取消
    void cancelProp()
	{
		// Clears the stun for banana and cobweb only. A bomb or a missing player leaves the stun
		// unchanged.
		switch (propType)
		{
			case PropType.banana:
				if(player != null){
					player.isStun = false;
				}
				break;
			case PropType.Cobweb:
				if(player != null){
					player.isStun = false;
				}
				break;
		}

	}
	void ChangePropSize()
	{
		Debug.Log ("ChangeSize");
        // Turns the collider off so the growing prop cannot set anything off while the tween runs.
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
		// Scales linearly to 150 over 1.5 seconds, then hides the sprite and destroys the prop
		// across the network.
		doScale = transform.DOScale(150,1.5f);
		doScale.PlayForward();
        doScale.SetEase(Ease.Linear);
        doScale.OnComplete(()=>{
			sr.enabled = false;
            PhotonNetwork.Destroy(gameObject);
        });

	}
	// Update is called once per frame
	void Update () {
		// This runs only after the prop has entered a hide area. It lifts the prop 9999 above its
		// stored order while the local player is hidden and restores the stored order otherwise.
		if(isInHiden){
            if (PlayerManager.getInstance().GetSelfPlayer().isHide)
            {
                this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder + 9999;
            }
            else
            {
                this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
            }
		}
	}
}
