/*
 * Renames the object after its owner, e.g. "ActorNumber 2".
 */
using Photon.Pun;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class ChangeName : MonoBehaviour
{
    void Start()
    {
        var photonView = GetComponent<PhotonView>();
        this.name = $"ActorNumber {photonView.OwnerActorNr}";
    }
}
