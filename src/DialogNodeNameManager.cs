using UnityEngine;
using TMPro;


public class DialogNodeNameManager : MonoBehaviour
{
    int dialogID;

    public GameObject nametag;

    TMP_Text label;


    // Awake is called when the node is instantiated, right after its ids are registered
    void Awake()
    {
        label = nametag.GetComponent<TextMeshProUGUI>();

        dialogID = Parameter.dialogIDCounter;

        this.name = "D_" + dialogID;
        label.text = dialogID.ToString();
    }
}
