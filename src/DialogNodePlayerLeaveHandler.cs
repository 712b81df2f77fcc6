using UnityEngine;
using Photon.Realtime;
using Photon.Pun;

public class DialogNodePlayerLeaveHandler : MonoBehaviourPunCallbacks
{
    int dialogID;
    ActionDeleteDialogNode actionDeleteDialogNode;

    // Awake is called when the node is instantiated, right after its ids are registered
    void Awake()
    {
        dialogID = Parameter.dialogIDCounter;
        actionDeleteDialogNode = GetComponent<ActionDeleteDialogNode>();
    }

    public override void OnPlayerLeftRoom(Player leftPlayer)
    {
        // 退出したプレイヤーのIDを取得
        int leftPlayerID = leftPlayer.ActorNumber;

        // 配列からそのプレイヤーに紐づくdialogのエンゲージメントをゼロに
        Parameter.engagement[leftPlayerID, dialogID] = 0;
        actionDeleteDialogNode.CheckChannelEmpty();
    }
}
