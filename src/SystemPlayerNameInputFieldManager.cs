/*
 * Lets the local player rename themselves with one toggle button. The first click hides the name
 * plate to expose the input field and turns the button into a green check. The second click sends
 * the typed name to every client and restores the plate and the grey pen icon. Each client stores
 * the name in Parameter.playerName and refreshes the matching P_ node label if that object exists.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Photon.Pun;

public class SystemPlayerNameInputFieldManager : MonoBehaviourPunCallbacks
{
    public Sprite pen;
    public Sprite check;

    public GameObject namePanel; // プレイヤー名の「台」
    public TMP_Text nameLabel; // プレイヤー名：表示
    public TMP_InputField inputField; // プレイヤー名：入力

    public Image image; // ボタンの下地

    private bool isEditing = false;

    private int playerID; // プレイヤーの固有ID

    // ルームに入ったら、プレイヤーのIDを取得
    public override void OnJoinedRoom()
    {
        playerID = PhotonNetwork.LocalPlayer.ActorNumber;
        DisplayPlayerName();
    }

    // プレイヤー名を表示
    void DisplayPlayerName()
    {
        nameLabel.text = Parameter.playerName[playerID];
        inputField.text = Parameter.playerName[playerID];
    }

    public void OnClick()
    {
        if (!isEditing)
        {
            ShowInputField();
            image.sprite = check;
            image.color = new Color32(27, 183, 120, 255);
            isEditing = true;
        }
        else
        {
            SaveInputField();
            HideInputField();
            image.sprite = pen;
            image.color = new Color32(150, 150, 150, 255);
            isEditing = false;
        }
    }

    // 入力欄を表示して編集可能にする
    void ShowInputField()
    {
        namePanel.SetActive(false);
    }

    // 入力欄を非表示にしてテキストに戻す
    void HideInputField()
    {
        namePanel.SetActive(true);
    }

    // 入力した名前を保存
    void SaveInputField()
    {
        string newName = inputField.text;

        // RPCを使ってクライアント全員に通知
        photonView.RPC("UpdatePlayerName", RpcTarget.AllBuffered, playerID, newName);

        DisplayPlayerName(); // 新しい名前を表示
    }

    /// <summary>
    /// The playerID parameter hides the field of the same name, so the arriving ID, not the
    /// receiver's own, picks the slot.
    /// </summary>
    [PunRPC]
    void UpdatePlayerName(int playerID, string playerName)
    {
        // Parameter の更新（全クライアントで共通処理）
        Parameter.playerName[playerID] = playerName;

        // 名前が「P_プレイヤーID」のオブジェクトを検索
        GameObject player = GameObject.Find("P_" + playerID);
        
        if (player)
        {
            // プレイヤーノードの名前表示を更新
            player.GetComponent<PlayerNodeNameManager>().UpdatePlayerName();
        }
    }
}
