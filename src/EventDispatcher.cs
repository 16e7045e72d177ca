/// <summary>
/// Lazily creates one shared dispatcher on the first GetInstance call and exposes the single
/// EventManager created with it; the private setter does nothing.
/// </summary>
public class EventDispatcher
{
    private static EventDispatcher instacne;
    private EventManager eventManagerInstance = new EventManager();

    public static EventDispatcher GetInstance()
    {
        if (instacne == null)
        {
            instacne = new EventDispatcher();
        }

        return instacne;
    }

    public EventManager GetEventManagerInstance
    {
        get { return eventManagerInstance; }
        private set { }
    }
}
