// Stand-in for Photon Voice (Photon.Voice.Unity, Photon.Voice.PUN): not Photon Voice, and no audio
// device. The Recorder's level meter holds the microphone level the host sets; a Speaker plays while
// the host lets that player's voice arrive; PhotonVoiceView reports both.
namespace Photon.Voice.Unity
{
    using UnityEngine;

    public class LevelMeter
    {
        public float CurrentAvgAmp { get; set; }
    }

    public class Recorder : MonoBehaviour
    {
        public LevelMeter LevelMeter { get; } = new LevelMeter();
        public bool IsRecording => isActiveAndEnabled;
    }

    public class Speaker : MonoBehaviour
    {
        // Not a Photon API: the level of the voice arriving from this speaker's player, set by the host.
        public float IncomingLevel { get; set; }
        public bool IsPlaying => isActiveAndEnabled && IncomingLevel > 0f;
    }
}

namespace Photon.Voice.PUN
{
    using Photon.Voice.Unity;
    using UnityEngine;

    public class PhotonVoiceView : MonoBehaviour
    {
        public bool IsRecording => GetComponent<Recorder>() is Recorder recorder && recorder.IsRecording;
        public bool IsSpeaking => GetComponent<Speaker>() is Speaker speaker && speaker.IsPlaying;
    }
}
