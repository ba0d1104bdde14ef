/*
 * Exercises the controller API in-process against the server that TestServer.Start brings up,
 * using the application controllers from TestApp. Each test restarts the server first, so records,
 * reservations, notifications and company choices do not carry over between tests, while static
 * fields such as TestAppController.Loads and ActionsTile.Pressed do. Tests that switch the
 * language restart with defaults in finally.
 */
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.Logic;
using Cysaria.Tasman.Api.Util;
using Host;

namespace Tests;

public class ServerTests
{
    /// <summary>
    /// A byte-backed enum used as filter arguments; with it, the test expects matching values
    /// rather than the range that plain ints select.
    /// </summary>
    private enum Pack : byte { Two = 2, Nine = 9 }

    [Fact]
    public void ControllerRunsWithTheModelItIsHanded()
    {
        var server = TestServer.Start();
        var items = new Item();
        items.Add("A", "Apple", 1, 1m);
        var counter = new ItemCounter();

        // Run hands the Item record to the controller, whose OnRun counts Rec, giving the one
        // added row.
        counter.Run(items);

        // CodeId 7 comes from the Controller(7) attribute on ItemCounter.
        Assert.Equal(7, counter.CodeId);
        Assert.Equal(1, counter.Counted);
        // Loads is static and only grows, so the test checks for any load rather than an exact
        // count.
        Assert.True(TestAppController.Loads > 0);
        Assert.IsType<TestAppController>(server.AppController);
    }

    [Fact]
    public void TemporaryRecordIsInsertedReadModifiedAndDeleted()
    {
        var server = TestServer.Start();
        var item = new Item();
        item.Add("A", "Apple", 3, 1.5m);
        item.Add("B", "Banana", 1, 0.5m);

        item.Get("A");
        Assert.Equal(("Apple", 3, 1.5m), (item.Name, item.Qty, item.Price));
        item.Qty = 4;
        item.Modify();
        item.Get("B");
        // Loading B and then A again re-reads A, so Qty 4 shows that Modify stored the change.
        item.Get("A");
        Assert.Equal(4, item.Qty);
        Assert.True(item.Delete());
        Assert.False(item.TryGet("A"));
        Assert.Equal(1, item.Count());
        // Model id 10 comes from Item's Model attribute.
        Assert.Contains(server.Events, e => e.IsTemporary && e.Model.Id == 10);
    }

    [Fact]
    public void TemporaryRecordsAreFilteredAndSorted()
    {
        TestServer.Start();
        var item = new Item();
        item.Add("A", "North Dakota", 5, 1m);
        item.Add("B", "Wyoming", 2, 2m);
        item.Add("C", "Texas", 9, 3m);
        item.Add("D", "South Dakota", 7, 4m);

        // Qty 2 to 7 keeps A (5), B (2) and D (7), sorted ascending as B, A, D.
        item.Filter("Qty", 2, 7);
        item.Sort("Qty");
        // Descending is applied to a cloned filter set, so the item keeps its ascending order and
        // the walk still yields B, A, D.
        item.FilterSet.CloneFilters().Descending();
        Assert.Equal(["B", "A", "D"], Walk(item));

        item.Reset();
        // With enum arguments the test expects only Qty 2 and 9, so B and C, not A (5) or D (7),
        // which a range would include.
        item.Filter("Qty", Pack.Two, Pack.Nine);
        Assert.Equal(["B", "C"], Walk(item));

        item.Reset();
        // The pipe separates alternatives and lower-case dakota still matches: both Dakotas and
        // Wyoming pass, Texas doesn't, and descending by Name gives B, D, A.
        item.Filter("Name", "*dakota|*wyo*");
        item.Sort("Name");
        item.Descending();
        Assert.Equal(["B", "D", "A"], Walk(item));

        item.Reset();
        // Greater than 2 excludes B at exactly 2, leaving C (3) and D (4).
        item.Filter("Price", ">2");
        Assert.Equal(["C", "D"], Walk(item));
    }

    /// <summary>
    /// The first add runs before any Next, so Walk expects at least one record; Customer.Walk uses
    /// TryFindSet for the empty case.
    /// </summary>
    private static List<string> Walk(Item item)
    {
        var found = new List<string>();
        item.FindSet();
        do found.Add(item.No); while (item.Next());
        return found;
    }

    [Fact]
    public void CompanyChangesForTheControllerAndTheSession()
    {
        TestServer.Start();
        var item = new Item();
        // ChangeCompany moves only this controller; the session keeps its company until
        // ChangeSessionCompany, after which a new Item starts in the new one, and an unknown name
        // throws.
        item.ChangeCompany("Second Company");
        Assert.Equal("Second Company", item.CurrentCompany.Name);
        Assert.Equal("Example Company", item.SessionCompany.Name);

        item.ChangeSessionCompany("Second Company");
        Assert.Equal("Second Company", new Item().CurrentCompany.Name);
        Assert.Throws<ControllerException>(() => item.ChangeCompany("Nowhere"));
    }

    [Fact]
    public void UserMessagesAreCountedByType()
    {
        TestServer.Start();
        var helper = new Helper();
        helper.UserMessageInfo("saved");
        helper.UserMessageError("first failure");
        helper.UserMessageError("last failure");

        // Two errors plus one info message make three current messages.
        Assert.Equal((2, 1, 3), (helper.CountErrorMessages, helper.CountInfoMessages, helper.GetAllCurrentUserMessages().Count));
        Assert.Equal("last failure", helper.GetLastUserMessageError());
    }

    [Fact]
    public void NotificationsAreSentAndCleared()
    {
        var server = TestServer.Start();
        var helper = new Helper();
        helper.SendNotification("bob", "hello");
        helper.SendGlobalNotification("all");
        // Clearing the one user's notifications leaves only the global one.
        helper.ClearNotifications("bob");
        Assert.EndsWith("all", Assert.Single(server.Notifications).Message);
        helper.ClearAllNotifications(true);
        Assert.Empty(server.Notifications);
    }

    [Fact]
    public void NameIsReservedOnce()
    {
        TestServer.Start();
        var helper = new Helper();
        Assert.True(helper.Reserve("batch"));
        Assert.False(helper.Reserve("batch"));
        Assert.Equal("user", helper.GetReservedName("batch").User);
        helper.ReleaseName("batch");
        Assert.False(helper.IsNameReserved("batch"));
    }

    [Fact]
    public void PermissionNotGrantedIsRefused()
    {
        // Only ModelsRead is granted, so verifying it passes and verifying ModelsDelete throws.
        TestServer.Start(ApiPermission.ModelsRead);
        var helper = new Helper();
        helper.Verify(ApiPermission.ModelsRead);
        Assert.Throws<ControllerException>(() => helper.Verify(ApiPermission.ModelsDelete));
    }

    [Fact]
    public void ExtensionFindsItsGateway()
    {
        TestServer.Start();
        Assert.Equal(typeof(Mailer), new Helper().Extension<Mailer>().Gateway);
    }

    [Fact]
    public void PluginConsumesTheEvent()
    {
        TestServer.Start();
        var helper = new Helper();
        var consumed = new PluginEvent(helper);
        var kept = new PluginEvent(helper);
        // ConsumingPlugin's Saved handler consumes the event only when its text is consume.
        helper.PluginEvent("Saved", consumed, "consume");
        helper.PluginEvent("Saved", kept, "keep");
        Assert.True(consumed.IsConsumed);
        Assert.False(kept.IsConsumed);
    }

    [Fact]
    public void BackgroundJobRuns()
    {
        TestServer.Start();
        var ran = false;
        // Wait blocks until the job's task ends, so ran is set before the assertion.
        new Helper().StartBackgroundJob(() => ran = true).Wait();
        Assert.True(ran);
    }

    [Fact]
    public void LicenceIsRefused()
    {
        TestServer.Start();
        var helper = new Helper();
        Assert.False(helper.Licensed("Payroll"));
        Assert.Throws<ControllerException>(() => helper.PayPerUse("Payroll"));
    }

    [Fact]
    public void ScheduledSingleTaskRuns()
    {
        TestServer.Start();
        var helper = new Helper();
        using var ran = new ManualResetEventSlim();
        // The task is due after 50 ms; waiting up to 5 s leaves room, and once it has run the
        // single task is expected to be gone from the scheduler.
        helper.Scheduler.ScheduleSingle("once", () => ran.Set(), helper.UserId, helper.CurrentCompany, "127.0.0.1",
            TimeSpan.FromMilliseconds(50));
        Assert.True(ran.Wait(TimeSpan.FromSeconds(5)));
        Assert.False(helper.Scheduler.Exists("once"));
    }

    [Fact]
    public void CountTileComputesItsResult()
    {
        var server = TestServer.Start();
        Assert.Equal(30, new OpenItemsTile().TileId);

        // For the expected 42, OnUpdate's Factor * 7 means Factor is 6 when the update runs;
        // column 2 carries the tile's Text.
        var result = server.UpdateTile(new TileInstance { TileId = 30 });

        Assert.Equal(42m, result.Rows[0][1]);
        Assert.Equal("open", result.Rows[0][2]);
    }

    [Fact]
    public void SessionLanguageReachesBackgroundJobsAndNames()
    {
        TestServer.Start(new StandInSettings { Language = "de-DE" });
        try
        {
            string text = null;
            // Localize picks the part for the session language, so under de-DE the background job
            // gets the DEU text, and MonthText gives the German name of month three.
            new Helper().StartBackgroundJob(() => text = "DEU=Ja;ENU=Yes".Localize()).Wait();
            Assert.Equal(("Ja", "März"), (text, TasmanDateTime.MonthText(new DateTime(2024, 3, 1))));
        }
        finally
        {
            TestServer.Start();
        }
    }

    [Fact]
    public void StartedConversationIsTheActiveOne()
    {
        TestServer.Start();
        var bot = new SupportBot();
        bot.StartConversation("Refunds");
        Assert.Equal("Refunds", bot.Status.ActiveConversation.Name);
    }

    [Fact]
    public void PressedButtonReachesTheTile()
    {
        var server = TestServer.Start();
        // Pressed is static, so whichever tile instance the server creates writes where the test
        // can read it.
        server.TileAction(new TileInstance { TileId = 31 }, "Print");
        Assert.Equal("Print", ActionsTile.Pressed);
    }
}
