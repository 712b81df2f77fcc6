/*
 * While CSV logging is switched on, each dialog node writes two CSV files into a folder shared by
 * all nodes. One file holds a row per interval with every player's engagement in this dialog. The
 * other holds a 1/0 flag per player for recording on this dialog. Update watches the global flag
 * and starts or stops the two coroutines only when it changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class DialogNodeCsvLogger : MonoBehaviour
{
    int dialogID;

    bool wasLogging = false;
    /// <summary>
    /// Static, so all nodes write into one timestamped folder. It is set once and never cleared, so
    /// later logging sessions reuse it.
    /// </summary>
    static string sharedLogDirectory;

    void Awake()
    {
        dialogID = Parameter.dialogIDCounter;
    }

    void Update()
    {
        // OFF ⇒ ON に切り替わった瞬間だけ処理
        if (Parameter.isCsvLogging && !wasLogging)
        {
            wasLogging = true;
            EnsureLogDirectoryCreated();
            StartCoroutine(LogEngagementValues());
            StartCoroutine(LogRecordingChannelValues());
        }

        // ON ⇒ OFF に切り替わった瞬間だけ処理
        if (!Parameter.isCsvLogging && wasLogging)
        {
            wasLogging = false;
            // Stops both loops. Restarting appends to the existing files, since a header is
            // written only when a file is missing.
            StopAllCoroutines();
        }
    }

    void EnsureLogDirectoryCreated()
    {
        if (sharedLogDirectory != null) return;

        var now = DateTime.Now;
        var folderName = "CsvLog_" + now.ToString("yyyyMMddHHmmss");
        // The folder is placed under Application.dataPath and named "CsvLog_" plus the local time
        // to the second.
        sharedLogDirectory = Path.Combine(Application.dataPath, folderName);
        if (!Directory.Exists(sharedLogDirectory))
        {
            Directory.CreateDirectory(sharedLogDirectory);
            Debug.Log("Created shared log folder: " + sharedLogDirectory);
        }
    }

    IEnumerator LogEngagementValues()
    {
        int rowCount = Parameter.engagement.GetLength(0);
        string csvFilePath = Path.Combine(sharedLogDirectory, string.Format("engagement_dialog_{0}.csv", dialogID));
        string header = "time";
        // Columns start at player index 1. E.g. 5 rows give the header "time,1,2,3,4".
        for (int i = 1; i < rowCount; i++)
        {
            header += string.Format(",{0}", i);
        }
        if (!File.Exists(csvFilePath)) File.WriteAllText(csvFilePath, header + Environment.NewLine);

        while (true)
        {
            string timeStr = DateTime.Now.ToString("HH:mm:ss.fff");
            string row = timeStr;
            for (int i = 1; i < rowCount; i++)
            {
                // Each value is written with three decimals, e.g. 0.5 becomes "0.500".
                row += "," + Parameter.engagement[i, dialogID].ToString("F3");
            }
            File.AppendAllText(csvFilePath, row + Environment.NewLine);
            // Each row opens, appends to and closes the file, so rows already written stay on disk
            // if logging stops.
            yield return new WaitForSeconds(Parameter.logIntervalSeconds);
        }
    }

    IEnumerator LogRecordingChannelValues()
    {
        int length = Parameter.recordingChannel.Length;
        string csvFilePath = Path.Combine(sharedLogDirectory, string.Format("recording_dialog_{0}.csv", dialogID));
        string header = "time";
        for (int i = 1; i < length; i++)
        {
            header += string.Format(",{0}", i);
        }
        if (!File.Exists(csvFilePath)) File.WriteAllText(csvFilePath, header + Environment.NewLine);

        while (true)
        {
            string timeStr = DateTime.Now.ToString("HH:mm:ss.fff");
            string row = timeStr;
            for (int i = 1; i < length; i++)
            {
                // 1 when the player's recording channel equals this dialog's id, otherwise 0.
                row += Parameter.recordingChannel[i] == dialogID ? ",1" : ",0";
            }
            File.AppendAllText(csvFilePath, row + Environment.NewLine);
            yield return new WaitForSeconds(Parameter.logIntervalSeconds);
        }
    }
}
