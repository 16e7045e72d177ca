/*
 * Moves the object's x back and forth between -margin and +margin at speed units per second. It
 * optionally rounds the shown position to whole screen pixels, while the unrounded x keeps the
 * motion smooth.
 */
using UnityEngine;

public class CameralController : MonoBehaviour {
	public bool snapToPixel;
	public float x;
	public float pixelPerUnit;
	public float speed = 100.0f;
    /// <summary>
    /// 向右走1，向左走-1
    /// </summary>
    public int right = 1;
	public float margin = 1f;
	// Use this for initialization
	void Start () {
		x = transform.position.x;
		pixelPerUnit = PixelPerUnit();
	}

	float SnapToPixel (float x) {
		// The int cast truncates toward zero, so with 100 pixels per unit, 0.537 becomes 0.53 and
		// -0.537 becomes -0.53.
		int xPixel = (int)(pixelPerUnit * x);
		return xPixel / pixelPerUnit;
	}

	float PixelPerUnit () {
		// This is the view's width in world units: twice the half-height times the aspect ratio.
		float height = Camera.main.orthographicSize * Camera.main.aspect * 2;
		return Screen.width / height;
	}
	
	// Update is called once per frame
	void Update () {
		pixelPerUnit = PixelPerUnit();
		// x can pass a margin by up to one frame's step before the direction flips.
		x =  speed * Time.deltaTime * right+ x;
        if (right == 1)
        {
            if (x >= margin)
            {
                right = -1 ;
            }
        }
        else
        {
            if (x <= -margin)
            {
                right = 1;
            }
        }
        Vector3 pos = transform.position;
        if (snapToPixel)
        {
            pos.x = SnapToPixel(x);
        }
        else
        {
            pos.x = x;
        }
        transform.position = pos;

    }
}
