using UnityEngine;
using Photon.Pun;

public class DialogNodeAudioManager : MonoBehaviourPun
{
    Vector3 rotationSpeed = new Vector3(0, 0, -90);

    public GameObject ring;

    int playerID;
    int dialogID;

    // Awake is called when the node is instantiated, right after its ids are registered
    void Awake()
    {
        dialogID = Parameter.dialogIDCounter;
        playerID = PhotonNetwork.LocalPlayer.ActorNumber;

        ring.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Parameter.recordingChannel[playerID] == dialogID)
        {
            ring.SetActive(true);
            ring.transform.Rotate(rotationSpeed * Time.deltaTime);
        }
        else
        {
            ring.SetActive(false);
        }
    }
}
