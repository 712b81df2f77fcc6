using UnityEngine;
using Photon.Realtime;
using Photon.Pun;

public class DialogNodePlayerLeaveHandler : MonoBehaviourPunCallbacks
{
    int dialogID;
    ActionDeleteDialogNode actionDeleteDialogNode;

    // Start is called before the first frame update
    void Start()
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
