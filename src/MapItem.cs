/*
 * Shows one map choice in a friend room's map list. Awake finds the background image, name label
 * and selection marker among the children and hooks a click. initMapItem fills the image and label
 * for a map id and name. A click by the room master sends the choice to the hunt or single room
 * controller. showSelect and hideSelect only toggle the marker.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 好友房间里的地图选项（预设体 UIInterface/Matching/MapItem），点击后房主选定该地图
/// </summary>
public class MapItem : MonoBehaviour
{
    //地图在地图列表里的序号，-1 为随机
    public int mapId = -1;
    /// <summary>
    /// Passed on unchanged to chooseMapFinish along with mapId.
    /// </summary>
    private string mapName;

    private Image mapImage;
    private Text mapNameText;
    private GameObject selectGo;

    void Awake()
    {
        mapImage = transform.FindChild("BG").GetComponent<Image>();
        mapNameText = transform.FindChild("MapName").GetComponent<Text>();
        selectGo = transform.FindChild("Select").gameObject;
        selectGo.SetActive(false);
        EventTriggerListener.OnClickAddListener(gameObject, OnClickMapItem);
    }

    public void initMapItem(int mapId, string mapName)
    {
        this.mapId = mapId;
        this.mapName = mapName;
        // Id -1 means random, shown with the generic minimap image.
        if (mapId == -1)
        {
            mapNameText.text = "随机";
            mapImage.sprite = Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;
        }
        else
        {
            string showName;
            // Looks up the display name in the single-mode map table first, then the team table.
            // If neither has it, the raw map name is shown.
            if (!GamePlayData.GetInstance().mapsSingle.TryGetValue(mapName, out showName) && !GamePlayData.GetInstance().mapsTeam.TryGetValue(mapName, out showName))
            {
                showName = mapName;
            }
            mapNameText.text = showName;
            mapImage.sprite = Resources.Load<GameObject>("MiniMap/" + mapName).GetComponent<SpriteRenderer>().sprite;
        }
    }

    public void showSelect()
    {
        selectGo.SetActive(true);
    }

    public void hideSelect()
    {
        selectGo.SetActive(false);
    }

    /// <summary>
    /// 房主点击地图
    /// </summary>
    private void OnClickMapItem()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Every player hears the click sound, but only the room master can choose.
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        // The hunt friend mode goes to the hunt room; every other mode goes to the single room.
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend)
        {
            MatchingHuntRoom.instance.chooseMapFinish(mapId, mapName);
        }
        else
        {
            MatchingSingleRoom.instance.chooseMapFinish(mapId, mapName);
        }
    }
}
