/*
 * Turns joystick input into player movement and drives the main camera so it follows the player or
 * a guidance AI player. setPlayer caches the player's transform, its first child (the canvas),
 * facing scales and Spine skeletons. Start caches the scene objects and the grave speed, so both
 * must run before onMove or LateUpdate touch those fields. onMove moves and flips the player,
 * updates the camera target and offsets, then calls onMoveStart. LateUpdate eases the main camera
 * toward that target and copies the result to the flash camera. onMoveStart and onMoveEnd switch
 * animations and toggle isEnd, which picks how LateUpdate chases the target.
 */
using UnityEngine;
using UnityEngine.UI;
using Peekaboo;
using Spine.Unity;

public class JoyStickScript : MonoBehaviour
{
	private GameObject m_playerObj;
	private Player m_playerScript;
	private Transform m_playerTransform;
	private Transform m_canvasTransform;
	/// <summary>
	/// Left and right scales differ only in the sign of x; y and z are copied from the transforms
	/// when setPlayer runs.
	/// </summary>
	private Vector3 m_playerScaleLeft;
	private Vector3 m_playerScaleRight;
	private Vector3 m_canvasScaleLeft;
	private Vector3 m_canvasScaleRight;
    private SkeletonAnimation m_playerSkt;
    private SkeletonAnimation m_playerGhostSkt;
	private Vector3 m_graveMovingOffset = new Vector3(0,0,0);

	/// <summary>
	/// Camera target, rebuilt in onMove and LateUpdate; its z is always -882.
	/// </summary>
	public Vector3 mTragetPos;
	public bool isMoving = false;
	private float m_slugCameraOffset = 0.35714286f;

	private GameObject m_staticJoyStickImage;

	/// <summary>
	/// Either 1 or -1; -1 reverses both the movement direction and the facing test in onMove.
	/// </summary>
	private int m_dir = 1;
    private float m_graveSpeed;

	/// <summary>
	/// Offsets added to the camera target while moving; set in onMove and used by LateUpdate only
	/// while isEnd is false.
	/// </summary>
	private float offectX;
	private float offectY;
	private bool isEnd = false;

	public bool isTransformation = false;

    private Camera flashBlackCamera;

    [HideInInspector] public ETCJoystick etcJoy;
	[HideInInspector] public GameObject arrow;


	/// <summary>
	/// Only the first call takes effect; later calls log an error and keep the first player. The
	/// player must have a child at index 0 and a ghostHackGO with a SkeletonAnimation.
	/// </summary>
	public void setPlayer(Player playerScript)
	{
		if(m_playerScript == null){
			m_playerScript = playerScript;
			m_playerObj = playerScript.gameObject;
			m_playerTransform = m_playerObj.transform;
			m_canvasTransform = m_playerTransform.GetChild(0).transform;
			m_playerScaleLeft = new Vector3(-0.5f, m_playerTransform.localScale.y, m_playerTransform.localScale.z);
			m_playerScaleRight = new Vector3(0.5f, m_playerTransform.localScale.y, m_playerTransform.localScale.z);
			m_canvasScaleLeft = new Vector3(-0.028571429f, m_canvasTransform.localScale.y, m_canvasTransform.localScale.z);
			m_canvasScaleRight = new Vector3(0.028571429f, m_canvasTransform.localScale.y, m_canvasTransform.localScale.z);
            m_playerSkt = m_playerObj.GetComponent<SkeletonAnimation>();
            m_playerGhostSkt = m_playerScript.ghostHackGO.GetComponent<SkeletonAnimation>();
		}else{
			Debug.LogError("已经初始化Player了");
		}
	}

	public void setDirOpposite()
	{
		m_dir = -1;
	}

	public void resetDirOpposite()
	{
		m_dir = 1;
	}

	public void setTransformation()
	{
		isTransformation = true;
	}

	public void resetTransformation()
	{
		isTransformation = false;
	}

    private Vector2 velocity;
    public void onMove(Vector2 v)
    {
        arrow.SetActive(true);
		arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -MapUtils.VectorAngle(new Vector2(0, 1), v)));
        isMoving = true;
        // When this check fails, only the arrow and onMoveStart run, so the animation still
        // switches even though the player does not move.
        if (m_playerObj != null && !m_playerScript.isStun && m_playerScript.isCanMove && GetComponent<Image>().enabled)
        {
			if(m_playerScript.isDie && !GameUIManager.instance.ISGhostedWatch && !m_playerScript.isGhost && !m_playerScript.isDownZero) return;
            // Normalizing makes the step independent of stick deflection: v=(0.3,0) gives
            // dir=(1,0), or (-1,0) when m_dir is -1.
            Vector2 dir = v.normalized * m_dir;
			// A downed player who is not ghost-watching moves at the grave speed; otherwise the
			// step is getSpeed()/5 per call.
			if(m_playerScript.isDownZero && !GameUIManager.instance.ISGhostedWatch)
			{
				m_playerTransform.position += new Vector3(dir.x * m_graveSpeed, dir.y * m_graveSpeed, 0);
			}else
			{
				float speed = m_playerScript.getSpeed() / 5;
				m_playerTransform.position += new Vector3(dir.x * speed, dir.y * speed, 0);
			}
 
            // Raises the target by 6 × 0.35714286 ≈ 2.142857 above the player.
            mTragetPos = new Vector3(m_playerTransform.position.x, m_playerTransform.position.y + m_slugCameraOffset * 6, -882);
            // Positive x after m_dir picks the left scale; facing is left alone while transformed,
            // because LateUpdate forces the right scale.
            if(v.x * m_dir > 0)
            {
				if(!isTransformation)
				{
               		m_playerTransform.localScale = m_playerScaleLeft;
               		m_canvasTransform.localScale = m_canvasScaleLeft;
				}
            }
            else if(v.x * m_dir < 0)
            {
                if(!isTransformation)
                {
					m_playerTransform.localScale = m_playerScaleRight;
					m_canvasTransform.localScale = m_canvasScaleRight;
				}
            }

            // Uses raw v, ignoring m_dir. With x ≤ 0, the offset turns positive only once the
            // camera is within m_slugCameraOffset of the target; otherwise it keeps its last
            // value.
            if(v.x > 0)
            {
                offectX = -m_slugCameraOffset;
            }else if(Mathf.Abs(Vector3.Distance(Camera.main.transform.position, mTragetPos)) < m_slugCameraOffset)
            {
                offectX = m_slugCameraOffset;
            }

            if(v.y > 0)
            {
                offectY = -m_slugCameraOffset;
            }
            else if (Mathf.Abs(Vector3.Distance(Camera.main.transform.position, mTragetPos)) < m_slugCameraOffset)
            {
                offectY = m_slugCameraOffset;
            }

        }
        onMoveStart();
    }

    void Start()
	{
        flashBlackCamera = GameObject.Find("FlashBlackCamera").GetComponent<Camera>();
		m_staticJoyStickImage = transform.parent.FindChild("StaticJoyStick").gameObject;
		arrow = transform.FindChild("Arrow").gameObject;
		etcJoy = GetComponent<ETCJoystick>();
		// Divided by 5, the same as the getSpeed()/5 step in onMove.
		m_graveSpeed = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].GraveSpeed / 5;
    }


	void LateUpdate()
	{
		// Forces the right-facing scale every frame while transformed, overriding any flip made in
		// onMove.
		if(isTransformation)
		{
			m_playerTransform.localScale = m_playerScaleRight;
			m_canvasTransform.localScale = m_canvasScaleRight;
		}

		// Nothing in this class reactivates the image, since showStaticJoyStick is empty.
		if (GamePlayData.GetInstance().IsEndGame || hiddStaticJoyStickImage)
        {
            m_staticJoyStickImage.SetActive(false);
        }

        if(GuidanceManager.isCameraMove)
		{
	        if (m_playerObj != null)
	        {
	            mTragetPos = new Vector3(m_playerTransform.position.x, m_playerTransform.position.y + m_slugCameraOffset * 6, -882);
				// After the move ends, the camera closes 12% of the remaining gap each frame, with
				// no offsets: 10 units away moves it 1.2 units.
				if(isEnd)
				{
					Vector3 position = Vector3.Lerp(Camera.main.transform.position, mTragetPos, 0.12f);
					Camera.main.transform.position = new Vector3(position.x, position.y, position.z);
                    flashBlackCamera.transform.position = Camera.main.transform.position;
				}else if(Mathf.Abs(Vector3.Distance(Camera.main.transform.position, mTragetPos)) > m_slugCameraOffset)
	            {
					Vector3 to = new Vector3(mTragetPos.x + offectX, mTragetPos.y + offectY, mTragetPos.z);
				 	Vector3 position = Vector3.Lerp(Camera.main.transform.position, to, 0.12f);
					Camera.main.transform.position = new Vector3(position.x, position.y, position.z);
                    flashBlackCamera.transform.position = Camera.main.transform.position;
				}
	        }
		}else if(GuidanceManager.aiPlayer != null)
		{
            // Same pattern as the player branch but at 0.03 per frame, so following the guidance
            // AI player is slower.
            mTragetPos = new Vector3(GuidanceManager.aiPlayer.transform.position.x, GuidanceManager.aiPlayer.transform.position.y + m_slugCameraOffset * 6, -882);
            if (isEnd)
            {
                Vector3 position = Vector3.Lerp(Camera.main.transform.position, mTragetPos, 0.03f);
                Camera.main.transform.position = new Vector3(position.x, position.y, position.z);
                flashBlackCamera.transform.position = Camera.main.transform.position;
            }
            else if (Mathf.Abs(Vector3.Distance(Camera.main.transform.position, mTragetPos)) > m_slugCameraOffset)
            {
                Vector3 to = new Vector3(mTragetPos.x + offectX, mTragetPos.y + offectY, mTragetPos.z);
                Vector3 position = Vector3.Lerp(Camera.main.transform.position, to, 0.03f);
                Camera.main.transform.position = new Vector3(position.x, position.y, position.z);
                flashBlackCamera.transform.position = Camera.main.transform.position;
            }
        }
    }
	private void onClick()
	{
	}

	public void showStaticJoyStick()
	{
	}

	public void hideStaticJoyStick()
	{
		m_staticJoyStickImage.SetActive(false);
	}

	public bool hiddStaticJoyStickImage = false;
	/// <summary>
	/// Skipped while stunned. The ghost skeleton gets the looping "pao" animation too, only if its
	/// object is active.
	/// </summary>
	public void onMoveStart()
    {
		if (m_playerObj != null && !m_playerScript.isStun)
        {
            m_playerSkt.loop = true;
            m_playerSkt.AnimationName = "pao";
            if(m_playerScript.ghostHackGO.activeSelf)
            {
                m_playerGhostSkt.loop = true;
                m_playerGhostSkt.AnimationName = "pao";
            }
            isEnd = false;
        }
    }

    /// <summary>
    /// The arrow is hidden and the joystick shown even with no player set; isEnd and the "daiji"
    /// animation are set only when a player is set.
    /// </summary>
    public void onMoveEnd()
	{
		arrow.SetActive(false);
		etcJoy.visible = true;
        isMoving = false;
        if (m_playerObj != null)
		{
			m_playerSkt.loop = true;
			m_playerSkt.AnimationName = "daiji";
            if(m_playerScript.ghostHackGO.activeSelf)
            {
                m_playerGhostSkt.loop = true;
                m_playerGhostSkt.AnimationName = "daiji";
            }
            isEnd = true;
        }
    }
}
