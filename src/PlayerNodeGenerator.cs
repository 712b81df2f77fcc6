/*
 * Connects to Photon, joins any open room or creates an unnamed one for up to 20 players when none
 * is found, and then spawns this client's networked PlayerNode prefab. Whichever client is master,
 * at join or after a master switch, activates the clown object and sets Parameter.isMasterClient.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class PlayerNodeGenerator : MonoBehaviourPunCallbacks
{
    public GameObject clown;
    void Start()
    {
        PhotonNetwork.ConnectUsingSettings();
    }

    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnJoinedLobby()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = 20;
        PhotonNetwork.CreateRoom(null, roomOptions);
    }

    public override void OnJoinedRoom()
    {
        // Instantiate Player Node
        PhotonNetwork.Instantiate("PlayerNode", Vector3.zero, Quaternion.identity);

        // Add clown only for Master Client
        if (PhotonNetwork.IsMasterClient)
        {
            SetClown();
        }
    }

    // 마스터 클라이언트가 변경되었을 때 호출되는 메서드
    public override void OnMasterClientSwitched(Photon.Realtime.Player newMasterClient)
    {
        // Only the client that has just become master reacts here.
        if (newMasterClient != null && newMasterClient.IsLocal)
        {
            SetClown();
        }
    }

    void SetClown()
    {
        clown.SetActive(true);
        Parameter.isMasterClient = true;
    }
}
