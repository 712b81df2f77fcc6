using UnityEngine;
using Photon.Pun;

public class DialogNodePositionManager : MonoBehaviour
{
    // Declare values
    private int dialogID;
    private GameObject lineParentMT;
    private GameObject lineParentMB;
    private GameObject lineLeft;
    private GameObject lineRight;
    private Vector3 screenPoint;
    private Vector3 offset;
    private RectTransform rectTransform;
    private Canvas canvas;
    private bool isDragging = false;
    private bool isHolding = false;
    private Vector3 originalScale;

    // Play sound on hold/drag/release
    public AudioSource audioSource;
    public AudioClip seHold;
    public AudioClip seDrag;
    public AudioClip seRelease;
    private float seTimer = 0f;
    private Vector3 lastPosition;
    
    // Awake is called when the node is instantiated, right after its ids are registered
    void Awake()
    {
        dialogID = Parameter.dialogIDCounter;
    }

    void Start()
    {
        lineParentMT = GameObject.Find("LineMiddleTop");
        lineParentMB = GameObject.Find("LineMiddleBottom");
        lineLeft = GameObject.Find("LineLeft");
        lineRight = GameObject.Find("LineRight");

        UpdateNodePosition(false);
        gameObject.transform.position = SpawnNodeInitPosition(dialogID);

        UpdateOriginalScale();

        // Treat initial one-mouse-click as "down -> drga -> up" before OnMouseDown()
        ClickInitialSetup();
    }

    private void ClickInitialSetup()
    {
        // Save for restoring
        float tempVolumeSizeSE = Parameter.volumeSizeSE;

        // Set to mute
        Parameter.volumeSizeSE = 0f;

        // Click emulation
        OnMouseDown();
        OnMouseDrag();
        OnMouseUp();

        // Restore
        Parameter.volumeSizeSE = tempVolumeSizeSE;
    }

    public void UpdateNodePosition(bool isParticipating)
    {
        if (isParticipating)
        {
            transform.SetParent(lineParentMB.transform, false);
        }else
        {            
            transform.SetParent(lineParentMT.transform, false);
        }
        
        transform.position = new Vector3(transform.position.x, transform.parent.position.y, transform.parent.position.z);
    }

    private Vector3 SpawnNodeInitPosition(int dialogID)
    {
        // Place the new dialog node on the leftmost side beyond the screen
        gameObject.transform.position = new Vector3(lineLeft.transform.position.x - 1.0f, transform.parent.position.y, transform.parent.position.z);
        
        // Find the node furthest to the right among the nodes lined up on the top line
        var lastDialogNode = lineLeft;
        foreach (Transform item in lineParentMT.transform)
        {
            if (item.position.x > lastDialogNode.transform.position.x)
            {
                lastDialogNode = item.gameObject;
            }
        }

        // Generate a small random value and add it to another random value to avoid completely matching the leftmost side.
        float rateToRight = 0.1f;
        float randomAddPos = Random.Range(-0.1f, 0.1f);
        float generateInitPosX = Mathf.Lerp(lastDialogNode.transform.position.x + randomAddPos, lineRight.transform.position.x, rateToRight);
        return new Vector3(generateInitPosX, transform.parent.position.y, transform.parent.position.z);
    }

    // Calculate and save the initial scale corresponding to the number of participants
    // So that when returning from the long-pressed state, even if it is in the middle of the update, the scale can return to the appropriate one.
    public void UpdateOriginalScale()
    {
        // Calculate the number of participants in the top row
        float countParticipants = 0f;
        for (int i = 0; i < Parameter.engagement.GetLength(0); i++)
        {
            countParticipants += Parameter.engagement[i, dialogID];
        }

        // Clamp the scale factor within range
        float scaleFactor = Mathf.Clamp(countParticipants * 0.25f, 0f, 2f);
        Debug.Log(scaleFactor);
        originalScale = new Vector3(
            1.0f + scaleFactor,
            1.0f + scaleFactor,
            1.0f + scaleFactor
        );
    }

    private void OnMouseDown()
    {
        Debug.Log("OnMouseDown");

        // Save the distance between object and Mouse.
        screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));

        if (isHolding)
        {
            // Cancel short press
            CancelInvoke("HoldNode");
            isHolding = false;
        }
        else
        {
            // Set short press
            isHolding = true;
            isDragging = false;

            // Hold if long pressed
            Invoke("HoldNode", Parameter.longPressTime);
        }
    }


    private void OnMouseDrag()
    {
        // Convert mouse position from Screan to World coordinate while considering offset
        Vector3 currentScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        Vector3 currentPosition = Camera.main.ScreenToWorldPoint(currentScreenPoint) + offset;

        // If the mouse has moved unintentionally, stop the long press process.
        // Threshold depends on Hardware (for MS Mouse, 0.0005f min, then maybe depends on instant machine load).
        if (!isDragging && (Mathf.Abs(currentPosition.x - lastPosition.x) > 0.005f))
        {
            CancelInvoke("HoldNode");
            HoldNode();
        }

        // Clamp and move horizontal axis only
        currentPosition.x = Mathf.Clamp(currentPosition.x, lineLeft.transform.position.x, lineRight.transform.position.x);
        currentPosition.y = transform.parent.position.y;
        currentPosition.z = transform.parent.position.z;
        transform.position = currentPosition;

        // Play drag sound
        seTimer += Time.deltaTime;
        if (Mathf.Abs(currentPosition.x - lastPosition.x) > 0.005f)
        {
            if (seTimer > Parameter.seInterval)
            {
                audioSource.volume = Parameter.volumeSizeSE;
                audioSource.panStereo = CalcPan(transform.localPosition.x);
                audioSource.reverbZoneMix = Parameter.reverbSizeSE;
                audioSource.PlayOneShot(seDrag);
                seTimer = 0f;
            }
            
            // Update position
            lastPosition = currentPosition;
        }

    }


    private void OnMouseUp()
    {
        CancelInvoke("HoldNode");
        isHolding = false;
        ReleaseNode();
    }


    // Change node state to "Hold" ("Long Press" led to this)
    // Called only once when long press
    private void HoldNode()
    {
        isHolding = false;
        isDragging = true;

        transform.localScale = originalScale * Parameter.scaleFactor;
        
        audioSource.volume = Parameter.volumeSizeSE;
        audioSource.panStereo = CalcPan(transform.localPosition.x);
        audioSource.reverbZoneMix = Parameter.reverbSizeSE;
        audioSource.PlayOneShot(seHold);
    }

    private void ReleaseNode()
    {
        if (!isDragging) return;

        isDragging = false;

        transform.localScale = originalScale;
        
        audioSource.volume = Parameter.volumeSizeSE;
        audioSource.panStereo = CalcPan(transform.localPosition.x);
        audioSource.reverbZoneMix = Parameter.reverbSizeSE;
        audioSource.PlayOneShot(seRelease);
    }

    private float CalcPan(float posX)
    {
        float viewBounds = -1.0f;

        return (1.0f - viewBounds) / (lineRight.transform.localPosition.x - lineLeft.transform.localPosition.x) * posX;
    }
}
