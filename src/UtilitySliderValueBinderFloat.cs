/*
 * Binds a UI Slider to one public static float in Parameter, chosen by name through reflection.
 * Start sets the slider's range, loads the field's value into it, then listens for changes. Each
 * new slider value is written back to the field and shown with two decimals.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro; // TextMeshProを使うために必要
using System.Reflection;

public class UtilitySliderValueBinderFloat : MonoBehaviour
{
    [SerializeField] private string parameterName; // Parameterのフィールド名
    [SerializeField] private Slider targetSlider;  // 操作するSlider
    [SerializeField] private float minValue;       // スライダーの最小値
    [SerializeField] private float maxValue = 1f;  // スライダーの最大値
    [SerializeField] private TMP_Text valueDisplayText; // TextMeshProの表示用テキスト

    void Start()
    {
        // スライダーが未設定の場合にログを出力
        if (targetSlider == null || string.IsNullOrEmpty(parameterName))
        {
            Debug.LogWarning("Slider or parameter name is not set.");
            return;
        }

        // スライダーの最小値と最大値を設定
        targetSlider.minValue = minValue;
        targetSlider.maxValue = maxValue;

        // Parameterから初期値を取得してSliderに設定
        FieldInfo field = typeof(Parameter).GetField(parameterName, BindingFlags.Static | BindingFlags.Public);
        if (field != null && field.FieldType == typeof(float))
        {
            float initialValue = (float)field.GetValue(null);
            targetSlider.value = initialValue; // Sliderの値を反映
            UpdateValueDisplay(initialValue); // 表示も更新
        }
        else
        {
            Debug.LogError($"Static float field '{parameterName}' not found in Parameter.cs");
        }

        // スライダーの値が変更された際に、Parameterに値を反映
        targetSlider.onValueChanged.AddListener(OnSliderValueChanged);
    }

    // Sliderの値が変更されたときに呼び出されるメソッド
    void OnSliderValueChanged(float newValue)
    {
        // The field is looked up again on every change; if it is missing or not a float, the
        // display still updates but nothing is stored.
        FieldInfo field = typeof(Parameter).GetField(parameterName, BindingFlags.Static | BindingFlags.Public);
        if (field != null && field.FieldType == typeof(float))
        {
            // slider の値を直接 float 型として受け取る
            field.SetValue(null, newValue); // Parameterフィールドに値を設定
        }

        // 値の表示テキストを更新
        UpdateValueDisplay(newValue);
    }

    // 見た目の値を表示するテキストを更新
    void UpdateValueDisplay(float value)
    {
        if (valueDisplayText != null)
        {
            // 数値を文字列に変換して表示
            valueDisplayText.text = value.ToString("F2"); // 小数点第2位までを表示
        }
    }
}
