/*
 * Shows the player's six rune counts from GamePlayData in six Text labels. Counts are read on
 * enable and again, while the object is enabled, whenever the knapsack-update or role-level-up
 * event fires. The listeners are added in OnEnable and removed in OnDisable, so a hidden panel
 * receives none and catches up on its next enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneInfo : MonoBehaviour
{
    private Text runeA;
    private Text runeB;
    private Text runeC;
    private Text runeD;
    private Text runeS;
    private Text runeR;

	void Awake ()
	{
	    runeA = GameUtility.FindDeepChild<Text>(gameObject, "Text_RuneA");
	    runeB = GameUtility.FindDeepChild<Text>(gameObject, "Text_RuneB");
	    runeC = GameUtility.FindDeepChild<Text>(gameObject, "Text_RuneC");
	    runeD = GameUtility.FindDeepChild<Text>(gameObject, "Text_RuneD");
	    runeS = GameUtility.FindDeepChild<Text>(gameObject, "Text_RuneS");
	    runeR = GameUtility.FindDeepChild<Text>(gameObject, "Text_RuneR");
	}

    void OnEnable()
    {
        // Refreshing before registering covers any change made while the panel was disabled.
        UpdateRuneNum();
        RegisterEvent();
    }

    void OnDisable()
    {
        UnRegisterEvent();
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_update_knapsack_info", UpdateRuneNum);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<int>("event_role_level_up", RuneNumChange);
    }

    public void UnRegisterEvent()
    {
        // Removal passes the same methods used in RegisterEvent, so the listeners added there are
        // the ones taken off.
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_update_knapsack_info", UpdateRuneNum);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<int>("event_role_level_up", RuneNumChange);
    }

    public void UpdateRuneNum()
    {
        runeA.text = GamePlayData.GetInstance().Rune_A_Number + string.Empty;
        runeB.text = GamePlayData.GetInstance().Rune_B_Number + string.Empty;
        runeC.text = GamePlayData.GetInstance().Rune_C_Number + string.Empty;
        runeD.text = GamePlayData.GetInstance().Rune_D_Number + string.Empty;
        runeS.text = GamePlayData.GetInstance().Rune_S_Number + string.Empty;
        runeR.text = GamePlayData.GetInstance().Rune_R_Number + string.Empty;
    }

    /// <summary>
    /// Matches the int listener signature of the level-up event; the value is ignored and all six
    /// counts are read again.
    /// </summary>
    void RuneNumChange(int num)
    {
        UpdateRuneNum();
    }
}
