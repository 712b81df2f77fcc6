/*
 * Shows two indicator objects that mirror the voice state: pointerDown while the voice view
 * reports speaking, pointerUp while it reports recording. Both start hidden.
 */
using Photon.Voice.PUN;
using UnityEngine;

[RequireComponent(typeof(PhotonVoiceView))]
public class PointersController : MonoBehaviour
{
    [SerializeField]
    private GameObject pointerDown;
    [SerializeField]
    private GameObject pointerUp;

    private PhotonVoiceView photonVoiceView;

    void Awake()
    {
        this.photonVoiceView = GetComponent<PhotonVoiceView>();
        this.SetActiveSafe(this.pointerUp, false);
        this.SetActiveSafe(this.pointerDown, false);
    }

    void Update()
    {
        this.SetActiveSafe(this.pointerDown, this.photonVoiceView.IsSpeaking);
        this.SetActiveSafe(this.pointerUp, this.photonVoiceView.IsRecording);
    }

    void SetActiveSafe(GameObject go, bool active)
    {
        // Null targets are skipped, and SetActive is called only when the state changes, so the
        // per-frame Update does not toggle repeatedly.
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }
}
