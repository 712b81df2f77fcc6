/*
 * Gives each networked object a random color chosen by its owner and applied on every client.
 */
using Photon.Pun;
using UnityEngine;

[RequireComponent(typeof(Renderer), typeof(PhotonView))]
public class ChangeColor : MonoBehaviour
{
    private PhotonView photonView;

    // Start is called before the first frame update
    private void Start()
    {
        photonView = GetComponent<PhotonView>();

        if(photonView.IsMine)
        {
            var randomColor = Random.ColorHSV();
            // Only RGB travels as a Vector3. The rebuilt Color has alpha 1. AllBuffered lets late
            // joiners see the same color.
            photonView.RPC("ChangeColour", RpcTarget.AllBuffered, new Vector3(randomColor.r, randomColor.g, randomColor.b));
        }
    }

    [PunRPC]
    private void ChangeColour(Vector3 randomColor)
    {
        GetComponent<Renderer>().material.SetColor("_Color", new Color(randomColor.x, randomColor.y, randomColor.z));
    }
}
