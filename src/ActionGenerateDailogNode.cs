/*
 * Creates a new dialog between the local player and the owner of this object's PhotonView.
 * Non-master clients forward the request to the master client. The master reserves the next dialog
 * id on all clients through a buffered RPC and then instantiates a shared room object. The RPC is
 * sent before instantiation because the node's components read Parameter.dialogIDCounter in Awake.
 */
using UnityEngine;
using Photon.Pun;

public class ActionGenerateDailogNode : MonoBehaviourPun
{
    GameObject LineMT;
    GameObject LineMB;

    // Start is called before the first frame update
    void Start()
    {
        LineMT = GameObject.Find("LineMiddleTop");
        LineMB = GameObject.Find("LineMiddleBottom");
    }

    bool IsUnderDisplayLimit()
    {
        int dialogCount = 0;
        foreach (Transform child in LineMT.transform)
        {
            if (child.gameObject.activeSelf) dialogCount += 1;
        }
        foreach (Transform child in LineMB.transform)
        {
            if (child.gameObject.activeSelf) dialogCount += 1;
        }
        if (dialogCount < Parameter.dialogNodeDisplayLimit) return true;
        else return false;
    }

    public void Run(bool isSecretChannel)
    {
        int creatorID = PhotonNetwork.LocalPlayer.ActorNumber;
        int addresseeID = this.photonView.Owner.ActorNumber;

        // The limit is checked against the requesting client's own scene before any network
        // traffic.
        if (!IsUnderDisplayLimit())
        {
            return;
        }

        if (PhotonNetwork.IsMasterClient)
        {
            GenerateDialogNode(creatorID, addresseeID, isSecretChannel);
        }
        else
        {
            photonView.RPC("RequestGenerateDialogNode", PhotonNetwork.MasterClient, creatorID, addresseeID, isSecretChannel);
        }
    }

    [PunRPC]
    void RequestGenerateDialogNode(int creatorID, int addresseeID, bool isSecretChannel)
    {
        GenerateDialogNode(creatorID, addresseeID, isSecretChannel);
    }

    void GenerateDialogNode(int creatorID, int addresseeID, bool isSecretChannel)
    {
        // This leaves room for one more id among the engagement columns. E.g. with 10 columns,
        // counter 8 may become 9, but counter 9 stops here.
        if (Parameter.dialogIDCounter + 1 >= Parameter.engagement.GetLength(1)) return;

        // AllBuffered makes clients that join later replay each registration and reach the same
        // counter.
        photonView.RPC("RegisterIDs", RpcTarget.AllBuffered, creatorID, addresseeID, isSecretChannel);

        PhotonNetwork.InstantiateRoomObject("DialogNode", Vector3.zero, Quaternion.identity, 0);
    }

    [PunRPC]
    void RegisterIDs(int creatorID, int addresseeID, bool isSecretChannel)
    {
        // The check is repeated because each client increments its own copy of the counter.
        if (Parameter.dialogIDCounter + 1 >= Parameter.engagement.GetLength(1)) return;

        Parameter.dialogIDCounter += 1;
        Parameter.creatorID[Parameter.dialogIDCounter] = creatorID;
        Parameter.addresseeID[Parameter.dialogIDCounter] = addresseeID;
        Parameter.isSecretChannel[Parameter.dialogIDCounter] = isSecretChannel;
    }
}
