using UnityEngine;
using UnityEngine.UI;

public class PlayerNodeColorManager : MonoBehaviour
{
    private Image image;
    
    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        image.color = Color.white;
    }

    // Runs when if local Player is recording
    public void SetColor(int dialogID)
    {
        if (dialogID == 0)
        {
            image.color = Color.white; // Reset to white
        }else
        {
            image.color = Parameter.color[dialogID % Parameter.color.Length];
        }
    }
}
