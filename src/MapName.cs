/*
 * Shows the display name of a map, looked up by key in the single or team map table depending on
 * the current game mode.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 记住对应序号
/// </summary>
public class MapName : MonoBehaviour {

    Text nameTxt;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setMapName(string name)
    {
        // The label is looked up on every call rather than cached, so this works even before Start
        // runs; for any mode outside the four cases the text is left unchanged.
        nameTxt = transform.FindChild("name").GetComponent<Text>();
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.single:
                nameTxt.text = GamePlayData.GetInstance().mapsSingle[name]+string.Empty;
                break;
            case GameMode.singleFriend:
                nameTxt.text = GamePlayData.GetInstance().mapsSingle[name] + string.Empty;
                break;
            case GameMode.team:
                nameTxt.text = GamePlayData.GetInstance().mapsTeam[name] + string.Empty;
                break;
            case GameMode.teamFriend:
                nameTxt.text = GamePlayData.GetInstance().mapsTeam[name] + string.Empty;
                break;
        }
    }

}
