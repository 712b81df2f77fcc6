/*
 * Each fact covers one job and starts in one of two ways. InRoom sets up the room, and WithDialog
 * adds a first dialog between this client and player 2. The test then drives the scene with host
 * commands given to Do and asserts on objects found by name, their components and the static
 * Parameter fields. Only this client's code runs, so other players act through join and leave,
 * through rpc commands and through PhotonCloud.ReceiveRpc calls on their views. Two clicks with no
 * wait between them are used as a double click. Waits of 0.5 are put between clicks that must stay
 * apart.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// One short test a job of ../shared/JOBS.md, through the example's scene and commands.
public class JobTests : SceneTest
{
    [Fact]
    public void Job01_StartCreatesTheRoomForTwentyWithOwnNodeAndClown()
    {
        InRoom();
        // Default names are '#' followed by the actor number digit by digit with spaces between,
        // so actor 12 reads '# 1 2'.
        Assert.Equal("# 1", Parameter.playerName[1]);
        Assert.Equal("# 1 2", Parameter.playerName[12]);
        Assert.Equal(32, Parameter.color.Length);
        Assert.Equal("LineBottom", Find("P_1").transform.parent.name);
        Assert.NotNull(Find("Clown"));
        Assert.True(Parameter.isMasterClient);
        // This client plus 20 joins would make 21 players. The last join is refused, so the list
        // stays at 20, which also shows the room was made for twenty.
        for (int i = 0; i < 20; i++) Do("join");
        Assert.Equal(20, PhotonNetwork.PlayerList.Length);
    }

    [Fact]
    public void Job02_OtherPlayersAppearOnTheTopLine()
    {
        InRoom();
        Do("join", "join", "wait 0.5");
        Assert.Equal("LineTop", Find("P_2").transform.parent.name);
        Assert.Equal("LineTop", Find("P_3").transform.parent.name);
        Assert.True(Find("P_2").transform.position.x > -8f);
        Assert.True(Find("P_3").transform.position.x > Find("P_2").transform.position.x);
        Assert.Equal("# 2", Text("P_2", "TagTop"));
        // The player counter counts this client and the two who joined: 3.
        Assert.Equal("3", Text("Counter", "TagPlayer"));
    }

    [Fact]
    public void Job03_RenamingEditsThenSendsTheName()
    {
        InRoom();
        // The first press opens editing: the name panel is hidden and the button turns to the
        // check sprite and green colour.
        Do("button PlayerNameButton");
        Assert.Null(Find("NamePanel"));
        Assert.Equal("check", Get<Image>("PlayerNameButton").sprite.name);
        Assert.Equal((Color)new Color32(27, 183, 120, 255), Get<Image>("PlayerNameButton").color);
        // Pressing the same button a second time, after typing, commits the name and shows the
        // panel again.
        Do("type PlayerNameInput Taro Yamada", "button PlayerNameButton");
        Assert.NotNull(Find("NamePanel"));
        Assert.Equal("Taro Yamada", Parameter.playerName[1]);
        Assert.Equal("Taro Yamada", Text("P_1", "TagBottom"));
        Assert.Equal("", Text("P_1", "TagTop"));
        // The centre tag holds the initials, taken from the two words of the name.
        Assert.Equal("TY", Text("P_1", "TagCenter"));
        Assert.Equal("Taro Yamada", Text("NamePanel", "NameLabel"));
    }

    [Fact]
    public void Job04_PlayerNodeMovesAlongItsLineClampedWithSounds()
    {
        InRoom();
        Do("drag P_1 3");
        // Dragging moves the node only along x; y stays at -3, the bottom line of this client's
        // node.
        Assert.Equal(new Vector3(3f, -3f, 0f), Find("P_1").transform.position);
        var se = Child("P_1", "SE").GetComponent<AudioSource>();
        Assert.Equal("seRelease", se.LastOneShot.name);
        // 0.375 is 3/8, at x = 3, with 8 the limit the next drag is clamped to.
        Assert.Equal(0.375f, se.panStereo, 3);
        Do("drag P_1 99");
        // A drag to x = 99 ends at the clamp limit of 8.
        Assert.Equal(8f, Find("P_1").transform.position.x);

        // A short click first does not stop the next long press from holding
        Do("click P_1 left", "wait 0.5");
        // Pressing through SendMessage with no release holds the press down until OnMouseUp is
        // sent below. This lets the 0.4 s wait show the hold scale and the seHold sound.
        Input.mousePosition = Find("P_1").transform.position;
        Find("P_1").SendMessage("OnMouseDown");
        Do("wait 0.4");
        // While held, the node is scaled by Parameter.scaleFactor.
        Assert.Equal(Parameter.scaleFactor, Find("P_1").transform.localScale.x);
        Assert.Equal("seHold", se.LastOneShot.name);
        Find("P_1").SendMessage("OnMouseUp");
        Assert.Equal(1f, Find("P_1").transform.localScale.x);
    }

    [Fact]
    public void Job05_DoubleClickOnAPlayerCreatesAJoinedDialogNode()
    {
        WithDialog();
        var node = Find("D_1");
        Assert.Equal("LineMiddleBottom", node.transform.parent.name);
        Assert.Equal("1", Text("D_1", "IndexTag"));
        Assert.Equal((Color)Parameter.color[1], node.GetComponent<Image>().color);
        Assert.Equal(1, Parameter.creatorID[1]);
        Assert.Equal(2, Parameter.addresseeID[1]);
        Assert.False(Parameter.isSecretChannel[1]);
        // This client's own engagement in the new dialog starts at 0.25, and its interest moves to
        // channel 1.
        Assert.Equal(0.25f, Parameter.engagement[1, 1]);
        Assert.Equal(1, Parameter.interestChannel[1]);

        // Two requests handled in one frame: each node keeps the id registered for it
        Do("join", "wait 0.1");
        // Player 3 and player 2 each send a request before any frame passes, so both dialogs are
        // created in the same frame. The checks then read D_2's index tag and D_3's colour.
        PhotonCloud.ReceiveRpc(Find("P_3").GetComponent<PhotonView>(), "RequestGenerateDialogNode", 2, 3, false);
        PhotonCloud.ReceiveRpc(Find("P_2").GetComponent<PhotonView>(), "RequestGenerateDialogNode", 3, 2, false);
        Do("wait 0.1");
        Assert.Equal("2", Text("D_2", "IndexTag"));
        Assert.Equal((Color)Parameter.color[3], Find("D_3").GetComponent<Image>().color);
    }

    [Fact]
    public void Job06_DoubleClickOnADialogNodeLeavesAndJoins()
    {
        WithDialog();
        // Player 2 joins D_1 at 0.25 and this client picks channel 1 for recording. The double
        // click then leaves: engagement, recording and interest all drop to 0, and the node moves
        // to the top line.
        Do("rpc D_1 JoinLeave 2 1 0.25", "click D_1 right", "wait 0.5", "click D_1 left", "click D_1 left", "wait 0.1");
        Assert.Equal(0f, Parameter.engagement[1, 1]);
        Assert.Equal(0, Parameter.recordingChannel[1]);
        Assert.Equal(0, Parameter.interestChannel[1]);
        Assert.Equal("LineMiddleTop", Find("D_1").transform.parent.name);

        // Double-clicking again rejoins D_1. Engagement returns to 0.25, interest returns to 1,
        // and the node goes back to the bottom line.
        Do("wait 0.5", "click D_1 left", "click D_1 left");
        Assert.Equal(0.25f, Parameter.engagement[1, 1]);
        Assert.Equal(1, Parameter.interestChannel[1]);
        Assert.Equal("LineMiddleBottom", Find("D_1").transform.parent.name);
        Do("drag D_1 0");
        // With player 2 engaged at 0.25, the scale is 1 + 1.25 × 0.25 = 1.3125. Once player 2
        // drops to 0, it is 1.25.
        Assert.Equal(1f + 1.25f * 0.25f, Find("D_1").transform.localScale.x);
        Do("rpc D_1 JoinLeave 2 1 0", "drag D_1 0");
        Assert.Equal(1.25f, Find("D_1").transform.localScale.x);

        Do("wait 0.5", "click D_1 left", "click D_1 left");
        // After the third double click, the top line holds exactly one child. It is inactive and
        // parked at x = -8.
        var hidden = GameObject.Find("LineMiddleTop").transform.Cast<Transform>().Single();
        Assert.False(hidden.gameObject.activeSelf);
        Assert.Equal(-8f, hidden.position.x);
    }

    [Fact]
    public void Job07_RightClickChoosesTheMicrophoneChannel()
    {
        WithDialog();
        // A right click picks D_1's channel for recording. This client's node takes that channel's
        // colour and the ring appears.
        Do("click D_1 right", "wait 0.1");
        Assert.Equal(1, Parameter.recordingChannel[1]);
        Assert.Equal((Color)Parameter.color[1], Get<Image>("P_1").color);
        var ring = Child("D_1", "Ring");
        Assert.True(ring.activeSelf);
        // Within 0.1 s the ring has turned away from 0 degrees.
        Assert.NotEqual(0f, ring.transform.eulerAngles.z);

        Do("wait 0.5", "click D_1 right", "wait 0.1");
        Assert.Equal(0, Parameter.recordingChannel[1]);
        Assert.Equal(Color.white, Get<Image>("P_1").color);
        Assert.False(ring.activeSelf);

        // After leaving D_1 by double click, a right click no longer selects it for recording.
        Do("rpc D_1 JoinLeave 2 1 0.25", "click D_1 left", "click D_1 left", "wait 0.5", "click D_1 right");
        Assert.Equal(0, Parameter.recordingChannel[1]);
    }

    [Fact]
    public void Job08_DraggingADialogNodeSetsTheEngagement()
    {
        WithDialog();
        // Dragging to x = 0 gives full engagement 1 and scale 1.25.
        Do("drag D_1 0");
        Assert.Equal(1f, Parameter.engagement[1, 1]);
        Assert.Equal(1.25f, Find("D_1").transform.localScale.x);
        Assert.Equal("seRelease", Get<AudioSource>("D_1").LastOneShot.name);
        Do("drag D_1 6");
        // At x = 6, engagement is 1 − 0.999 × 6/8 = 0.25075. Interest stays on channel 1.
        Assert.Equal(1f - 0.999f * 6f / 8f, Parameter.engagement[1, 1], 4);
        Assert.Equal(1, Parameter.interestChannel[1]);

        // After a short click, a long press without moving still holds and releases, with the SE volume now set
        Do("click D_1 left", "slide SliderVolumeSE 0.5", "wait 0.5", "drag D_1 6");
        // The slider's 0.5 is used as the volume of the sound played after the long press.
        Assert.Equal(0.5f, Get<AudioSource>("D_1").volume);
    }

    [Fact]
    public void Job09_EdgesLinkEngagedPlayersWithTheirOwnMaterial()
    {
        WithDialog();
        // Player 2 engages at 0.5 and is activated in dialog 1. This client stays at 0.25 and is
        // not activated.
        Do("rpc D_1 JoinLeave 2 1 0.5", "rpc D_1 ActivateDeactivate 2 1", "wait 0.1");
        var mine = Find("D_1").transform.Cast<Transform>().ElementAt(1).GetComponent<LineRenderer>();
        var theirs = Find("D_1").transform.Cast<Transform>().ElementAt(2).GetComponent<LineRenderer>();
        Assert.Equal(Find("D_1").transform.position, theirs.GetPosition(0));
        Assert.Equal(Find("P_2").transform.position, theirs.GetPosition(1));
        // Edge width is 5 × engagement + 0.05: 2.55 for player 2 and 1.3 for this client.
        Assert.Equal(5f * 0.5f + 0.05f, theirs.startWidth, 4);
        Assert.Equal(5f * 0.25f + 0.05f, mine.startWidth, 4);
        // Reading material gives each edge its own copy, so the two alpha values, 1 for the
        // activated player and 0.3 for this client, do not affect each other.
        Assert.Equal(1f, theirs.material.GetFloat("_Alpha"));
        Assert.Equal(0.3f, mine.material.GetFloat("_Alpha"));

        Do("rpc D_1 JoinLeave 2 1 0", "wait 0.1");
        // At engagement 0, the edge collapses: both ends sit at the same point.
        Assert.Equal(theirs.GetPosition(0), theirs.GetPosition(1));
    }

    [Fact]
    public void Job10_VoiceLevelSpeakingAndOthersPanAndVolume()
    {
        WithDialog();
        // A microphone level of 0.2 already puts the meter at its top value of 1 and marks this
        // client as speaking.
        Do("voice 1 0.2", "wait 0.1");
        Assert.Equal(1f, Get<Slider>("LevelMeter").value);
        Assert.True(Parameter.isSpeaking[1]);
        Assert.True(Child("P_1", "SpeakingRing").activeSelf);
        Assert.True(Child("P_1", "PointerUp").activeSelf);
        Do("voice 1 0", "wait 0.1");
        Assert.False(Parameter.isSpeaking[1]);
        Assert.False(Child("P_1", "SpeakingRing").activeSelf);

        Do("voice 2 0.3", "rpc D_1 ActivateDeactivate 2 1", "wait 0.1");
        var voice = Get<AudioSource>("P_2");
        Assert.Equal(-1f, voice.panStereo);
        Assert.Equal(0.1008f, voice.volume, 3);
        Assert.True(Child("P_2", "PointerDown").activeSelf);
        Do("drag D_1 0.4");
        Assert.Equal(0.05f, voice.panStereo, 4);

        // They switch to another channel I am in: the pan follows that channel's node
        Do("click P_2 left", "click P_2 left", "wait 0.1", "drag D_2 5", "rpc D_2 ActivateDeactivate 2 2", "wait 0.1");
        Assert.Equal(1f, voice.panStereo);
    }

    [Fact]
    public void Job11_APlayerLeavingEmptiesTheirChannels()
    {
        WithDialog();
        // Player 2 joins both dialogs at 0.5. This client then leaves D_2, which moves it to the
        // top line.
        Do("click P_2 left", "click P_2 left", "wait 0.1", "rpc D_1 JoinLeave 2 1 0.5", "rpc D_2 JoinLeave 2 2 0.5",
            "wait 0.5", "click D_2 left", "click D_2 left", "wait 0.1");
        Assert.Equal("LineMiddleTop", Find("D_2").transform.parent.name);
        // When player 2 leaves, both of their engagements drop to 0. D_2, already left by this
        // client, disappears along with P_2. D_1, still joined here, remains.
        Do("leave 2", "wait 0.5");
        Assert.Equal(0f, Parameter.engagement[2, 1]);
        Assert.Equal(0f, Parameter.engagement[2, 2]);
        Assert.NotNull(Find("D_1"));
        Assert.Null(Find("D_2"));
        Assert.Null(Find("P_2"));
        Assert.Equal("1", Text("Counter", "TagPlayer"));
    }

    [Fact]
    public void Job12_CsvLoggingWritesRowsWhileOnAndOnlyWithTheKeys()
    {
        WithDialog();
        // A plain click on the button does not start logging.
        Do("click CsvLoggingButton left");
        Assert.False(Parameter.isCsvLogging);
        // With Shift, Control and Alt all held, the click starts logging. Three seconds give four
        // data rows and a red button.
        Do("key LeftShift down", "key LeftControl down", "key LeftAlt down", "click CsvLoggingButton left", "wait 3");
        Assert.Equal((Color)new Color32(255, 70, 49, 255), Get<Image>("CsvLoggingButton").color);
        // The private static sharedLogDirectory field is read by reflection to find the files.
        var folder = (string)typeof(DialogNodeCsvLogger).GetField("sharedLogDirectory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var engagement = File.ReadAllLines(Path.Combine(folder, "engagement_dialog_1.csv"));
        var recording = File.ReadAllLines(Path.Combine(folder, "recording_dialog_1.csv"));
        Assert.Equal("time," + string.Join(",", Enumerable.Range(1, 20)), engagement[0]);
        Assert.Equal(4, engagement.Length - 1);
        // After the time column, this client's 0.250 comes first and player 2's 0.000 second.
        Assert.StartsWith("0.250,0.000,", engagement[1].Substring(engagement[1].IndexOf(',') + 1));
        Assert.Equal(4, recording.Length - 1);

        Do("click CsvLoggingButton left", "wait 2");
        Assert.Equal(Color.black, Get<Image>("CsvLoggingButton").color);
        // After switching off, two more seconds add no row: the header plus the same four rows.
        Assert.Equal(5, File.ReadAllLines(Path.Combine(folder, "engagement_dialog_1.csv")).Length);
        Do("click CsvLoggingButton left", "wait 0.5");
        // Switching on again appends a row to the same file instead of starting it anew.
        Assert.Equal(6, File.ReadAllLines(Path.Combine(folder, "engagement_dialog_1.csv")).Length);
    }

    [Fact]
    public void Job13_ChannelIndicatorsShowRecordingAndInterest()
    {
        WithDialog();
        Do("click D_1 right", "wait 0.1");
        Assert.Equal((Color)Parameter.color[1], Get<Image>("PicRec").color);
        Assert.Equal("1", Text("ChannelIndicator", "TagRec"));
        Assert.Equal("1", Text("ChannelIndicator", "TagInt"));
        Assert.Equal(Color.white, Get<Image>("PicRecInner").color);
        Do("wait 0.5", "click D_1 right", "wait 0.1");
        // With no recording channel, the tag shows '-' and the picture turns white.
        Assert.Equal("-", Text("ChannelIndicator", "TagRec"));
        Assert.Equal(Color.white, Get<Image>("PicRec").color);
    }

    [Fact]
    public void Job14_CountersFollowPlayersAndDialogs()
    {
        InRoom();
        Do("join", "wait 0.6");
        Assert.Equal("2", Text("Counter", "TagPlayer"));
        Assert.Equal("0", Text("Counter", "TagDialog"));
        Do("click P_2 left", "click P_2 left", "wait 0.6");
        Assert.Equal("1", Text("Counter", "TagDialog"));
        Do("leave 2", "wait 0.6");
        Assert.Equal("1", Text("Counter", "TagPlayer"));
        // With player 2 gone, leaving D_1 empties it, and the dialog counter drops to 0.
        Do("click D_1 left", "click D_1 left", "wait 0.6");
        Assert.Equal("0", Text("Counter", "TagDialog"));
    }

    [Fact]
    public void Job15_OptionBoardSlidesInAndOut()
    {
        InRoom();
        Do("button OptionOpen", "wait 0.2");
        float x = Find("OptionBoard").transform.position.x;
        // After 0.2 s the board is between x = 4 and x = 12, still sliding. After a further second
        // it sits exactly on the anchor.
        Assert.True(x < 12f && x > 4f);
        Do("wait 1");
        Assert.Equal(Find("AnchorIn").transform.position, Find("OptionBoard").transform.position);
        Do("button OptionClose", "wait 1");
        Assert.Equal(Find("AnchorOut").transform.position, Find("OptionBoard").transform.position);
    }

    [Fact]
    public void Job16_SliderStartsAtTheFieldAndWritesIt()
    {
        InRoom();
        Assert.Equal(1f, Get<Slider>("SliderVolumeSE").value);
        Assert.Equal("1.00", Text("SliderVolumeSE", "Value"));
        Do("slide SliderVolumeSE 0.4");
        // Moving the slider writes the value to Parameter.volumeSizeSE and updates the label,
        // which is shown to two decimals.
        Assert.Equal(0.4f, Parameter.volumeSizeSE);
        Assert.Equal("0.40", Text("SliderVolumeSE", "Value"));
    }

    [Fact]
    public void Job17_OwnNodeGetsARandomColour()
    {
        InRoom();
        Do("join", "wait 0.1");
        // This client's node colour is no longer white, while the joined player's node keeps the
        // white default.
        Assert.NotEqual(Color.white, Get<Renderer>("P_1").material.color);
        Assert.Equal(Color.white, Get<Renderer>("P_2").material.color);
    }

    [Fact]
    public void Job18_MobileControlRigTurnsTouchOffAndMakesAnEventSystem()
    {
        InRoom();
        // The touch control is switched off, and the EventSystem object carries a
        // StandaloneInputModule.
        Assert.False(Child("MobileControlRig", "TouchControl").activeSelf);
        Assert.NotNull(Find("EventSystem").GetComponent<StandaloneInputModule>());
    }
}
