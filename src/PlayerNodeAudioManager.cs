using Photon.Pun;
using Photon.Realtime;
using Photon.Voice.Unity;
using UnityEngine;
using UnityEngine.UI;

public class PlayerNodeAudioManager : MonoBehaviourPun
{
    public AudioListener audioListener;
    public Speaker speaker;
    public Recorder recorder;
    public AudioSource audioSource;
    private Slider levelMeter;
    public GameObject speakingRing;

    private GameObject lineRight;
    private GameObject dialogNode;
    private int ownerPlayerID;
    private int localPlayerID;

    // Start is called before the first frame update
    void Start()
    {
        // Get ID of this Player Node with loosely borrowing the ActorNumber system instead of MyObjectIndex
        ownerPlayerID = photonView.Owner.ActorNumber;
        localPlayerID = PhotonNetwork.LocalPlayer.ActorNumber;

        // Exchange voice only with My Display(my input / mute output)
        AudioComponentInitSetup(photonView.IsMine);
    }

    // Set enable/mute for all audio components on Player Nodes for the need of Master Client and Other Clients
    private void AudioComponentInitSetup(bool isMine)
    {
        // Shared features  
        audioListener.enabled = false;
        recorder.enabled = false;
        speaker.enabled = false;
        audioSource.enabled = true;
        audioSource.spatialBlend = 0f; // Disable 3D sound
        SetReverbSize();

        GameObject LevelMeterObj = GameObject.Find("LevelMeter");
        levelMeter = LevelMeterObj.GetComponent<Slider>();
        speakingRing.SetActive(false);
        
        lineRight = GameObject.Find("LineRight");

        // Assigning according to My Display/World
        
        if (isMine)
        {
            audioListener.enabled = true;
            recorder.enabled = true;
            return;
        }

        speaker.enabled = true;
        audioSource.enabled = true;
    }

    public void SetReverbSize()
    {
        audioSource.reverbZoneMix = Parameter.reverbSizeVoice;
    }

    // Update is called once per frame
    void Update()
    {
        if (photonView.IsMine)
        {
            OnSending();
        }else
        {
            OnReceiving();
        }
    }

    private void OnSending()
    {
        // Control display in the player node on Master Client node and its own (Mine)
        var amp = recorder.LevelMeter.CurrentAvgAmp;
        levelMeter.value = CalcRecorderVolume(amp);
        CheckSpeakingStatus(levelMeter.value);
    }

    private float CalcRecorderVolume(float amplitude)
    {
        return Mathf.Clamp01(Mathf.Sqrt(amplitude) * 3.0f);
    }

    private void CheckSpeakingStatus(float volume)
    {
        if (volume > Parameter.speakingThreshold && !Parameter.isSpeaking[localPlayerID])
        {
            photonView.RPC("UpdateSpeakingStatus", RpcTarget.All, localPlayerID, true);
        }
        else if (volume < Parameter.speakingThreshold && Parameter.isSpeaking[localPlayerID])
        {
            photonView.RPC("UpdateSpeakingStatus", RpcTarget.All, localPlayerID, false);
        }
    }

    [PunRPC]
    private void UpdateSpeakingStatus(int playerID, bool isSpeaking)
    {
        Parameter.isSpeaking[playerID] = isSpeaking;
        if (Parameter.isSpeaking[playerID])
        {
            speakingRing.SetActive(true);
        }else
        {
            speakingRing.SetActive(false);
        }
    }

    private void OnReceiving()
    {
        // Update only if there is any engagement (otherwise false reference occurs)
        if (Parameter.engagement[localPlayerID, Parameter.recordingChannel[ownerPlayerID]] != 0)
        {
            audioSource.panStereo = CalcPan(Parameter.recordingChannel[ownerPlayerID]);
            audioSource.volume = CalcVolume(Parameter.recordingChannel[ownerPlayerID]);
        }else
        {
            audioSource.panStereo = 0f;
            audioSource.volume = 0f;
            dialogNode = null;
        }
    }

    private float CalcPan(int dialogID)
    {
        if (dialogNode == false || dialogNode.name != "D_" + dialogID)
        {
            string dialogNodeName = "D_" + dialogID.ToString();
            dialogNode = GameObject.Find(dialogNodeName);
        }
        
        float lineMiddleX = 0f;
        float lineRightX = lineRight.transform.localPosition.x;
        float dialogNodeX = dialogNode.transform.localPosition.x;
        float dialogNodeAbsX = Mathf.Abs(dialogNodeX);
        
        float panDegree = CalcInnerPointRate(lineMiddleX, lineRightX, dialogNodeAbsX);

        float realisticVoiceDegree = 0f;

        if (panDegree < Parameter.realisticPanRange)
        {
            if (dialogNodeX < 0)
            {
                realisticVoiceDegree = panDegree * -1.0f;
            }else
            {
                realisticVoiceDegree = panDegree;
            }

        }else 
        {
            if (dialogNodeX < 0)
            {
                realisticVoiceDegree = -1.0f;
            }else
            {
                realisticVoiceDegree = 1.0f;
            }
        }

        return realisticVoiceDegree;
    }

    // startX = Min value in the range
    // endX = Max value in the range
    // innerX = The target value whose position in the range to be calculated
    private float CalcInnerPointRate(float startX, float endX, float innerX)
    {
        return (innerX - startX) / (endX - startX);
    }

    private float CalcVolume(int dialogID)
    {
        // Decipher local client's engagement value within range
        float currentEngagement = Parameter.engagement[localPlayerID, dialogID];

        float modlatedMaxm = Parameter.volumeMaxm - Parameter.volumeMinm;
        float modlatedMinm = Parameter.volumeMinm;
        float calculatedEngagement = modlatedMaxm * currentEngagement + modlatedMinm;

        // Distance Attenuation: coefficient_of_attenuation = 1 - sqrt(1 - engagement^2)
        float adjustableVolume = 1f - Mathf.Sqrt(1.0f - Mathf.Pow(calculatedEngagement, 2f));
        

        return adjustableVolume;
    }
}
