using UnityEngine;
using TMPro;


public class DialogNodeNameManager : MonoBehaviour
{
    int dialogID;

    public GameObject nametag;

    TMP_Text label;


    // Start is called before the first frame update
    void Start()
    {
        label = nametag.GetComponent<TextMeshProUGUI>();

        dialogID = Parameter.dialogIDCounter;

        this.name = "D_" + dialogID;
        label.text = dialogID.ToString();
    }
}
