/*
 * Turns pointer clicks on a player node into single or double clicks for each mouse button, timing
 * each click against the previous click of the same button with Parameter.doubleClickTime. Only a
 * left double click acts: it asks ActionGenerateDailogNode on the same object to run, passing
 * whether Left Control is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerNodeClickHandler : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// -1 means no pending first click; at Time.time 0 the gap is 1, above the 0.3 default, so the
    /// first click counts as single.
    /// </summary>
    private float lastLeftClickTime = -1f;
    private float lastRightClickTime = -1f;
    private ActionGenerateDailogNode actionGenerateDailogNode;

    private void Start()
    {
        actionGenerateDailogNode = GetComponent<ActionGenerateDailogNode>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        float currentTime = Time.time;

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // Left Click execution
            if (currentTime - lastLeftClickTime <= Parameter.doubleClickTime)
            {
                OnDoubleClickLeft();
                // Example with 0.3: clicks at 2.0 and 2.2 make a double; a third at 2.4 is
                // measured from -1, a gap of 3.4, so it starts a new pair.
                lastLeftClickTime = -1f; // Reset for preventing trching triple-click
            }
            else
            {
                OnSingleClickLeft();
                lastLeftClickTime = currentTime;
            }
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            // Right Click execution
            if (currentTime - lastRightClickTime <= Parameter.doubleClickTime)
            {
                OnDoubleClickRight();
                lastRightClickTime = -1f; // Reset for preventing trching triple-click
            }
            else
            {
                OnSingleClickRight();
                lastRightClickTime = currentTime;
            }
        }
    }

    private void OnSingleClickLeft()
    {
        Debug.Log(gameObject.name + " OnSingleClickLeft");
    }

    private void OnSingleClickRight()
    {
        Debug.Log(gameObject.name + " OnSingleClickRight");
    }

    private void OnDoubleClickLeft()
    {
        Debug.Log(gameObject.name + " OnDoubleClickLeft");

        // Generate dialog node
        bool isSecretChannel = false;
        if (Input.GetKey(KeyCode.LeftControl))
        {
            isSecretChannel = true;
        }
        // If the component is absent, the call is skipped.
        actionGenerateDailogNode?.Run(isSecretChannel);

    }

    private void OnDoubleClickRight()
    {
        Debug.Log(gameObject.name + " OnDoubleClickRight");
    }
}
