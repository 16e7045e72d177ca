/*
 * Drives the on-screen button for the local player's manual prop: it shows the held prop's icon,
 * uses the prop on click, and can be locked with an overlay. changeProp sets the icon, a
 * successful click uses the prop and hides the icon, and CanNotUseProp and CanUseProp toggle the
 * lock. Child lookups happen in Start, so the other methods need Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSQLData;

public class CurrentProp : MonoBehaviour
{
    private Image propIcon;
    Image PropI_Notuse;
    private bool isCanUserProp = true;

    void Start()
    {
        propIcon = transform.FindChild("PropIcon").GetComponent<Image>();
        PropI_Notuse = transform.FindChild("PropI_Notuse").GetComponent<Image>();
        PropI_Notuse.gameObject.SetActive(false);
        propIcon.enabled = false;

        EventTriggerListener.Get(this.gameObject).onClick = delegate (GameObject go, int index)
          {
              // Use requires the lock to be off, a manual prop to be held, and the player to be
              // alive; otherwise the click does nothing.
              if (isCanUserProp && PlayerManager.getInstance().GetSelfPlayer().getManualProp() != null && !PlayerManager.getInstance().GetSelfPlayer().isDie)
              {
                  Debug.LogError(PlayerManager.getInstance().GetSelfPlayer().getMaualPropType()+ "PlayerManager.getInstance ().GetSelfPlayer ().getMaualPropType()");
                  PlayerManager.getInstance().GetSelfPlayer().getManualProp().useProp(PlayerManager.getInstance().GetSelfPlayer().getMaualPropType(), PlayerManager.getInstance().GetSelfPlayer().GetPhotonPlayerId());
                  // The icon is hidden right after use; a later changeProp call shows it again.
                  propIcon.enabled = false;
              }
          };
    }

    public void changeProp(string propName)
    {

        propIcon.enabled = true;
        Debug.Log(propName + "propName");
        // The sprite comes from a Resources prefab's SpriteRenderer: for propName "Bomb" the path
        // is "Game/Prop/Bombicon".
        propIcon.sprite = Resources.Load<GameObject>("Game/Prop/" + propName + "icon").GetComponent<SpriteRenderer>().sprite;
    }

    public void CanNotUseProp()
    {
        PropI_Notuse.gameObject.SetActive(true);
        // The overlay and the flag change together, so the lock that blocks clicks is always
        // visible.
        isCanUserProp = false;
    }

    public void CanUseProp()
    {
        PropI_Notuse.gameObject.SetActive(false);
        isCanUserProp = true;
    }


    // Update is called once per frame
    void Update()
    {

    }

}
