// The host's part of Unity: builds the scene and the PlayerNode and DialogNode prefabs the way Unity
// would load them (fields set as the serializer would, then the objects activated), with blank
// placeholders for art and sound, and serves the prefabs to the network stand-in as PUN's prefab pool.
using System.Collections.Generic;
using Photon.Pun;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class Scene : IPunPrefabPool
{
    /// <summary>
    /// Every node uses the same single instance of each placeholder; only the name is set, so show
    /// output identifies them by name.
    /// </summary>
    static readonly Material dotline = new Material { name = "dotline" };
    static readonly AudioClip seHold = new AudioClip { name = "seHold" };
    static readonly AudioClip seDrag = new AudioClip { name = "seDrag" };
    static readonly AudioClip seRelease = new AudioClip { name = "seRelease" };

    public static void Build()
    {
        // The engine and the network are reset first so that a repeated Build starts empty; the
        // pool is then set before anything can be instantiated.
        EngineLoop.Reset();
        PhotonCloud.Reset();
        PhotonNetwork.PrefabPool = new Scene();

        var roots = new List<GameObject>();
        // Roots are created inactive and collected, so no Awake or OnEnable runs while Wire still
        // has fields to set; the loop at the end activates them.
        GameObject Root(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            roots.Add(go);
            return go;
        }

        // Roots wake in the order they are added, so Parameter's Awake and OnEnable run before
        // those of every later root.
        Root("Parameter").AddComponent<Parameter>();
        Root("Main Camera").AddComponent<Camera>();
        var rig = Root("MobileControlRig");
        Child("TouchControl", rig);
        rig.AddComponent<MobileControlRig>();
        // The clown is neither a root nor a child of one, so it stays inactive and GameObject.Find
        // cannot see it; it reaches the generator only through its field.
        var clown = new GameObject("Clown", typeof(RectTransform));
        clown.SetActive(false);
        Wire(Root("PlayerNodeGenerator").AddComponent<PlayerNodeGenerator>(), "clown", clown);

        var canvas = Root("Canvas");
        canvas.AddComponent<Canvas>();
        // The four horizontal lines sit at y 3, 1, -1 and -3 and the side lines at x -8 and 8, all
        // relative to the canvas. The counter gets the four horizontal ones by field, and show
        // lists their children.
        var lineTop = Child("LineTop", canvas, 0, 3);
        var lineMT = Child("LineMiddleTop", canvas, 0, 1);
        var lineMB = Child("LineMiddleBottom", canvas, 0, -1);
        var lineBottom = Child("LineBottom", canvas, 0, -3);
        Child("LineLeft", canvas, -8, 0);
        Child("LineRight", canvas, 8, 0);
        Child("LevelMeter", canvas).AddComponent<Slider>();

        var indicator = Child("ChannelIndicator", canvas);
        Wire(indicator.AddComponent<SystemChannelIndicatorManager>(),
            "picRec", Picture("PicRec", indicator), "picRecInner", Picture("PicRecInner", indicator), "tagRec", Text("TagRec", indicator),
            "picInt", Picture("PicInt", indicator), "picIntInner", Picture("PicIntInner", indicator), "tagInt", Text("TagInt", indicator));

        var counter = Child("Counter", canvas);
        Wire(counter.AddComponent<SystemCounterManager>(), "tagPlayer", Text("TagPlayer", counter), "tagDialog", Text("TagDialog", counter),
            "lineTop", lineTop, "lineBottom", lineBottom, "lineMT", lineMT, "lineMB", lineMB);

        var csvButton = Child("CsvLoggingButton", canvas);
        csvButton.AddComponent<Image>();
        csvButton.AddComponent<SystemCsvLoggingActivator>();

        // The board starts at x 12, the same place as AnchorOut; the controller receives both
        // anchors as transforms.
        var anchorIn = Child("AnchorIn", canvas, 4, 0);
        var anchorOut = Child("AnchorOut", canvas, 12, 0);
        var board = Child("OptionBoard", canvas, 12, 0);
        // The open button hangs on the canvas and the close button on the board; both are active
        // once the canvas is, so the host's `button` command finds each by name.
        Wire(board.AddComponent<SystemOptionBoardController>(), "openButton", Child("OptionOpen", canvas).AddComponent<Button>(),
            "closeButton", Child("OptionClose", board).AddComponent<Button>(), "anchorIn", anchorIn.transform, "anchorOut", anchorOut.transform);
        // Each slider is bound to the Parameter field named in the second argument.
        SliderFor("SliderVolumeSE", "volumeSizeSE", board);
        SliderFor("SliderReverbSE", "reverbSizeSE", board);
        SliderFor("SliderReverbVoice", "reverbSizeVoice", board);

        var playerName = Child("PlayerName", canvas);
        // PlayerName carries its own PhotonView alongside the name manager.
        playerName.AddComponent<PhotonView>();
        var namePanel = Child("NamePanel", playerName);
        var nameButton = Child("PlayerNameButton", playerName);
        var nameManager = playerName.AddComponent<SystemPlayerNameInputFieldManager>();
        Wire(nameManager, "pen", new Sprite { name = "pen" }, "check", new Sprite { name = "check" }, "namePanel", namePanel,
            "nameLabel", Text("NameLabel", namePanel).GetComponent<TMP_Text>(), "inputField", Child("PlayerNameInput", playerName).AddComponent<TMP_InputField>(),
            "image", nameButton.AddComponent<Image>());
        // The listener goes onto the button's onClick, so `button PlayerNameButton` calls the
        // manager's OnClick.
        nameButton.AddComponent<Button>().onClick.AddListener(nameManager.OnClick);

        // Each root wakes its scripts, then its active children, depth first.
        foreach (var root in roots) root.SetActive(true);
    }

    /// <summary>
    /// Any id other than "PlayerNode" builds a DialogNode. The object is built and returned
    /// inactive, so its scripts wake only when the caller activates it, after every field is wired.
    /// Position is set last and acts as a world position, because the object has no parent.
    /// </summary>
    public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
    {
        var go = new GameObject(prefabId + "(Clone)", typeof(RectTransform));
        go.SetActive(false);
        if (prefabId == "PlayerNode") BuildPlayerNode(go);
        else BuildDialogNode(go);
        go.transform.position = position;
        return go;
    }

    public void Destroy(GameObject gameObject)
    {
        Object.Destroy(gameObject);
    }

    static void BuildPlayerNode(GameObject go)
    {
        // Components are added while the node is inactive. Their order here is the order in which
        // Awake runs and in which SendMessage reaches them.
        go.AddComponent<PhotonView>();
        go.AddComponent<Image>();
        Wire(go.AddComponent<PlayerNodeNameManager>(), "tagTop", Text("TagTop", go), "tagBottom", Text("TagBottom", go), "tagCenter", Text("TagCenter", go));
        var se = Child("SE", go);
        se.AddComponent<AudioSource>();
        Wire(go.AddComponent<PlayerNodePositionManager>(), "audioSourceObject", se, "seHold", seHold, "seDrag", seDrag, "seRelease", seRelease);
        go.AddComponent<PlayerNodeColorManager>();
        // The audio components are created while the argument list is built, so each already
        // exists on the node before its field is set.
        Wire(go.AddComponent<PlayerNodeAudioManager>(), "audioListener", go.AddComponent<AudioListener>(), "speaker", go.AddComponent<Speaker>(),
            "recorder", go.AddComponent<Recorder>(), "audioSource", go.AddComponent<AudioSource>(), "speakingRing", Child("SpeakingRing", go));
        go.AddComponent<PlayerNodeClickHandler>();
        go.AddComponent<ActionGenerateDailogNode>();
        go.AddComponent<ChangeName>();
        // Each player node gets its own material instance, unlike the shared placeholders.
        go.AddComponent<Renderer>().material = new Material { name = "node" };
        go.AddComponent<ChangeColor>();
        go.AddComponent<PhotonVoiceView>();
        Wire(go.AddComponent<PointersController>(), "pointerDown", Child("PointerDown", go), "pointerUp", Child("PointerUp", go));
    }

    // Children first the 21 edges (sibling index = player id), then the ring, inner circle and index tag.
    static void BuildDialogNode(GameObject go)
    {
        // For i from 0 to 20, the edge named Edge i is the i-th child; every edge shares the one
        // dotline material.
        for (int i = 0; i < 21; i++)
        {
            var edge = Child("Edge" + i, go);
            edge.AddComponent<LineRenderer>();
            Wire(edge.AddComponent<EdgeManager>(), "dotlineMaterial", dotline);
        }
        var ring = Child("Ring", go);
        var innerCircle = Picture("InnerCircle", go);
        var indexTag = Text("IndexTag", go);
        // Only the index tag is set to black; the other texts keep their default color.
        indexTag.GetComponent<TMP_Text>().color = Color.black;

        go.AddComponent<PhotonView>();
        go.AddComponent<Image>();
        // This AudioSource on the node itself is the one the position manager is wired to play
        // effects on.
        var audioSource = go.AddComponent<AudioSource>();
        Wire(go.AddComponent<DialogNodeNameManager>(), "nametag", indexTag);
        Wire(go.AddComponent<DialogNodeColorManager>(), "innerCircle", innerCircle, "indexTag", indexTag);
        Wire(go.AddComponent<DialogNodePositionManager>(), "audioSource", audioSource, "seHold", seHold, "seDrag", seDrag, "seRelease", seRelease);
        go.AddComponent<ActionDeleteDialogNode>();
        go.AddComponent<ActionActivateMicrophone>();
        go.AddComponent<ActionAdjustEngagement>();
        go.AddComponent<ActionJoinChannel>();
        go.AddComponent<DialogNodeClickHandler>();
        Wire(go.AddComponent<DialogNodeAudioManager>(), "ring", ring);
        go.AddComponent<DialogNodeCsvLogger>();
        go.AddComponent<DialogNodePlayerLeaveHandler>();
    }

    /// <summary>
    /// Parenting keeps local coordinates, and then x and y are placed relative to the parent; by
    /// default the child sits on its parent's position.
    /// </summary>
    static GameObject Child(string name, GameObject parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Text(string name, GameObject parent)
    {
        var go = Child(name, parent);
        go.AddComponent<TextMeshProUGUI>();
        return go;
    }

    static GameObject Picture(string name, GameObject parent)
    {
        var go = Child(name, parent);
        go.AddComponent<Image>();
        return go;
    }

    /// <summary>
    /// Binds the slider to the Parameter field named parameterName over a range of 0 to 1, with a
    /// child named Value showing the number.
    /// </summary>
    static void SliderFor(string name, string parameterName, GameObject board)
    {
        var go = Child(name, board);
        var slider = go.AddComponent<Slider>();
        Wire(go.AddComponent<UtilitySliderValueBinderFloat>(), "parameterName", parameterName, "targetSlider", slider,
            "minValue", 0f, "maxValue", 1f, "valueDisplayText", Text("Value", go).GetComponent<TMP_Text>());
    }

    // Sets serialized fields by name, public or private, as Unity's serializer does when it loads.
    public static void Wire(Component component, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            var field = component.GetType().GetField((string)namesAndValues[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            field.SetValue(component, namesAndValues[i + 1]);
        }
    }
}
