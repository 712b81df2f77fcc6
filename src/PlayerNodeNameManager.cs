using Photon.Pun;
using UnityEngine;

public class PlayerNodeNameManager : MonoBehaviourPun
{
    // Declare values
    private int playerID;
    
    // UI
    public GameObject tagTop;
    public GameObject tagBottom;
    public GameObject tagCenter;
    private TMPro.TextMeshProUGUI labelTop;
    private TMPro.TextMeshProUGUI labelBottom;
    private TMPro.TextMeshProUGUI labelCenter;

    private bool isRenamed = false;
    
    void Awake()
    {
    }

    private void Start()
    {
        labelTop = tagTop.GetComponent<TMPro.TextMeshProUGUI>();
        labelBottom = tagBottom.GetComponent<TMPro.TextMeshProUGUI>();
        labelCenter = tagCenter.GetComponent<TMPro.TextMeshProUGUI>();

        playerID = photonView.Owner.ActorNumber;
        gameObject.name = "P_" + playerID.ToString();
        
        UpdatePlayerName();
    }

    private void Update()
    {
        if (!isRenamed && gameObject.name != "P_" + playerID.ToString())
        {
            gameObject.name = "P_" + playerID.ToString();
            isRenamed = true;
        }
    }


    // Update name tag label if the string has changed.
    // To avoid updating every frame, it called only once on start and when rrpc called.
    public void UpdatePlayerName()
    {
        // Display playerName in varied one of top/bottom/center area depending on owner/follower.
        if (playerID == PhotonNetwork.LocalPlayer.ActorNumber)
        {
            labelTop.text = string.Empty;
            labelBottom.text = Parameter.playerName[playerID];
        }else
        {
            labelTop.text = Parameter.playerName[playerID];
            labelBottom.text = string.Empty;
        }

        // Add middle area for emergency - Initial is shown both on owner/follower.
        labelCenter.text = GetInitial(Parameter.playerName[playerID]);
    }

    // Convert stings to instal-style, ex. first last -> FL
    string GetInitial(string playerName)
    {
        string[] names = playerName.Split(' ');
        string initial = "";

        foreach (string name in names)
        {
            if (!string.IsNullOrWhiteSpace(name))
            {
                initial += name[0];
            }
        }

        return initial.ToUpper();
    }
}
