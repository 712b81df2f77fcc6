/*
 * A click on this button flips the global Parameter.isCsvLogging flag, but only while left Shift,
 * left Ctrl and left Alt are all held. The button is then tinted red for on and black for off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SystemCsvLoggingActivator : MonoBehaviour, IPointerClickHandler
{
    private readonly Color32 onColor = new Color32(255, 70, 49, 255);  // ONの場合の背景色
    private readonly Color32 offColor = new Color32(0, 0, 0, 255);  // OFFの場合の背景色
    private Image buttonImage;  // ボタンのImageコンポーネント

    void Start()
    {
        // ボタンのImageコンポーネントを取得
        buttonImage = GetComponent<Image>();

        // Imageコンポーネントが見つからない場合の警告
        if (buttonImage == null)
        {
            Debug.LogWarning("Image component not found on this GameObject.");
        }

        // 初期状態を反映
        UpdateButtonColor();
    }

    // ポインタのクリック時に実行するメソッド
    public void OnPointerClick(PointerEventData eventData)
    {
        // キーボードの「Shift + Ctrl + Alt」が押されたときにトグル
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
        {
            // isCsvLoggingの値を反転
            Parameter.isCsvLogging = !Parameter.isCsvLogging;

            // ログ出力（テスト用）
            Debug.Log("CsvLogging toggled: " + Parameter.isCsvLogging);

            // ボタンの背景色を更新
            UpdateButtonColor();
        }
    }

    // ボタンの背景色を更新するメソッド
    private void UpdateButtonColor()
    {
        // The colour is refreshed only in Start and after a toggle here, and is skipped without an
        // Image, so a flag changed elsewhere appears only after one of those.
        if (buttonImage != null)
        {
            buttonImage.color = Parameter.isCsvLogging ? onColor : offColor;
        }
    }
}
