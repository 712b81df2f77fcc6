/*
 * Joins or leaves a dialog for the local player. At start, the creator and the addressee join
 * automatically. A secret dialog gets a secret look for those two, or for anyone while CSV logging
 * is on, and is hidden from everyone else. Run toggles membership by broadcasting JoinLeave. Each
 * client then stores the engagement, moves the node only for the local player, rescales it and
 * recomputes the player's most engaged channel. After a leave, it checks whether the channel is
 * now empty.
 */
using UnityEngine;
using Photon.Pun;
using System.Linq;

public class ActionJoinChannel : MonoBehaviourPun
{
    DialogNodePositionManager dialogNodePositionManager;
    ActionActivateMicrophone actionActivateMicrophone;
    ActionDeleteDialogNode actionDeleteDialogNode;
    DialogNodeColorManager dialogNodeColorManager;

    int localPlayerID;
    int dialogID;

    // Awake is called when the node is instantiated, right after its ids are registered
    void Awake()
    {
        // Captured in Awake, where the counter still holds this node's id. Start may run later.
        dialogID = Parameter.dialogIDCounter;
    }

    // Start is called before the first frame update
    void Start()
    {
        localPlayerID = PhotonNetwork.LocalPlayer.ActorNumber;

        dialogNodePositionManager = GetComponent<DialogNodePositionManager>();
        actionActivateMicrophone = GetComponent<ActionActivateMicrophone>();
        actionDeleteDialogNode = GetComponent<ActionDeleteDialogNode>();
        dialogNodeColorManager = GetComponent<DialogNodeColorManager>();

        InitialJoin();
    }

    void InitialJoin()
    {
        // Both participants join at once with engagementInit.
        if (Parameter.creatorID[dialogID] == localPlayerID
                || Parameter.addresseeID[dialogID] == localPlayerID)
        {
            Run();
        }

        if (Parameter.isSecretChannel[dialogID])
        {
            if (Parameter.creatorID[dialogID] == localPlayerID
                || Parameter.addresseeID[dialogID] == localPlayerID
                || Parameter.isCsvLogging)
            {
                dialogNodeColorManager.SetSecretAppearance();
            }
            else
            {
                // Other players only get the node hidden, so it takes no space under the display
                // limit.
                actionDeleteDialogNode.DeleteDialogNode();
            }
        }
    }

    public void Run()
    {
        // Zero engagement means not joined, so this call joins at engagementInit and any nonzero
        // value means leave.
        if (Parameter.engagement[localPlayerID, dialogID] == 0)
        {
            photonView.RPC("JoinLeave", RpcTarget.All, localPlayerID, dialogID, Parameter.engagementInit);
        }
        else
        {
            // This must happen before the leave is sent, because the microphone's Run does nothing
            // once engagement is 0. Here it still sees the old value and switches recording to
            // channel 0.
            if (Parameter.recordingChannel[localPlayerID] == dialogID)
            {
                actionActivateMicrophone.Run();
            }

            photonView.RPC("JoinLeave", RpcTarget.All, localPlayerID, dialogID, 0f);
        }
    }

    [PunRPC]
    void JoinLeave(int playerID, int dialogID, float engagement)
    {
        if (!IsValidIndex(playerID, dialogID) || float.IsNaN(engagement)) return;

        Parameter.engagement[playerID, dialogID] = engagement;

        if (playerID == localPlayerID)
        {
            // Only the local player's own join or leave moves the node. Other players' changes
            // only update stored values and scale.
            dialogNodePositionManager.UpdateNodePosition(engagement != 0 );
        }

        dialogNodePositionManager.UpdateOriginalScale();

        Parameter.interestChannel[playerID] = GetMostInterestingChannel(playerID);

        // Only a leave can empty a channel, so the emptiness check runs just for engagement 0.
        if (engagement == 0)
        {
            actionDeleteDialogNode.CheckChannelEmpty();
        }
    }

    bool IsValidIndex(int playerID, int dialogID)
    {
        return playerID >= 0 && playerID < Parameter.engagement.GetLength(0)
            && playerID < Parameter.interestChannel.Length
            && dialogID >= 0 && dialogID < Parameter.engagement.GetLength(1);
    }

    int GetMostInterestingChannel(int localPlayerID)
    {
        int mostInterestedIndex = 0;
        float mostInterestedValue = 0f;

        for (int i = 0; i < Parameter.engagement.GetLength(1); i++)
        {
            if (Parameter.engagement[localPlayerID, i] > mostInterestedValue)
            {
                mostInterestedValue = Parameter.engagement[localPlayerID, i];
                mostInterestedIndex = i;
            }
        }
        return mostInterestedIndex;
    }
}
