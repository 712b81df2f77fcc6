/*
 * Toggles which dialog channel the local player records into. A call sends an RPC to every client,
 * and each client writes that player's recording channel and recolors the player's node. Channel 0
 * is sent when the player is already recording on this dialog, which switches the recording away
 * from it.
 */
using UnityEngine;
using Photon.Pun;

public class ActionActivateMicrophone : MonoBehaviourPun
{

    int playerID;
    int dialogID;
    GameObject playerNode;
    PlayerNodeColorManager playerNodeColorManager;

    // Awake is called when the node is instantiated, right after its ids are registered
    void Awake()
    {
        // The dialog id is taken from the shared counter at creation, so the counter must already
        // hold this node's id.
        dialogID = Parameter.dialogIDCounter;
        playerID = PhotonNetwork.LocalPlayer.ActorNumber;

    }

    public void Run()
    {
        // A player whose engagement in this dialog is 0 has not joined it and cannot record on it.
        if (Parameter.engagement[playerID, dialogID] == 0) return;

        if (Parameter.recordingChannel[playerID] != dialogID)
        {
            photonView.RPC("ActivateDeactivate", RpcTarget.All, playerID, dialogID);
        }
        else
        {
            photonView.RPC("ActivateDeactivate", RpcTarget.All, playerID, 0);
        }
    }

    [PunRPC]
    void ActivateDeactivate(int playerID, int newSpeakingChannelID)
    {
        // The ids arrive over the network, so both are bounds-checked before they index the shared
        // arrays.
        if (playerID < 0 || playerID >= Parameter.recordingChannel.Length) return;
        if (newSpeakingChannelID < 0 || newSpeakingChannelID >= Parameter.engagement.GetLength(1)) return;

        Parameter.recordingChannel[playerID] = newSpeakingChannelID;

        RequestColorPlayerNode(playerID, newSpeakingChannelID);
    }

    void RequestColorPlayerNode(int playerID, int dialogID)
    {
        // The player node is looked up by name, e.g. actor 3 gives "P_3". A missing node or a
        // missing color manager is skipped without error.
        playerNode = GameObject.Find("P_" + playerID);

        if (playerNode != null)
        {
            playerNodeColorManager = playerNode.GetComponent<PlayerNodeColorManager>();

            if (playerNodeColorManager != null)
            {
                playerNodeColorManager.SetColor(dialogID);
            }
        }
    }
}
