/*
 * Help window that cycles through a list of sprites with left and right buttons, wrapping at both
 * ends. Its download button opens a stored URL, and its close button quits the app. Start finds
 * the child controls and then init binds them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IOSDownHelp : UIBaseWindow
{
    private GameObject Button_ToDown;
    private GameObject Close;
    private int currentSprite;
    private Image Image_Content;
    public List<Sprite> images;
    private GameObject left;
    private GameObject right;
    private string url;

    /// <summary>
    /// The download button opens whatever URL is stored here at the time it is clicked.
    /// </summary>
    public void initUrl(string url)
    {
        this.url = url;
    }

    private void init()
    {
        // Shows the first sprite, so images must hold at least one entry.
        this.Image_Content.sprite = this.images[0];
        EventTriggerListener.Get(this.left).onClick = delegate (GameObject go_, int pos_) {
            // Stepping left from index 0 wraps to the last sprite; with 4 images, index 0 goes to
            // 3.
            if (this.currentSprite > 0)
            {
                this.currentSprite--;
            }
            else
            {
                this.currentSprite = this.images.Count - 1;
            }
            this.Image_Content.sprite = this.images[this.currentSprite];
        };
        EventTriggerListener.Get(this.right).onClick = delegate (GameObject go_, int pos_) {
            // Stepping right from the last index wraps back to 0.
            if (this.currentSprite < (this.images.Count - 1))
            {
                this.currentSprite++;
            }
            else
            {
                this.currentSprite = 0;
            }
            this.Image_Content.sprite = this.images[this.currentSprite];
        };
        EventTriggerListener.Get(this.Button_ToDown).onClick = delegate (GameObject go_, int pos_) {
            Application.OpenURL(this.url);
        };
        // Closing quits the whole application rather than hiding the window.
        EventTriggerListener.Get(this.Close).onClick = delegate (GameObject go_, int pos_) {
            Application.Quit();
        };
    }

    private void Start()
    {
        this.left = GameUtility.FindDeepChild(base.gameObject, "Button_GoLeft").gameObject;
        this.right = GameUtility.FindDeepChild(base.gameObject, "Button_GoRight").gameObject;
        this.Image_Content = GameUtility.FindDeepChild<Image>(base.gameObject, "Image-Content");
        this.Button_ToDown = GameUtility.FindDeepChild(base.gameObject, "Button-ToDown").gameObject;
        this.Close = GameUtility.FindDeepChild(base.gameObject, "Button-Close").gameObject;
        this.init();
    }
}
