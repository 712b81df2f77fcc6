/*
 * Slides this object between two anchors: the open button targets anchorIn, the close button
 * targets anchorOut, and Update moves the object linearly over slideDuration.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemOptionBoardController : MonoBehaviour
{
    public Button openButton;         // ボタン1
    public Button closeButton;        // ボタン2
    public Transform anchorIn;        // アンカーイン
    public Transform anchorOut;       // アンカーアウト
    public float slideDuration = 0.5f; // スライド移動の時間
    
    private Vector3 targetPosition;   // 移動先の位置
    private bool isMoving = false;    // 移動中かどうか
    private float moveTimer = 0f;     // 移動時間の進行度
    private Vector3 startPosition;    // 初期の位置

    void Start()
    {
        // ボタンがクリックされたときにスライド開始
        if (openButton != null)
        {
           // The anchor position is read when the button is clicked, not here, so moving an anchor
           // later still changes the target.
           openButton.onClick.AddListener(() => StartSliding(anchorIn.position));
        }

        if (closeButton != null)
        {
            closeButton.onClick.AddListener(() => StartSliding(anchorOut.position));
        }
    }

    void StartSliding(Vector3 destination)
    {
        // Starting from the current position means a click mid-slide begins a fresh full-length
        // slide from wherever the object is.
        startPosition = transform.position;
        targetPosition = destination;
        moveTimer = 0f;
        isMoving = true;
    }

    void Update()
    {
        if (isMoving)
        {
            moveTimer += Time.deltaTime;
            // Clamp01 keeps the last step exactly on the target; with slideDuration 0.5, 0.25 s in
            // gives progression 0.5, the midpoint.
            float progression = Mathf.Clamp01(moveTimer / slideDuration);

            // 開始位置からターゲットまでスライド
            transform.position = Vector3.Lerp(startPosition, targetPosition, progression);

            // 移動が完了したら停止
            if (progression >= 1f)
            {
                isMoving = false;
            }
        }
    }
}
