using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DialogNodeColorManager : MonoBehaviour
{
    public GameObject innerCircle;
    public GameObject indexTag;

    Image image;
    Image innerImage;
    TMP_Text indexLabel;

    // Awake is called when the node is instantiated, right after its ids are registered
    void Awake()
    {
        image = GetComponent<Image>();
        image.color = Parameter.color[Parameter.dialogIDCounter % Parameter.color.Length];
    }

    public void SetSecretAppearance()
    {
        innerImage = innerCircle.GetComponent<Image>();
        indexLabel = indexTag.GetComponent<TMP_Text>();

        innerImage.color = Color.black;
        indexLabel.color = Color.white;
    }
}
