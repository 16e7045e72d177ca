/*
 * Keeps a static handle to the in-game window and shows the player's HP out of 50 as text and as a
 * fill bar; in single mode, running out of HP pushes the settlement screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : UIBaseWindow
{


	public static GameUI instance;

	private Text playerHp_self;


	private Image image_HP;


	private void Awake()
	{
		instance = this;

		playerHp_self = GameUtility.FindDeepChild<Text>(gameObject, "Text-HP");

		image_HP = GameUtility.FindDeepChild<Image>(gameObject, "Image-HP");
	}

	public void SetPlayer_SelfHP(float hp)
	{
		playerHp_self.text = hp + "/50";
		if (hp <= 0)
		{
			playerHp_self.text = "0/50";
			if (GamePlayData.GetInstance().GetGameMode() == GameMode.single)
			{
				GameOver();
			}
		}

		// For example, 25 HP gives a fill of 0.5, because the divisor is the same 50 shown in the
		// text.
		image_HP.fillAmount = hp / 50;
		Debug.Log(MapUtils.convertTiledMapPos2WorldPos(MapUtils.MapPos.zero));


	}

	public void GameOver()
	{
		UIGameController.GetInstance().Push(UIType.Settlement);
	}
}
