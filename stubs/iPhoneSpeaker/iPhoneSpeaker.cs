// Stand-in for the iPhoneSpeaker native iOS plug-in (plug-in not available): forcing sound to the speaker raises the
// events around it; nothing on this platform asks for it.
using System;

public class iPhoneSpeaker
{
    static iPhoneSpeaker instance;

    static iPhoneSpeaker()
    {
        UnityEngine.StubEngine.Resetting += () => instance = null;
    }

    public static iPhoneSpeaker Instance
    {
        get
        {
            if (instance == null) instance = new iPhoneSpeaker();
            return instance;
        }
    }

    public event Action OnBeforeForceToSpeaker;
    public event Action OnAfterForceToSpeaker;

    public void ForceToSpeaker()
    {
        if (OnBeforeForceToSpeaker != null) OnBeforeForceToSpeaker();
        if (OnAfterForceToSpeaker != null) OnAfterForceToSpeaker();
    }
}
