/*
 * Keeps two channel badges for the local player, the recording channel and the interest channel,
 * in step with the shared arrays in Parameter. Update polls both arrays each frame at this
 * client's actor number and repaints a badge only when its value differs from the last one drawn.
 * A non-zero channel is shown by its number, with an outer colour taken from Parameter.color and
 * an inner style chosen by Parameter.isSecretChannel: black-on-white normally, white-on-black for
 * secret channels. A channel of 0 resets the badge to a blank state.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class SystemChannelIndicatorManager : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Stays 0 until OnJoinedRoom sets it, so before joining Update reads index 0 of the channel
    /// arrays.
    /// </summary>
    private int playerID; // このクライアントの固有ID

    // 録音チャンネル表示関連
    public GameObject picRec;       // 録音チャンネルの色表示用の画像オブジェクト
    public GameObject picInt;       // 希望チャンネルの色表示用の画像オブジェクト
    Image imageRec;                 // picRec から取得する Image コンポーネント
    Image imageInt;                 // picInt から取得する Image コンポーネント
    public GameObject tagRec;       // 録音チャンネルのIDを表示するラベルオブジェクト
    public GameObject tagInt;       // 希望チャンネルのIDを表示するラベルオブジェクト
    TMP_Text labelRec;              // tagRec から取得する TMP_Text コンポーネント
    TMP_Text labelInt;              // tagInt から取得する TMP_Text コンポーネント
    public GameObject picRecInner;  // 録音チャンネルのinnerImage
    public GameObject picIntInner;  // 希望チャンネルのinnerImage
    private Image imgRecInner;      // picRecのinnerImageを格納するImageコンポーネント
    private Image imgIntInner;      // picIntのinnerImageを格納するImageコンポーネント

    /// <summary>
    /// Starting at 0 means a badge is not repainted until its channel first becomes non-zero; a
    /// channel of 0 at start leaves the scene's own look in place.
    /// </summary>
    private int recordingChannelPrev = 0; // 入っていない状態
    private int interestChannelPrev = 0; // 入っていない状態

    public override void OnJoinedRoom()
    {
        // プレイヤーの固有IDを設定する
        playerID = PhotonNetwork.LocalPlayer.ActorNumber;
    }

    void Start()
    {
        // 録音チャンネルと希望チャンネルの表示を初期化
        imageRec = picRec.GetComponent<Image>();
        imageInt = picInt.GetComponent<Image>();
        labelRec = tagRec.GetComponent<TMP_Text>();
        labelInt = tagInt.GetComponent<TMP_Text>();
        imgRecInner = picRecInner.GetComponent<Image>();
        imgIntInner = picIntInner.GetComponent<Image>();
    }

    void Update()
    {
        // Comparing against the last drawn value keeps the per-frame poll cheap, since the badge
        // is only rewritten when the channel changes.
        if (Parameter.recordingChannel[playerID] != recordingChannelPrev) UpdateRecordingChannel();
        if (Parameter.interestChannel[playerID] != interestChannelPrev) UpdateInterestChannel();
    }

    // 録音チャンネルの更新
    void UpdateRecordingChannel()
    {
        // The channel number wraps into the colour table, e.g. channel 7 with five colours uses
        // Parameter.color[2], while isSecretChannel is indexed by the channel itself without
        // wrapping.
        if (Parameter.recordingChannel[playerID] != 0)
        {
            // 録音チャンネルが入っている場合
            imageRec.color = Parameter.color[Parameter.recordingChannel[playerID] % Parameter.color.Length];
            labelRec.text = Parameter.recordingChannel[playerID].ToString();

            // 背景色と文字色の設定（秘密チャンネルかどうかで色を変更）
            if (Parameter.isSecretChannel[Parameter.recordingChannel[playerID]])
            {
                SetSecretAppearance(imgRecInner, labelRec);
            }
            else
            {
                SetDefaultAppearance(imgRecInner, labelRec);
            }
        }
        else
        {
            // 録音チャンネルが入っていない場合
            UpdateIndicatorDefault(imageRec, labelRec, imgRecInner);
        }
        // 更新した録音チャンネルを記録
        recordingChannelPrev = Parameter.recordingChannel[playerID];
    }

    // 希望チャンネルの更新
    void UpdateInterestChannel()
    {
        if (Parameter.interestChannel[playerID] != 0)
        {
            // 希望チャンネルが入っている場合
            imageInt.color = Parameter.color[Parameter.interestChannel[playerID] % Parameter.color.Length];
            labelInt.text = Parameter.interestChannel[playerID].ToString();

            // 背景色と文字色の設定（秘密チャンネルかどうかで色を変更）
            if (Parameter.isSecretChannel[Parameter.interestChannel[playerID]])
            {
                SetSecretAppearance(imgIntInner, labelInt);
            }
            else
            {
                SetDefaultAppearance(imgIntInner, labelInt);
            }
        }
        else
        {
            // 希望チャンネルが入っていない場合
            UpdateIndicatorDefault(imageInt, labelInt, imgIntInner);
        }
        // 更新した希望チャンネルを記録
        interestChannelPrev = Parameter.interestChannel[playerID];
    }

    /// <summary>
    /// Blank state used for channel 0: white outer and inner images and a dash label in black text.
    /// </summary>
    void UpdateIndicatorDefault(Image image, TMP_Text label, Image innerImage)
    {
        image.color = Color.white;
        label.text = "-";
        label.color = Color.black;
        innerImage.color = Color.white;
    }

    // 秘密チャンネルの表示：背景を黒、文字を白
    void SetSecretAppearance(Image innerImage, TMP_Text label)
    {
        innerImage.color = Color.black; // 背景黒色
        label.color = Color.white;      // 文字白色
    }

    // デフォルトの表示：背景を白、文字を黒
    void SetDefaultAppearance(Image innerImage, TMP_Text label)
    {
        innerImage.color = Color.white; // 背景白色
        label.color = Color.black;      // 文字黒色
    }
}
