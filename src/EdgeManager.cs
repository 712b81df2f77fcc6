/*
 * Draws one line between a dialog node, which is this object's parent, and one player node,
 * polling shared state in Parameter every frame. Update compares this player's engagement in this
 * dialog with the last seen value: a rise from zero finds the player node and links, a fall to
 * zero unlinks, and other changes only resize. While linked, movement of either node redraws the
 * line, and a change in the player's recording channel switches between a faint and a solid look.
 */
using UnityEngine;

public class EdgeManager : MonoBehaviour
{
    // Declare values
    private int playerID;
    private int dialogID;
    private GameObject dialogNode;
    private GameObject playerNode = null;
    private LineRenderer lr;
    public Material dotlineMaterial;
    private float engagementPrev;
    private float engagementCurr;
    private Vector3 playerNodePrevPos;
    private Vector3 dialogNodePrevPos;
    private int recordingChannelPrev;
    private int recordingChannelCurr;

    // Awake is called when the node is instantiated, right after its ids are registered
    void Awake()
    {
        // The counter must already hold this dialog's id when the edge is instantiated; it is read
        // once here and never refreshed.
        dialogID = Parameter.dialogIDCounter;
    }

    void Start()
    {
        dialogNode = transform.parent.gameObject;
        // The player id is this child's position among its siblings, so edges must sit under the
        // dialog node in player id order.
        playerID = transform.GetSiblingIndex();

        lr = GetComponent<LineRenderer>();
        lr.material = dotlineMaterial;
        // Colors wrap by dialog id; with 32 entries, dialog 33 uses entry 1.
        lr.material.color = Parameter.color[dialogID % Parameter.color.Length];
        lr.material.SetFloat("_Alpha", 0.3f);
        lr.material.SetFloat("_SpeedX", -0.5f);
        lr.useWorldSpace = true;
        lr.positionCount = 2;

        // Starts collapsed onto the dialog node; engagementPrev starts at 0, so the first nonzero
        // engagement takes the linking branch.
        Unlink();
    }


    void Update()
    {
        // When Engagement Changed
        engagementCurr = Parameter.engagement[playerID, dialogID];
        if (engagementCurr != engagementPrev)
        {
            if (engagementPrev == 0f)
            {
                FindPlayerNode();
                Link();
                UpdateEdgeWidth();
            }else if (engagementCurr == 0f)
            {
                UpdateEdgeWidth();
                // Width is set before unlinking, which leaves the minimum of 0.05.
                Unlink();
            }else 
            {
                UpdateEdgeWidth();
            }
            engagementPrev = engagementCurr;
        }
        
        // When Player Node Changed
        if (playerNode != null)
        {
            // If player node moved
            if (playerNodePrevPos != playerNode.transform.position)
            {
                Link();
                playerNodePrevPos = playerNode.transform.position;
            }
            // If dialog node moved
            if (dialogNodePrevPos != dialogNode.transform.position)
            {
                Link();
                dialogNodePrevPos = dialogNode.transform.position;
            }
        }

        // When Recording Channel Changed
        recordingChannelCurr = Parameter.recordingChannel[playerID];
        if (recordingChannelCurr != recordingChannelPrev)
        {
            if (recordingChannelCurr == dialogID)
            {
                MakeOpaque();
            }else 
            {
                MakeTransparent();
            }

            recordingChannelPrev = recordingChannelCurr;
        }
    }
    

    /// <summary>
    /// Putting both ends on the dialog node makes the line zero length, and clearing playerNode
    /// stops the movement checks in Update.
    /// </summary>
    private void Unlink()
    {
        lr.SetPosition(0, dialogNode.transform.position);
        lr.SetPosition(1, dialogNode.transform.position);
        playerNode = null;
    }

    private void Link()
    {
        lr.SetPosition(0, dialogNode.transform.position);
        lr.SetPosition(1, playerNode.transform.position);
    }

    private void MakeTransparent()
    {
        lr.material.SetFloat("_Alpha", 0.3f);
        lr.material.SetFloat("_SpeedX", -0.5f);
    }

    private void MakeOpaque()
    {
        lr.material.SetFloat("_Alpha", 1f);
        lr.material.SetFloat("_SpeedX", 0.5f);
    }

    private void UpdateEdgeWidth()
    {
        float currentEngagement = Parameter.engagement[playerID, dialogID];

        // Amplify the displayed edge 5x
        // Then add a minimum so the edge stays visible when the engagement is 0
        float factorToAmplify = 5f;
        float factorToAddForEachEdge = 0.05f;
        // Example: an engagement of 0.25 gives 5 × 0.25 + 0.05 = 1.3.
        float newWidth = (factorToAmplify * currentEngagement) + factorToAddForEachEdge;

        // Apply the calculated width to both the start and end of the LineRenderer
        lr.startWidth = newWidth;
        lr.endWidth = newWidth;
    }

    private void FindPlayerNode()
    {
        // Player nodes are looked up by the name P_ followed by the player id.
        string playerNodeName = "P_" + playerID.ToString();
        playerNode = GameObject.Find(playerNodeName);
    }
}
