using UnityEngine;
using UnityEngine.UI;

//玩家注册完第一次登录界面的引导
public class NewGuideForNewPlayer : UIBaseWindow
{

    public NewGuideForNewPlayer()
    {
        
    }

	// Use this for initialization
	void Awake ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
