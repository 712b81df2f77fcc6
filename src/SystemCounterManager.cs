/*
 * Every checkInterval seconds, counts the active direct children under four line objects and shows
 * two totals: players across lineTop and lineBottom, and dialogues across lineMT and lineMB. The
 * labels are rewritten only when either total changes from the last value shown.
 */
using UnityEngine;
using TMPro;

public class SystemCounterManager : MonoBehaviour
{
    public GameObject tagPlayer;  // プレイヤー数表示用のラベルオブジェクト
    public GameObject tagDialog;  // 対話中のプレイヤー数表示用のラベルオブジェクト
    TMP_Text labelPlayer;         // TMP_Text コンポーネント（プレイヤー数）
    TMP_Text labelDialog;         // TMP_Text コンポーネント（対話中のプレイヤー数）

    public GameObject lineTop;    // プレイヤーが所属できる一列目（横列1）を表すライン
    public GameObject lineBottom; // プレイヤーが所属できる二列目（横列2）を表すライン
    public GameObject lineMT;     // 対話線（対話用の列1）を表すライン
    public GameObject lineMB;     // 対話線（対話用の列2）を表すライン

    /// <summary>
    /// Seeded with -1, which no count can equal, so the first check always writes both labels.
    /// </summary>
    private int dialogCountPrev = -1;  // 前回の対話中の数を記録
    private int dialogCountCurr = -1;  // 現在の対話中の数
    private int playerCountPrev = -1;  // 前回のプレイヤー数を記録
    private int playerCountCurr = -1;  // 現在のプレイヤー数

    /// <summary>
    /// Read once when Start schedules the repeat, so later changes do not alter the timing.
    /// </summary>
    public float checkInterval = 0.5f; // 定期チェックの間隔（デフォルトは0.5秒）

    void Start()
    {
        // TMP_Text コンポーネントを取得
        labelPlayer = tagPlayer.GetComponent<TMP_Text>();
        labelDialog = tagDialog.GetComponent<TMP_Text>();

        // checkInterval 秒ごとに CheckCounts メソッドを呼び出す
        InvokeRepeating(nameof(CheckCounts), 0f, checkInterval);
    }

    // プレイヤー数と対話中の人数を定期的に更新する処理
    void CheckCounts()
    {
        // 対話中の数を取得（2つの対話線における子オブジェクト（アクティブなもの）を計算）
        dialogCountCurr = GetActiveChildCount(lineMT.transform) + GetActiveChildCount(lineMB.transform);

        // プレイヤー数を取得（横列1と横列2のアクティブなプレイヤー数を計算）
        playerCountCurr = GetActiveChildCount(lineTop.transform) + GetActiveChildCount(lineBottom.transform);

        // 前回の値と異なる場合にテキストを更新
        if (dialogCountCurr != dialogCountPrev || playerCountCurr != playerCountPrev)
        {
            UpdateCount();
        }
    }

    // テキストを更新するメソッド
    void UpdateCount()
    {
        labelPlayer.text = playerCountCurr.ToString();
        labelDialog.text = dialogCountCurr.ToString();

        // 表示を更新した後に前回の値を保存
        dialogCountPrev = dialogCountCurr;
        playerCountPrev = playerCountCurr;
    }

    // 対象のTransformの子オブジェクト（アクティブなもの）を計算するメソッド
    int GetActiveChildCount(Transform parent)
    {
        int activeCount = 0;
        // Iterating a Transform visits only its direct children, and activeSelf counts a child
        // whose own flag is on even if its parent is inactive.
        foreach (Transform child in parent)
        {
            if (child.gameObject.activeSelf)
            {
                activeCount++;
            }
        }
        return activeCount;
    }
}
