// The host's part of Unity at run time: runs the frames and turns typed commands into the input
// Unity would deliver (pointer clicks and drags, keys, UI buttons, fields and sliders), lets other
// players of the network stand-in join, leave, talk and send RPCs, and shows the state.
using System;
using System.Globalization;
using System.Linq;
using Photon.Pun;
using Photon.Voice.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Seconds per frame: 50 frames make one second, `wait` divides by it, and real-time mode
    /// sleeps 20 ms for each frame.
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>
    /// Printed at start-up and for any unknown command; Run keeps the one-frame-per-command
    /// promise.
    /// </summary>
    const string Usage = @"commands (each ends with one frame):
  click NAME [left|right]   drag NAME X               key LeftControl|LeftShift|LeftAlt down|up
  button NAME               type NAME TEXT            slide NAME VALUE
  voice N AMP               join                      leave N
  rpc NAME METHOD ARGS...   wait SECONDS              show [NAME]               quit";

    // Typed commands run their frames in real time, as Unity would; tests run them at once.
    static bool realTime;

    /// <summary>
    /// Only this entry sets realTime, so only interactive use sleeps between frames; reading stops
    /// at end of input or at a line that trims to quit.
    /// </summary>
    public static void Main()
    {
        realTime = true;
        Scene.Build();
        Console.WriteLine(Usage);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Run(line);
    }

    /// <summary>
    /// A blank line does nothing and takes no frame. Any other line runs its command and then
    /// exactly one frame, even if the command threw, because the exception is caught here and
    /// printed after "! ". A missing argument, for example, shows up as an index-out-of-range
    /// message.
    /// </summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            Execute(words, line);
        }
        catch (Exception e)
        {
            Console.WriteLine("! " + e.Message);
        }
        Frame();
    }

    static void Execute(string[] w, string line)
    {
        switch (w[0])
        {
            case "click":
                // The third word picks the button: only "right" gives Right, and anything else, or
                // no third word, gives Left.
                var data = new PointerEventData(UnityEngine.Object.FindObjectOfType<EventSystem>()) { button = w.Length > 2 && w[2] == "right" ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left };
                // Press and release go out in the same frame, before the click handlers, with no
                // frame between them, unlike a drag.
                Find(w[1]).SendMessage("OnMouseDown");
                Find(w[1]).SendMessage("OnMouseUp");
                foreach (var handler in Find(w[1]).GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
                break;
            case "drag":
                Drag(Find(w[1]), Number(w[2]));
                break;
            case "key":
                // Any word other than "down" releases the key; an unknown key name throws, and Run
                // prints it.
                Input.SetKey(Enum.Parse<KeyCode>(w[1]), w[2] == "down");
                break;
            case "button":
                Find(w[1]).GetComponent<Button>().onClick.Invoke();
                break;
            case "type":
                // The text is cut from the raw line, so inner spaces survive, and dropping one
                // character removes the separator. Example: "type PlayerNameInput Ann  Lee" leaves
                // " Ann  Lee", which is stored as "Ann  Lee"; with no text the field becomes
                // empty.
                var text = line.Substring(line.IndexOf(w[1]) + w[1].Length);
                Find(w[1]).GetComponent<TMP_InputField>().text = text.Length > 0 ? text.Substring(1) : "";
                break;
            case "slide":
                Find(w[1]).GetComponent<Slider>().value = Number(w[2]);
                break;
            case "voice":
                var node = Find("P_" + w[1]);
                // The local player's node feeds its recorder's level meter; any other player's
                // node feeds its speaker.
                if (node.GetComponent<PhotonView>().IsMine) node.GetComponent<Recorder>().LevelMeter.CurrentAvgAmp = Number(w[2]);
                else node.GetComponent<Speaker>().IncomingLevel = Number(w[2]);
                break;
            case "join":
                var player = PhotonCloud.Join();
                // Join gives null when no seat is left.
                Console.WriteLine(player == null ? "the room is full" : "player " + player.ActorNumber + " joined");
                break;
            case "leave":
                Console.WriteLine(PhotonCloud.Leave(int.Parse(w[1])) ? "player " + w[1] + " left" : "no other player " + w[1]);
                break;
            case "rpc":
                // Arguments after the method name are passed on as strings, without conversion.
                PhotonCloud.ReceiveRpc(Find(w[1]).GetComponent<PhotonView>(), w[2], w.Skip(3).ToArray<object>());
                break;
            case "wait":
                // Run adds one frame after this, so the loop stops one short. Example: wait 1
                // gives round(50) = 50, so 49 frames run here and 50 in all; wait 0.02 gives 1, so
                // none run here.
                for (int i = 1; i < Math.Round(Number(w[1]) / FrameTime); i++) Frame();
                break;
            case "show":
                if (w.Length > 1) Show.Object(Find(w[1]));
                else Show.State();
                break;
            default:
                Console.WriteLine(Usage);
                break;
        }
    }

    // Press the object, move the pointer to world x over half a second, release: as a hand would.
    static void Drag(GameObject go, float x)
    {
        // Both ends are taken in screen space through the main camera, keeping the object's y and
        // z and changing only x.
        var start = Camera.main.WorldToScreenPoint(go.transform.position);
        var end = Camera.main.WorldToScreenPoint(new Vector3(x, go.transform.position.y, go.transform.position.z));
        // The pointer is placed before the press so that OnMouseDown sees the start point.
        Input.mousePosition = start;
        go.SendMessage("OnMouseDown");
        Frame();
        // Twenty-five equal steps, each followed by a frame; step 25 lands exactly on end.
        for (int i = 1; i <= 25; i++)
        {
            Input.mousePosition = Vector3.Lerp(start, end, i / 25f);
            go.SendMessage("OnMouseDrag");
            Frame();
        }
        // No frame follows the release here; Run's frame follows it.
        go.SendMessage("OnMouseUp");
    }

    static void Frame()
    {
        // Tests never go through Main, so their frames run without sleeping.
        if (realTime) System.Threading.Thread.Sleep((int)(FrameTime * 1000));
        EngineLoop.Step(FrameTime);
    }

    static GameObject Find(string name)
    {
        // Only active objects are found; a missing one throws, and Run prints it.
        return GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);
    }

    static float Number(string text)
    {
        // Invariant culture makes the decimal point a dot whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
