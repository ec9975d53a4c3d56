using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Android;
using net.cloudapp.tapdataservice;
using TaPDroid;
using Xunit;

// Drives the app through the device stand-in, each test against a new service stand-in on loopback.
public class JobsTests : IDisposable
{
    /// <summary>
    /// Incremented before use, so the first instance gets 18734 and each later instance gets the
    /// next port.
    /// </summary>
    static int port = 18733;
    /// <summary>
    /// Device id file that the first test compares with Activity1.deviceId and then overwrites.
    /// </summary>
    static readonly string deviceFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "device.txt");
    readonly Process serviceProcess;
    readonly BasicHttpBinding_ITaPService service;

    public JobsTests()
    {
        string url = "http://localhost:" + Interlocked.Increment(ref port) + "/TaPService.svc";
        serviceProcess = Process.Start("mono", typeof(TaPService.TaPService).Assembly.Location + " " + url);
        Environment.SetEnvironmentVariable("TAP_SERVICE_URL", url);
        service = new BasicHttpBinding_ITaPService();
        // Each true is the Specified flag that the generated client takes after a value. The
        // result of Until is ignored, so if the service never answers, the test fails later at its
        // first call.
        Until(() => { try { return service.GetPrayerListPartial(1, true, 0, true) != null; } catch (Exception) { return false; } });
    }

    public void Dispose()
    {
        serviceProcess.Kill();
    }

    // Polls for at most ten seconds.
    static bool Until(Func<bool> done)
    {
        // If every check fails, done runs 100 times with 100 ms sleeps between, plus a final
        // check. Even on success, done runs once more, so done should have no harmful side
        // effects.
        for (int i = 0; i < 100 && !done(); i++)
            Thread.Sleep(100);
        return done();
    }

    void Add(int count)
    {
        for (int i = 0; i < count; i++)
            service.AddPrayerCategory("tester", "request " + i, 0, true);
    }

    static string Start()
    {
        Activity1.deviceId = Guid.Empty; // as in a new process of the app
        return Device.Launch(typeof(Activity1).Assembly);
    }

    [Fact]
    public void Start_ShowsTheFirst20NewestFirst_AndKeepsTheDeviceId_OrReplacesAnUnreadableOne()
    {
        // Newest first, the first page holds 20 rows: [0] is request 20 and [19] is request 1, and
        // request 0 is missing. The trailing NewLine stops "request 1" from matching "request 10".
        Add(21);
        string screen = Start();
        Assert.Contains("[0] textMessage: request 20", screen);
        Assert.Contains("[0] textDate: " + DateTime.Now.ToShortDateString(), screen);
        Assert.Contains("[19] textMessage: request 1" + Environment.NewLine, screen);
        Assert.DoesNotContain("[20]", screen);

        // A second start must reuse the id saved in the file.
        string id = File.ReadAllText(deviceFile);
        Assert.Equal(Activity1.deviceId.ToString(), id);
        Start();
        Assert.Equal(id, Activity1.deviceId.ToString());

        // When the file holds text that is not a Guid, the app must save a new non-empty id.
        File.WriteAllText(deviceFile, "not an id");
        Start();
        Assert.NotEqual(Guid.Empty, Activity1.deviceId);
        Assert.Equal(Activity1.deviceId, Guid.Parse(File.ReadAllText(deviceFile)));
    }

    [Fact]
    public void More_AppendsTheRest_AndRefresh_ShowsTheFirst20WithANewRequestOnTop_OrKeepWhatIsShownWhenUnreachable()
    {
        // With 25 requests, More adds the last 5 to the first 20, so [24] is request 0.
        Add(25);
        Start();
        string screen = Device.Command("tap MoreButton");
        Assert.Contains("[24] textMessage: request 0", screen);
        Assert.DoesNotContain("[25]", screen);

        // After Refresh, the newest request is on top and the list is cut back to 20 rows.
        service.AddPrayerCategory("tester", "added since", 0, true);
        screen = Device.Command("tap RefreshButton");
        Assert.Contains("[0] textMessage: added since", screen);
        Assert.DoesNotContain("[20]", screen);

        // With the service unreachable, More keeps the 20 rows, and a new start shows no rows.
        Environment.SetEnvironmentVariable("TAP_SERVICE_URL", "http://localhost:1");
        Assert.Contains("[19]", Device.Command("tap MoreButton"));
        Assert.DoesNotContain("[0]", Start());
    }

    [Fact]
    public void TappedRow_OpensItsDetails_AndClose_Returns()
    {
        Add(2);
        Start();
        // Rows are newest first, so row 1 of two is request 0.
        string screen = Device.Command("item 1");
        Assert.Contains("PrayerDate: " + DateTime.Now.ToShortDateString(), screen);
        Assert.Contains("PrayedFor: 0 Prayed For", screen);
        Assert.Contains("Message: request 0", screen);
        Assert.StartsWith("== Thoughts and Prayers ==", Device.Command("tap CloseButton"));
    }

    [Fact]
    public void PrayedFor_ShowsTheServiceCount_OrTheLocalCountPlusOneWhenUnreachable()
    {
        Add(1);
        Start();
        Device.Command("item 0");
        // Another device prays first, so the app's tap should give 2. The test polls because the
        // screen may update after the command returns.
        service.PrayedFor(0, true, "another device", out int count, out bool countSpecified);
        Device.Command("tap PrayedForButton");
        Assert.True(Until(() => Device.Command("").Contains("PrayedFor: 2 Prayed For")));

        // While unreachable, the test expects 1, not the 2 just shown.
        Environment.SetEnvironmentVariable("TAP_SERVICE_URL", "http://localhost:1");
        Device.Command("tap PrayedForButton");
        Assert.True(Until(() => Device.Command("").Contains("PrayedFor: 1 Prayed For")));
    }

    [Fact]
    public void Add_SendsTheTypedText_AndCloses_OrStaysWhenItFails()
    {
        Start();
        Device.Command("tap AddButton");
        Device.Command("type NewText please pray for rain");
        Device.Command("tap AddPrayerButton");
        // A successful send closes the add screen, and the service lists the typed text as its
        // newest request.
        Assert.True(Until(() => Device.Command("").StartsWith("== Thoughts and Prayers ==")));
        Assert.Equal("please pray for rain", service.GetPrayerListPartial(1, true, 0, true)[0].prayerMessage);

        Device.Command("tap AddButton");
        // Repointed after the add screen opens. "wait" sleeps a second before printing, and the
        // add screen must still be on top.
        Environment.SetEnvironmentVariable("TAP_SERVICE_URL", "http://localhost:1");
        Device.Command("tap AddPrayerButton");
        Assert.StartsWith("== Add New Prayer ==", Device.Command("wait"));
    }

    [Fact]
    public void About_Opens_AndBack_Returns()
    {
        Start();
        Assert.StartsWith("== About Thoughts and Prayers ==", Device.Command("tap AboutButton"));
        Assert.StartsWith("== Thoughts and Prayers ==", Device.Command("back"));
    }
}
