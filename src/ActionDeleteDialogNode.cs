/*
 * Hides a dialog node once the summed engagement of all players in it is zero. The node is moved
 * to the left line's position and deactivated rather than destroyed.
 */
using UnityEngine;

public class ActionDeleteDialogNode : MonoBehaviour
{
    int dialogID;

    GameObject lineLeft;

    // Awake is called when the node is instantiated, right after its ids are registered
    void Awake()
    {
        dialogID = Parameter.dialogIDCounter;

        lineLeft = GameObject.Find("LineLeft");
    }

    public void CheckChannelEmpty()
    {
        var sumEngagement = 0f;
        // The sum runs over every player row of this dialog's column.
        for (int i = 0; i < Parameter.engagement.GetLength(0); i++)
        {
            sumEngagement += Parameter.engagement[i, dialogID];
        }
        if (sumEngagement == 0) DeleteDialogNode();
    }

    public void DeleteDialogNode()
    {
        gameObject.transform.localPosition = lineLeft.transform.localPosition;
        gameObject.SetActive(false);
    }
}
