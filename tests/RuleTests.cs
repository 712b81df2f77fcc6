/*
 * Drives the scene with script commands such as join, click, drag, rpc, voice and wait, then reads
 * back Parameter's statics and the scene's objects, colours, texts and audio sources. Each test
 * starts from SceneTest's fresh scene and restored statics, so changes a test makes to Parameter
 * (display limit, ID counter, CSV logging) do not carry into the next test. InRoom and WithDialog
 * set up the shared starting states. Commands in one Do call reach the scene in the order given,
 * and the waits let frames run between them.
 */
using System.IO;
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on, grouped by the part they belong to.
public class RuleTests : SceneTest
{
    [Fact]
    public void Start_MasterSwitchToThisClientShowsTheClown()
    {
        // After a join, this client holds actor number 2 and is not master, so its own node sits
        // on LineTop and there is no Clown; when actor 1 leaves, master status must pass here and
        // the Clown must appear.
        Do("join", "wait 0.1");
        Assert.Equal(2, PhotonNetwork.LocalPlayer.ActorNumber);
        Assert.Equal("LineTop", Find("P_1").transform.parent.name);
        Assert.Null(Find("Clown"));
        Assert.False(Parameter.isMasterClient);
        Do("leave 1");
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.NotNull(Find("Clown"));
        Assert.True(Parameter.isMasterClient);
    }

    [Fact]
    public void Names_InitialsSkipBlanksAndAreUpperCase()
    {
        InRoom();
        // The name is typed with its spaces: it is stored unchanged, while the initials take the
        // first letter of each nonblank word, upper-cased, so " taro   yamada " gives TY.
        Do("button PlayerNameButton", "type PlayerNameInput  taro   yamada ", "button PlayerNameButton");
        Assert.Equal(" taro   yamada ", Parameter.playerName[1]);
        Assert.Equal("TY", Text("P_1", "TagCenter"));
        // A one-word name gives a single initial, and the earlier second letter must not remain.
        Do("button PlayerNameButton", "type PlayerNameInput ken", "button PlayerNameButton");
        Assert.Equal("K", Text("P_1", "TagCenter"));
    }

    [Fact]
    public void Engagement_FromXClampedAndBadValuesIgnored()
    {
        WithDialog();
        // A drag far past the edge stops the node at x = -8, which maps to the minimum engagement.
        Do("drag D_1 -99");
        Assert.Equal(-8f, Find("D_1").transform.position.x);
        Assert.Equal(Parameter.engagementMinm, Parameter.engagement[1, 1], 5);
        // A value of 5 from a remote Adjust is clamped down to the maximum rather than being
        // rejected.
        Do("rpc D_1 Adjust 1 1 5");
        Assert.Equal(Parameter.engagementMaxm, Parameter.engagement[1, 1]);
        // NaN and the out-of-range indices 21, 129 and -1 must each leave the stored maximum
        // unchanged.
        Do("rpc D_1 Adjust 1 1 NaN", "rpc D_1 Adjust 21 1 0.5", "rpc D_1 Adjust 1 129 0.5", "rpc D_1 JoinLeave -1 1 0.5");
        Assert.Equal(Parameter.engagementMaxm, Parameter.engagement[1, 1]);

        Do("rpc D_1 JoinLeave 2 1 0.25", "wait 0.5", "click D_1 left", "click D_1 left", "drag D_1 0");
        Assert.Equal(0f, Parameter.engagement[1, 1]);
    }

    [Fact]
    public void Engagement_InterestIsTheMostEngagedChannel()
    {
        WithDialog();
        Do("click P_2 left", "click P_2 left", "wait 0.1", "drag D_2 0");
        Assert.Equal(2, Parameter.interestChannel[1]);
        Do("rpc D_2 JoinLeave 2 2 0.25", "wait 0.5", "click D_2 left", "click D_2 left");
        Assert.Equal(1, Parameter.interestChannel[1]);
    }

    [Fact]
    public void Generation_StopsAtTheDisplayLimitAndTheLastDialogID()
    {
        WithDialog();
        // WithDialog has already made D_1, so with a limit of one node the further double-click
        // creates nothing and the counter stays at 1.
        Parameter.dialogNodeDisplayLimit = 1;
        Do("click P_2 left", "click P_2 left", "wait 0.1");
        Assert.Equal(1, Parameter.dialogIDCounter);

        Parameter.dialogNodeDisplayLimit = 32;
        // Starting at 127, the next node takes ID 128, the last one; a further double-click must
        // create nothing and leave the counter at 128.
        Parameter.dialogIDCounter = 127;
        Do("click P_2 left", "click P_2 left", "wait 0.1");
        Assert.NotNull(Find("D_128"));
        Do("click P_2 left", "click P_2 left", "wait 0.1");
        Assert.Equal(128, Parameter.dialogIDCounter);
    }

    [Fact]
    public void Clicks_SingleAndDoubleClicksPerButton()
    {
        InRoom();
        // A left click followed by a right click, and left clicks 0.5 s apart, do not count as
        // double-clicks, so no dialog is created.
        Do("join", "wait 0.1", "click P_2 left", "click P_2 right", "wait 0.5", "click P_2 left", "wait 0.5", "click P_2 left");
        Assert.Equal(0, Parameter.dialogIDCounter);

        // A true left double-click then makes D_1, and a right double-click on D_1 sets this
        // client's recording channel to 1.
        Do("wait 0.5", "click P_2 left", "click P_2 left", "wait 0.1", "click D_1 right", "click D_1 right");
        Assert.Equal(1, Parameter.recordingChannel[1]);
    }

    [Fact]
    public void Secret_ShownToCreatorAndAddresseeHiddenFromOthersUnlessLogging()
    {
        InRoom();
        // Holding LeftControl during the double-click marks the new channel as secret, which shows
        // as a black inner circle with a white index tag.
        Do("join", "join", "wait 0.1", "key LeftControl down", "click P_2 left", "click P_2 left", "key LeftControl up", "wait 0.1");
        Assert.True(Parameter.isSecretChannel[1]);
        Assert.Equal(Color.black, Child("D_1", "InnerCircle").GetComponent<Image>().color);
        Assert.Equal(Color.white, Child("D_1", "IndexTag").GetComponent<TMP_Text>().color);

        Do("rpc P_1 RequestGenerateDialogNode 2 1 true", "wait 0.1");
        Assert.Equal("LineMiddleBottom", Find("D_2").transform.parent.name);
        Assert.Equal(Color.black, Child("D_2", "InnerCircle").GetComponent<Image>().color);

        // Per the test name, this client neither created nor is addressed by this secret request,
        // so no D_3 is shown; ID 3 is still used up, because the next node after this is D_4.
        Do("rpc P_2 RequestGenerateDialogNode 2 3 true", "wait 0.1");
        Assert.Null(Find("D_3"));

        Parameter.isCsvLogging = true;
        Do("rpc P_2 RequestGenerateDialogNode 2 3 true", "wait 0.1");
        Assert.Equal("LineMiddleTop", Find("D_4").transform.parent.name);
        Assert.Equal(Color.black, Child("D_4", "InnerCircle").GetComponent<Image>().color);
    }

    [Fact]
    public void Secret_IndicatorsShowASecretChannelBlackAndWhite()
    {
        InRoom();
        // The secret channel is both the recording channel and the interest channel here, so both
        // indicators take the black-and-white scheme.
        Do("join", "wait 0.1", "key LeftControl down", "click P_2 left", "click P_2 left", "key LeftControl up", "wait 0.1", "click D_1 right", "wait 0.1");
        Assert.Equal(Color.black, Get<Image>("PicRecInner").color);
        Assert.Equal(Color.white, Child("ChannelIndicator", "TagRec").GetComponent<TMP_Text>().color);
        Assert.Equal(Color.black, Get<Image>("PicIntInner").color);
    }

    [Fact]
    public void Voice_PanInsideAndOutsideTheRealisticRangeAndSilenceWhenNotEngaged()
    {
        WithDialog();
        // With player 2 active in D_1, x = -0.4 gives a pan of -0.05, inside the realistic range;
        // x = 5 lies outside it and pans fully to 1.
        Do("rpc D_1 ActivateDeactivate 2 1", "drag D_1 -0.4");
        var voice = Get<AudioSource>("P_2");
        Assert.Equal(-0.05f, voice.panStereo, 4);
        Do("drag D_1 5");
        Assert.Equal(1f, voice.panStereo);

        // Deactivating player 2 silences its voice and sets the pan back to centre.
        Do("rpc D_1 ActivateDeactivate 2 0", "wait 0.1");
        Assert.Equal(0f, voice.volume);
        Assert.Equal(0f, voice.panStereo);
    }

    [Fact]
    public void Voice_SpeakingThresholdBothWays()
    {
        InRoom();
        // A level of 0.01 counts as speaking and 0.004 does not, so the threshold lies between
        // them; the meter shows sqrt(level) × 3, for example sqrt(0.004) × 3 ≈ 0.19.
        Do("voice 1 0.01", "wait 0.1");
        Assert.True(Parameter.isSpeaking[1]);
        Do("voice 1 0.004", "wait 0.1");
        Assert.False(Parameter.isSpeaking[1]);
        Assert.Equal(Mathf.Sqrt(0.004f) * 3f, Get<Slider>("LevelMeter").value, 4);
    }

    [Fact]
    public void Slider_MissingOrMisnamedFieldsAreReported()
    {
        InRoom();
        // Console output is captured so the binder's messages can be checked, and the finally
        // block restores it even if setup throws.
        var log = new StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            // The three names cover an empty name, an unknown name and an existing field that is
            // not found as a static float, and each must give its own message.
            foreach (var name in new[] { "", "noSuchField", "dialogIDCounter" })
            {
                var go = new GameObject("Slider " + name);
                Scene.Wire(go.AddComponent<UtilitySliderValueBinderFloat>(), "parameterName", name, "targetSlider", go.AddComponent<Slider>());
            }
            // One short wait lets the binders run their field lookup and write their messages.
            Do("wait 0.02");
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.Contains("Slider or parameter name is not set.", log.ToString());
        Assert.Contains("Static float field 'noSuchField' not found", log.ToString());
        Assert.Contains("Static float field 'dialogIDCounter' not found", log.ToString());
    }
}
