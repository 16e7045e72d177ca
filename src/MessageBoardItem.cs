/*
 * Fills one message-board entry from a MessageBoardData record. Awake caches the child widgets by
 * name, so Init must run after it. Init then writes the sender name, an age label, the place and a
 * flag sprite. For the main interface, the message is first trimmed by FromMainInterface.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class MessageBoardItem : MonoBehaviour
{
	Text placeTxt;
	Text messageTxt;
	Text timeTxt;
	Image countryImg;
	Text regionTxt;
	Text nameTxt;
	MessageBoardData mbdScript;
	string place;

	string minutes;
	int change;

	// Use this for initialization
	void Awake ()
	{
		placeTxt = GameUtility.FindDeepChild<Text> (this.gameObject,"Text_Place");
		messageTxt = GameUtility.FindDeepChild<Text> (this.gameObject,"Text_message");
		timeTxt = GameUtility.FindDeepChild<Text> (this.gameObject,"Text_Time");
		nameTxt = GameUtility.FindDeepChild<Text> (this.gameObject, "Text_name");
		countryImg = GameUtility.FindDeepChild<Image> (this.gameObject,"Image-Country");
	}

	public void Init (MessageBoardData mbd,bool isMainInterface = false)
	{
		
        mbdScript = mbd;
		int nowTime = GameUtility.ConvertDateTimeInt (System.DateTime.Now);
		// Integer division by 60, and the branches below read the result as minutes. For example,
		// a difference of 7200 gives 120, which lands in the hours branch as 2. Any result under
		// 1, including a negative one, takes the first branch.
		change = (nowTime - mbdScript.oldTime) / 60;
		if (change < 1) {
			minutes = "刚刚";
		} else if (change < 60 * 24 && change >= 60) {
			minutes = change / 60 + "小时前";
		} else if (change >= 60 * 24) {
			minutes = change / (60 * 24) + "天前";
		} else {
			minutes = change + "分钟前";
		}
		nameTxt.text = mbdScript.sendPlayerName;
        if(isMainInterface)
        {
            FromMainInterface(mbdScript.message);
        }else
        messageTxt.text = mbdScript.message;
		timeTxt.text = minutes;
		string country = mbdScript.country;
		// A country missing from the ensign dictionary falls back to the default key, so the flag
		// lookup below finds an entry. For that key the region is shown; otherwise the country is
		// shown.
		if(!GamePlayData.GetInstance ().getEnsignDict ().ContainsKey(country))
		{
			country = "中国";
		}
		if (country == "中国") 
		{
			 place = mbdScript.region;
		}
		else if (country!="中国") 
		{
			place = mbdScript.country;
		}
		placeTxt.text = place;
		countryImg.sprite = Resources.Load<GameObject> ("Game/ensign/" + GamePlayData.GetInstance ().getEnsignDict ()[country]).GetComponent<SpriteRenderer> ().sprite;
	}

    //截取之后的信息
    void FromMainInterface( string message)
    {
        string messageBack = message;
        int length = 0;
        int chineseMakor = 0;
        int else_Maktor = 0;
        Regex chinese = new Regex("[\u4e00-\u9fa5]");
        // CJK ideographs weigh 24 and other characters 14. When the running total first passes
        // 330, the text is cut after the current character and an ellipsis is added. For example,
        // thirteen ideographs reach 312 and the fourteenth makes 336, so all fourteen are kept.
        for (int w = 0; w < messageBack.Length;w++ )
        {
            char temp = messageBack[w];
            if(chinese.IsMatch(temp.ToString()))
            {
                length += 24;
                chineseMakor++;
            }
            else if(!chinese.IsMatch(temp.ToString()))
            {
                length += 14;
                else_Maktor++;
            }
            if(length>330)
            {
                messageBack = messageBack.Substring(0,chineseMakor+else_Maktor);
                messageTxt.text = messageBack + "...";
                return;
            }
        }
        messageTxt.text = messageBack;
    }

	// Update is called once per frame
	void Update ()
	{
		
	}
}
