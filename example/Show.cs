// What the example's `show` prints: the room, Parameter's state and the nodes, or one object's
// components and values.
using System;
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Show
{
    /// <summary>
    /// Prints the room, then one row per player from Parameter's arrays indexed by actor number,
    /// each dialog from 1 to dialogIDCounter, and the nodes under the four horizontal lines.
    /// </summary>
    public static void State()
    {
        // One entry per player, tagged (me) for the local player and (master) for the master
        // client.
        Console.WriteLine("room: " + string.Join(", ", PhotonNetwork.PlayerList.Select(p => p.ActorNumber + (p.IsLocal ? " (me)" : "") + (p == PhotonNetwork.MasterClient ? " (master)" : ""))));
        foreach (var p in PhotonNetwork.PlayerList.Select(p => p.ActorNumber))
        {
            // Only dialogs with nonzero engagement are listed, each to three decimals, for example
            // D_2=0.500.
            var engaged = Enumerable.Range(1, Parameter.dialogIDCounter).Where(d => Parameter.engagement[p, d] != 0).Select(d => "D_" + d + "=" + Parameter.engagement[p, d].ToString("F3"));
            Console.WriteLine($"player {p} '{Parameter.playerName[p]}': recording {Parameter.recordingChannel[p]}, interest {Parameter.interestChannel[p]}, speaking {Parameter.isSpeaking[p]}, engagement {string.Join(" ", engaged)}");
        }
        for (int d = 1; d <= Parameter.dialogIDCounter; d++)
        {
            Console.WriteLine($"dialog {d}: creator {Parameter.creatorID[d]}, addressee {Parameter.addresseeID[d]}, secret {Parameter.isSecretChannel[d]}");
        }
        Console.WriteLine($"master client {Parameter.isMasterClient}, csv logging {Parameter.isCsvLogging}");
        // GameObject.Find sees only active objects, so an inactive line here gives null and the
        // loop throws.
        foreach (var line in new[] { "LineTop", "LineMiddleTop", "LineMiddleBottom", "LineBottom" })
        {
            foreach (Transform node in GameObject.Find(line).transform)
            {
                // "(hidden)" reflects only the node's own active flag, not its parents'.
                Console.WriteLine($"{line}: {node.name}{(node.gameObject.activeSelf ? "" : " (hidden)")} at {node.position} scale {node.localScale.x:F3}");
            }
        }
    }

    public static void Object(GameObject go)
    {
        // For a root the parent part is blank, through the null-conditional.
        Console.WriteLine($"{go.name} under {go.transform.parent?.name}: at {go.transform.position}, scale {go.transform.localScale.x:F3}");
        Print(go, "  ");
        foreach (Transform child in go.transform)
        {
            var edge = child.GetComponent<LineRenderer>();
            // An edge whose two ends coincide is skipped, so only edges with length are listed.
            if (edge != null && edge.GetPosition(0) == edge.GetPosition(1)) continue;
            // Rotation is printed only when z is nonzero, rounded to whole degrees.
            Console.WriteLine($"  {child.name}{(child.gameObject.activeSelf ? "" : " (inactive)")}{(child.eulerAngles.z != 0 ? $" rotated {child.eulerAngles.z:F0}" : "")}");
            Print(child.gameObject, "    ");
        }
    }

    static void Print(GameObject go, string indent)
    {
        // Scripts without a description are named together on one line; every described component
        // then gets a line of its own.
        var scripts = go.GetComponents<MonoBehaviour>().Where(c => Describe(c) == null).Select(c => c.GetType().Name).ToArray();
        if (scripts.Length > 0) Console.WriteLine(indent + string.Join(", ", scripts));
        foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform) && Describe(c) != null))
        {
            Console.WriteLine(indent + Describe(c));
        }
    }

    /// <summary>
    /// Cases are tested in order: LineRenderer comes before Renderer so that edges get their own
    /// line, and a Behaviour matches only when disabled, so an enabled script falls through to null
    /// and is merely named.
    /// </summary>
    static string Describe(Component c)
    {
        switch (c)
        {
            case Image image:
                return $"Image {image.color} {image.sprite?.name}";
            case TMP_Text text:
                return $"Text '{text.text}' {text.color}";
            case TMP_InputField field:
                return $"InputField '{field.text}'";
            case Slider slider:
                return $"Slider {slider.value:F2}";
            case AudioSource audio:
                return $"AudioSource volume {audio.volume:F3}, pan {audio.panStereo:F3}, last played {audio.LastOneShot?.name}";
            case LineRenderer line:
                // Alpha is read from the shared material's _Alpha float, to one decimal.
                return $"Edge {line.GetPosition(0)} -> {line.GetPosition(1)}, width {line.startWidth:F3}, alpha {line.sharedMaterial.GetFloat("_Alpha"):F1}, {line.sharedMaterial.color}";
            case Renderer renderer:
                return $"Renderer {renderer.sharedMaterial?.color}";
            case PhotonView view:
                return $"PhotonView {view.ViewID}, owner {view.OwnerActorNr}, mine {view.IsMine}";
            case Behaviour behaviour when !behaviour.enabled:
                return c.GetType().Name + " (disabled)";
            default:
                return null;
        }
    }
}
