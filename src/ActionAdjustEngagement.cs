/*
 * Turns the horizontal drag position of a dialog node into an engagement value for the local
 * player and broadcasts it. Every client clamps and stores the value, recomputes that player's
 * most engaged channel and rescales the node. Dragging has no effect until the player has joined
 * the dialog with a nonzero engagement.
 */
using UnityEngine;
using Photon.Pun;


public class ActionAdjustEngagement : MonoBehaviourPun
{
    GameObject lineRight;
    DialogNodePositionManager dialogNodePositionManager;

    int playerID;
    int dialogID;

    // Awake is called when the node is instantiated, right after its ids are registered
    void Awake()
    {
        playerID = PhotonNetwork.LocalPlayer.ActorNumber;
        dialogID = Parameter.dialogIDCounter;

        lineRight = GameObject.Find("LineRight");
        dialogNodePositionManager = GetComponent<DialogNodePositionManager>();
    }

    public void Run()
    {
        if (Parameter.engagement[playerID, dialogID] == 0) return;
        // The node's local x position is the only input, so vertical movement does not change
        // engagement.
        float newEngagement = CalcEngagement(transform.localPosition.x);
        photonView.RPC("Adjust", RpcTarget.All, playerID, dialogID, newEngagement);
    }

    float CalcEngagement(float dialogNodePosX)
    {
        float lineRightPosX = lineRight.transform.localPosition.x;
        float lineCenterPosX = 0;

        // This is a linear falloff by distance from the center. At x = 0 it gives engagementMaxm,
        // and at |x| equal to LineRight's x it gives engagementMinm. Example: max 1, min 0.2 and
        // LineRight at 400 give a slope of 0.8 / -400 = -0.002, so x = ±200 gives 0.6. Positions
        // beyond the line fall below min and are clamped in Adjust.
        var engagement = (Parameter.engagementMaxm - Parameter.engagementMinm) / (lineCenterPosX - lineRightPosX) * Mathf.Abs(dialogNodePosX) + Parameter.engagementMaxm;
        Debug.Log(string.Format("engagementMaxm: {0}, engagementMinm: {1}, lineCenterPosX: {2}, lineRightPosX: {3}, dialogNodePosX: {4}, engagement: {5}", Parameter.engagementMaxm, Parameter.engagementMinm, lineCenterPosX, lineRightPosX, dialogNodePosX, (Parameter.engagementMaxm - Parameter.engagementMinm) / (lineCenterPosX - lineRightPosX) * Mathf.Abs(dialogNodePosX) + Parameter.engagementMaxm));
        return engagement;
    }

    [PunRPC]
    void Adjust(int playerID, int dialogID, float engagement)
    {
        // NaN is rejected because Mathf.Clamp would pass it through and store it.
        if (!IsValidIndex(playerID, dialogID) || float.IsNaN(engagement)) return;

        Parameter.engagement[playerID, dialogID] = Mathf.Clamp(engagement, Parameter.engagementMinm, Parameter.engagementMaxm);
        // Recomputed on every client so each client's view of the player's main channel stays the
        // same.
        Parameter.interestChannel[playerID] = GetMostInterestingChannel(playerID);

        dialogNodePositionManager.UpdateOriginalScale();
    }

    bool IsValidIndex(int playerID, int dialogID)
    {
        return playerID >= 0 && playerID < Parameter.engagement.GetLength(0)
            && playerID < Parameter.interestChannel.Length
            && dialogID >= 0 && dialogID < Parameter.engagement.GetLength(1);
    }

    int GetMostInterestingChannel(int localPlayerID)
    {
        // A strict > keeps the lowest index on ties. If every value is 0 or below, the result is
        // channel 0.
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
