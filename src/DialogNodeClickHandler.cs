/*
 * Routes pointer input on a dialog node. A right single click toggles the microphone, a left
 * double click joins or leaves, and a drag adjusts engagement. The other click kinds only log.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DialogNodeClickHandler : MonoBehaviour, IPointerClickHandler
{
    ActionJoinChannel actionJoinChannel;
    ActionAdjustEngagement actionAdjustEngagement;
    ActionActivateMicrophone actionActivateMicrophone;

    /// <summary>
    /// -1 means no pending first click.
    /// </summary>
    float lastClickTime = -1f; // 最後のクリック時間


    // Start is called before the first frame update
    void Start()
    {
        actionJoinChannel = GetComponent<ActionJoinChannel>();
        actionAdjustEngagement = GetComponent<ActionAdjustEngagement>();
        actionActivateMicrophone = GetComponent<ActionActivateMicrophone>();
    }

    // クリック時に呼ばれるメソッド
    public void OnPointerClick(PointerEventData eventData)
    {
        float currentTime = Time.time;
        // lastClickTime is shared by both buttons, and the first click of any pair has already run
        // its single-click action. E.g. a right double click first toggles the microphone and then
        // logs.
        if (currentTime - lastClickTime <= Parameter.doubleClickTime)
        {
            // ダブルクリックが検出された場合
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                OnDoubleClickLeft();
            }
            else if (eventData.button == PointerEventData.InputButton.Right)
            {
                OnDoubleClickRight();
            }

            // Resetting makes a third quick click start a new pair. E.g. doubleClickTime 0.3 with
            // clicks at 1.0, 1.2 and 1.4 gives single, double, single.
            lastClickTime = -1;
        }
        else
        {
            // シングルクリックが検出された場合
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                OnSingleClickLeft();
            }
            else if (eventData.button == PointerEventData.InputButton.Right)
            {
                OnSingleClickRight();
            }

            lastClickTime = currentTime;
        }

    }

    private void OnSingleClickLeft()
    {
        Debug.Log(gameObject.name + " OnSingleClickLeft");
    }

    private void OnSingleClickRight()
    {
        Debug.Log(gameObject.name + " OnSingleClickRight");
        actionActivateMicrophone.Run();
    }

    private void OnDoubleClickLeft()
    {
        Debug.Log("OnDoubleClickLeft きたぞ！！！");
        actionJoinChannel.Run();
    }

    private void OnDoubleClickRight()
    {
        Debug.Log(gameObject.name + " OnDoubleClickRight");
    }

    /// <summary>
    /// Unity calls this every frame while the mouse stays held after pressing on the object, so
    /// each frame sends one Adjust RPC through Run.
    /// </summary>
    void OnMouseDrag()
    {
        actionAdjustEngagement.Run();
    }
}
