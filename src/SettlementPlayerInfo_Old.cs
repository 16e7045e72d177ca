/*
 * Fills one player's row on the settlement screen with name, place, flag and a friend or enemy
 * tint, and lets the viewer send a friend request to that player. Awake finds the child widgets by
 * name and wires the add-friend button. Init must run after Awake, because it writes into those
 * widgets. The click handler reads the player stored by Init.
 */
using UnityEngine;
using UnityEngine.UI;
using Peekaboo;

public class SettlementPlayerInfo_Old : MonoBehaviour {

    public Color friendColor;
    public Color enemyColor;
    /// <summary>
    /// Chosen in Init, then applied to both the name and place texts.
    /// </summary>
    private Color chooseColor;
    private GameObject addFriendBtn;
    private Player player;
    private Text nameTxt;
    private Text placeTxt;
    private Image friendOrEnemyImg;
    private Image countryImg;
    private string places = "";

    private void Awake()
    {
        addFriendBtn = GameUtility.FindDeepChild(gameObject, "Button-AddFriend").gameObject;
        friendOrEnemyImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Frame");
        countryImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Country");
        placeTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Place");
        nameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Name");
        EventTriggerListener.OnClickAddListener(addFriendBtn, OnClickAddFriend);
    }
    public void Init(Player players, Settlement settle)
    {
        player = players;
        // In team mode, the frame sprite and tint depend on whether this player's faction matches
        // settle.PlayerFaction. In other modes the frame is left as it is and the tint is always
        // enemyColor.
        if(GamePlayData.GetInstance().GetGameMode() == GameMode.team)
        {
            if(player.GetFaction() != settle.PlayerFaction)
            {
                Debug.Log("Diren");
                chooseColor = enemyColor;
                friendOrEnemyImg.sprite = UIResourceManager.GetInstance().GetSettleItemFrame("Enemy");
            }
            else if(player.GetFaction() == settle.PlayerFaction)
            {
                Debug.Log("Friend");
                chooseColor = friendColor;
                friendOrEnemyImg.sprite = UIResourceManager.GetInstance().GetSettleItemFrame("Friend");
            }

        }
        else
        {
            chooseColor = enemyColor;
        }
        // The button is hidden for players who are already friends and for the local player's own
        // row.
        if (FriendsManager.defaultManager.GetIsFriend(player.getPlayerInfo().id)
            || player.getPlayerInfo().id == GamePlayData.GetInstance().PlayerID)
        {
            addFriendBtn.gameObject.SetActive(false);
        }
        else
        {
            addFriendBtn.gameObject.SetActive(true);
        }
        nameTxt.text = players.getPlayerInfo().playerName;
        UnityEngine.Debug.Log(players.getPlayerInfo().region);
        // An empty region, "0" or null falls back to the country, so a player with region "0"
        // shows their country instead.
        if (players.getPlayerInfo().region == "" || players.getPlayerInfo().region == "0" || players.getPlayerInfo().region == null)
        {
            places = players.getPlayerInfo().country;
        }
        else
        {
            places = players.getPlayerInfo().region;
        }
        placeTxt.text = places;
        string country = players.getPlayerInfo().country;
        // A null or unknown country is replaced by a fixed key. The lookup below assumes that key
        // is present in the ensign dictionary.
        if (country == null || !GamePlayData.GetInstance().getEnsignDict().ContainsKey(country))
        {
            country = "中国";
        }
        // The dictionary value names a prefab under Game/ensign. That prefab's SpriteRenderer
        // sprite becomes the flag.
        countryImg.sprite = Resources.Load<GameObject>("Game/ensign/" + GamePlayData.GetInstance().getEnsignDict()[country]).GetComponent<SpriteRenderer>().sprite;


        nameTxt.color = chooseColor;
        placeTxt.color = chooseColor;
    }

    private void OnClickAddFriend()
    {
        int friendNum = FriendsManager.defaultManager.GetFriendsTotalNum();
        int friendLimit = GamePlayData.GetInstance().FriendNumberLimit;
        // When the friend count is at or above the limit, only a tip is shown and no request is
        // sent.
        if (friendNum >= friendLimit)
        {
            UIGameController.GetInstance().Push(UIType.Tip);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().
                Init("您的好友位已满！", false, null, true);
            return;
        }
        KFSocketIOManager.getInstance().sendAddFriendEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, player.getPlayerInfo().id);
        // Hiding the button stops repeat requests from this row until Init shows it again.
        addFriendBtn.gameObject.SetActive(false);
    }
}
