using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh scene, Parameter's statics as they were at load and no CSV log folder, as a new start of the program would.
public abstract class SceneTest
{
    static readonly (FieldInfo, object)[] initial = typeof(Parameter).GetFields(BindingFlags.Public | BindingFlags.Static)
        .Select(f => (f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null))).ToArray();

    protected SceneTest()
    {
        foreach (var (field, value) in initial) field.SetValue(null, value is Array a ? a.Clone() : value);
        var logs = typeof(DialogNodeCsvLogger).GetField("sharedLogDirectory", BindingFlags.NonPublic | BindingFlags.Static);
        if (logs.GetValue(null) is string folder) Directory.Delete(folder, true);
        logs.SetValue(null, null);
        Scene.Build();
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Host.Run(command);
    }

    // The first frames: connected, in the room, own node P_1 started.
    protected static void InRoom()
    {
        Do("wait 0.1");
    }

    // In the room with player 2, and D_1 created by double-clicking P_2: this client is in it at 0.25.
    protected static void WithDialog()
    {
        Do("wait 0.1", "join", "click P_2 left", "click P_2 left", "wait 0.1");
    }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    protected static GameObject Child(string parent, string name)
    {
        return Find(parent).transform.Cast<Transform>().First(t => t.name == name).gameObject;
    }

    protected static string Text(string parent, string name)
    {
        return Child(parent, name).GetComponent<TMP_Text>().text;
    }

    protected static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }
}
