using UnityEngine;

public class Parameter : MonoBehaviour
{
    // Shared/Common ( sender - target)
    // Parameter.engagement[p, d] For line's length
    // Parameter.playerName[p] For name tag, animation
    // Parameter.dialogIDCounter Before node generation
    // Parameter.creatorID[d] For what?
    // Parameter.addresseeID[d] For what?
    // Parameter.isSecretChannel[p] For edge display
    // Parameter.interestChannel[p] Who utters, who listens
    // Parameter.dialogNodeDisplayLimit Before node generation
    public static float[,] engagement = new float[21, 129];
    public static string[] playerName = new string[21];
    public static int[] creatorID = new int[129];
    public static int[] addresseeID = new int[129];
    public static bool[] isSecretChannel = new bool[129];
    public static int dialogIDCounter = 0;
    public static int[] interestChannel = new int[21];
    public static int[] recordingChannel = new int[21];
    public static bool[] isSpeaking = new bool[21];
    public static int dialogNodeDisplayLimit = 32;

    // Engagement Configs
    public static float engagementInit = 0.25f;
    public static float engagementMinm = 0.001f; // To suppress audio if zero
    public static float engagementMaxm = 1f;

    // Machine-Dependent
    // Color
    public static Color32[] color = new Color32[32];

    // Logging
    public static float logIntervalSeconds = 1f; // CSV log to server at this interval (if isCsvLogging)

    // GUI
    public static float doubleClickTime = 0.3f;
    public static float longPressTime = 0.3f; // Until "hold state" triggered.
    public static float scaleFactor = 1.5f; // The rate of expansion gained by holding
    public static float originalScaleInterval = 1.0f; // Sent once when volume level changes
    public static float seInterval = 0.1f; // Drag SE - same character can't be uttered in succession.

    // Client
    public static bool isCsvLogging = false;
    public static bool isMasterClient = false;

    // Speaking (common/each)
    public static float speakingThreshold = 0.25f; // More than this value is the state of speaking (common)

    // Sound (each client)
    public static float realisticPanRange = 0.1f; // In screen ratio, voice converge to middle when its past into this area.
    public static float volumeMaxm = 1.0f; // To ceil the dynamic range that see line .8885 alpha / see sound .34 alpha
    public static float volumeMinm = 0.25f; // Under this value, voice will become inaudible (dynamic range)
    public static float volumeSizeSE = 1.0f; // SE volume (Edge SE is also included)
    public static float reverbSizeSE = 1.0f; // SE reverb (Edge SE is also included)
    public static float reverbSizeVoice = 0.1f; // Voice reverb

    private void Awake()
    {
        SetInitialPlayerName();

        SetColor();
    }
    

    

    private void SetInitialPlayerName()
    {
        for(int i = 0; i < playerName.Length; i++)
        {
            playerName[i] = "# " + string.Join(" ", i.ToString().ToCharArray());
        }
        Debug.Log("SetInitialPlayerName done!");
    }

    private void SetColor()
    {
        color = new Color32[]
        {
            new Color32(74, 102, 220, 255),
            new Color32(255, 99, 71, 255),
            new Color32(66, 111, 213, 255),
            new Color32(255, 210, 0, 255),
            new Color32(125, 236, 48, 255),
            new Color32(54, 147, 187, 255),
            new Color32(163, 60, 206, 255),
            new Color32(181, 251, 42, 255),
            new Color32(8, 243, 137, 255),
            new Color32(226, 21, 140, 255),
            new Color32(115, 82, 205, 255),
            new Color32(0, 236, 172, 255),
            new Color32(195, 90, 210, 255),
            new Color32(32, 221, 87, 255),

            // Cute AI generated version on Colorfont scheme
            new Color32(240, 128, 232, 255),
            new Color32(138, 63, 204, 255),
            new Color32(230, 123, 229, 255),
            new Color32(94, 94, 211, 255),
            new Color32(255, 58, 162, 255),
            new Color32(248, 115, 204, 255),
            new Color32(0, 215, 198, 255),
            new Color32(199, 21, 133, 255),
            new Color32(20, 184, 201, 255),
            new Color32(255, 119, 37, 255),
            new Color32(253, 20, 147, 255),
            new Color32(221, 114, 217, 255),
            new Color32(255, 139, 2, 255),
            new Color32(255, 174, 0, 255),
            new Color32(69, 124, 192, 255),
            new Color32(255, 100, 178, 255),
            new Color32(221, 232, 20, 255),
            new Color32(255, 182, 193, 255)
        };
    }
}
