/*
 * Makes a hiding spot's child sprites half transparent while the local player is hidden in the
 * spot whose hideNum matches. The colour is restored once that player stops hiding. Update polls
 * the local player every frame, and isInHide records that a fade was applied so a restore is due.
 * Entering the trigger plays a squash tween.
 */
using UnityEngine;
using Peekaboo;
using DG.Tweening;
public class Hide : MonoBehaviour
{
    public int hideNum;
    bool isInHide = false;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerManager.getInstance().GetSelfPlayer() != null)
        {
            if (PlayerManager.getInstance().GetSelfPlayer().isHide)
            {
                // Being hidden in a different spot leaves this spot's sprites unchanged.
                if (PlayerManager.getInstance().GetSelfPlayer().hideNum == hideNum)
                {
                    foreach (Transform tmpCom in transform)
                    {
                        if (tmpCom.GetComponent<SpriteRenderer>() != null)
                        {
                            if (!isInHide)
                            {
                                tmpCom.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
                                isInHide = true;
                            }
                        }

                    }
                }
            }
            else
            {
                // The restore runs only once the local player is no longer hidden at all; moving
                // into another spot does not restore it.
                if (isInHide)
                {
                    isInHide = false;
                    foreach (Transform tmpCom in transform)
                    {
                        if (tmpCom.GetComponent<SpriteRenderer>() != null)
                        {
                            tmpCom.GetComponent<SpriteRenderer>().color = Color.white;
                        }
                    }
                }
            }
        }

    }

    private void OnTriggerExit2D(Collider2D other)
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {

        // Names containing banana or cobweb, in any letter case, don't start the bounce, and
        // neither do dead players.
        if (other.gameObject.name.ToLower().Contains("banana") || other.gameObject.name.ToLower().Contains("cobweb"))
        {
            return;
        }

        if (other.GetComponent<Player>() != null && other.GetComponent<Player>().isDie)
        {
            return;
        }


        // Same squash tween as the pickups: from (1.05, 0.9) to (0.85, 1.15) over 0.25 s, then
        // back to unit scale.
        var seq = gameObject.transform.GetChild(0).transform.DOScale(new Vector3(0.85f, 1.15f, 1), 0.25f).SetLoops(1, LoopType.Yoyo).SetEase(Ease.Linear).ChangeStartValue(new Vector3(1.05f, 0.9f, 1), -1);
        seq.OnComplete(() =>
        {
            gameObject.transform.GetChild(0).transform.localScale = new Vector3(1, 1, 1);
        });

    }
}
