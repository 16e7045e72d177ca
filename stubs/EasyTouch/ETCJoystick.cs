// Stand-in for Easy Touch 5's ETCBase / ETCJoystick (plug-in not available): the axis comes from ETCJoystick.HostAxis,
// which the host's `stick X Y` command sets (no touch input here). While the joystick is active and enabled it raises
// onMoveStart when the axis leaves zero, onMove with the axis every frame it is off zero, onMoveEnd when it returns to
// zero. The listeners are wired in the scene in Unity (inspector), so the host's scene adds them.
using UnityEngine;
using UnityEngine.Events;

public abstract class ETCBase : MonoBehaviour
{
    [SerializeField] bool _visible = true;

    public bool visible { get { return _visible; } set { _visible = value; } }
}

public class ETCJoystick : ETCBase
{
    [System.Serializable] public class OnMoveStartHandler : UnityEvent { }
    [System.Serializable] public class OnMoveHandler : UnityEvent<Vector2> { }
    [System.Serializable] public class OnMoveEndHandler : UnityEvent { }

    // The stick position the player holds, each axis in -1..1 (set by the host's `stick` command).
    public static Vector2 HostAxis;

    static ETCJoystick()
    {
        StubEngine.Resetting += () => HostAxis = Vector2.zero;
    }

    public OnMoveStartHandler onMoveStart = new OnMoveStartHandler();
    public OnMoveHandler onMove = new OnMoveHandler();
    public OnMoveEndHandler onMoveEnd = new OnMoveEndHandler();

    [System.NonSerialized] bool moving;

    void Update()
    {
        Vector2 axis = new Vector2(Mathf.Clamp(HostAxis.x, -1f, 1f), Mathf.Clamp(HostAxis.y, -1f, 1f));
        bool off = axis.x != 0f || axis.y != 0f;
        if (off)
        {
            if (!moving) { moving = true; onMoveStart.Invoke(); }
            onMove.Invoke(axis);
        }
        else if (moving)
        {
            moving = false;
            onMoveEnd.Invoke();
        }
    }

    void OnDisable()
    {
        if (moving) { moving = false; onMoveEnd.Invoke(); }
    }
}
