using UnityEngine;
using Photon.Pun;

public class PlayerNodePositionManager : MonoBehaviourPun
{
    // Declare values
    private int playerID;
    private GameObject lineParent;
    private GameObject lineLeft;
    private GameObject lineRight;
    private Vector3 screenPoint;
    private Vector3 offset;
    private RectTransform rectTransform;
    private Canvas canvas;
    public GameObject audioSourceObject;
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
    
    void Start()
    {
        playerID = photonView.Owner.ActorNumber;
        lineParent = GetLineParent(playerID, PhotonNetwork.LocalPlayer.ActorNumber);
        lineLeft = GameObject.Find("LineLeft");
        lineRight = GameObject.Find("LineRight");

        transform.SetParent(lineParent.transform, false);
        gameObject.transform.position = SpawnNodeInitPosition(playerID, PhotonNetwork.LocalPlayer.ActorNumber); // Cannot call in Start before setting Spawning parent
        
        rectTransform = GetComponent<RectTransform>();
        canvas = GetComponentInParent<Canvas>();
        originalScale = transform.localScale;
        audioSource = audioSourceObject.GetComponent<AudioSource>();
    }

    private GameObject GetLineParent(int playerID, int localPlayerID)
    {
        GameObject retLineParent = null;
        if (playerID == localPlayerID)
        {
            // LocalPlayer is at Bottom
            retLineParent = GameObject.Find("LineBottom");
        }else
        {
            // Others are at Top
            retLineParent = GameObject.Find("LineTop");
        }
        return retLineParent;
    }
    
    private Vector3 SpawnNodeInitPosition(int playerID, int localPlayerID)
    {
        // Place the new node at the leftmost side of its own line
        Vector3 generateInitPosition;

        if (playerID == localPlayerID)
        {
            generateInitPosition = transform.parent.position;
        }
        else
        {
            gameObject.transform.position = new Vector3(lineLeft.transform.position.x - 1.0f, transform.parent.position.y, transform.parent.position.z);
            var lastPlayerNode = lineLeft;
            foreach (Transform item in lineParent.transform)
            {
                if (item.position.x > lastPlayerNode.transform.position.x) lastPlayerNode = item.gameObject;
            }

            // Place slightly to the right of the rightmost node to avoid generating completely at the leftmost
            float rateToRight = 0.1f;
            float generateInitPosX = Mathf.Lerp(lastPlayerNode.transform.position.x, lineRight.transform.position.x, rateToRight);
            generateInitPosition = new Vector3(generateInitPosX, transform.parent.position.y, transform.parent.position.z);
        }

        return generateInitPosition;
    }

    private void OnMouseDown()
    {
        // Save the distance between object and Mouse.
        screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
        lastPosition = transform.position;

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
        if (!isDragging && Mathf.Abs(currentPosition.x - lastPosition.x) > 0.001f) // Threshold depends on Hardware
        {
            CancelInvoke("HoldNode");
            HoldNode();
        }

        // Clamp and move horizontal axis only
        currentPosition.x = Mathf.Clamp(currentPosition.x, lineLeft.transform.position.x, lineRight.transform.position.x);
        currentPosition.y = transform.parent.position.y;
        currentPosition.z = transform.parent.position.z;
        transform.position = currentPosition;

        // Play drag sound - Only if it has moved (it also makes sound unnecisserally even when stopping)
        seTimer += Time.deltaTime;
        if (Mathf.Abs(currentPosition.x - lastPosition.x) > 0.001f)
        {
            if (seTimer > Parameter.seInterval)
            {
                audioSource.volume = Parameter.volumeSizeSE;
                audioSource.panStereo = CalcPan(transform.localPosition.x);
                audioSource.reverbZoneMix = Parameter.reverbSizeSE;
                audioSource.PlayOneShot(seDrag);
                seTimer = 0f;
            }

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
