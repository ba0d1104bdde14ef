/*
 * Tests record controllers against the test server, which each test starts with the permissions it
 * needs. Tickets builds lettered rows from a list of hours, and Walk lists the rows the current
 * filters admit, so most ticket tests assert a sequence of letters. Other tests cover customers,
 * orders, paging, joins, references, stored files and the system tables the server exposes.
 */
using System.Globalization;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.Logic;
using Cysaria.Tasman.Api.SystemModels;
using Directory = System.IO.Directory;

namespace Tests;

public class RecordTests
{
    private static Ticket Tickets(params int[] hours)
    {
        TestServer.Start(TestServer.Writing);
        var ticket = new Ticket();
        // Rows are named A, B, C and so on, and each gets its hours plus a third value of 7 + 3 ×
        // index, so four rows carry 7, 10, 13 and 16.
        for (var i = 0; i < hours.Length; i++) ticket.Add(((char)('A' + i)).ToString(), hours[i], 7 + i * 3);
        return ticket;
    }

    private static List<string> Walk(Ticket ticket)
    {
        var found = new List<string>();
        if (!ticket.TryFindFirst()) return found;
        do found.Add(ticket.No); while (ticket.Next());
        return found;
    }

    [Fact]
    public void CodeAndUserFiltersOnOnePropertyBothApply()
    {
        var ticket = Tickets(1, 3, 5, 7);
        ticket.FilterGroup(FilterGroups.Code);
        ticket.Filter("Hours", 1, 5);
        ticket.FilterGroup(FilterGroups.User);
        // Filters in different groups on the same property all apply: 1..5 and >2 leave the hours
        // 3 and 5, which are rows B and C.
        ticket.Filter("Hours", ">2");
        Assert.Equal(["B", "C"], Walk(ticket));
    }

    [Fact]
    public void DeleteAllWithTriggerEndsWhenADeleteFails()
    {
        TestServer.Start(ApiPermission.ModelsCreate);
        var customer = new Customer();
        customer.Add(1, "Miller", "Berlin", 10m);
        // The delete runs on a task with a ten-second limit, so a loop that never ends fails the
        // test instead of hanging it; the row is still counted afterwards, so the delete failed
        // and the loop ended.
        Assert.True(Task.Run(() => customer.DeleteAll(true)).Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal(1, customer.Count());
    }

    [Fact]
    public void TemporarySumOfIntegersKeepsTheType()
    {
        var ticket = Tickets(2, 3, 4);
        ticket.Sum("Hours");
        // 2 + 3 + 4 = 9 ends up in the integer Hours property.
        Assert.Equal(9, ticket.Hours);
    }

    [Fact]
    public void TemporaryAutoIncrementHasThePropertyType()
    {
        var ticket = Tickets(2, 3);
        ticket.Get("B");
        // Seq follows insertion order, so the second row, B, carries 2.
        Assert.Equal(2, ticket.Seq);
    }

    [Fact]
    public void PagedSetIsWalkedForwardAndBackOnce()
    {
        TestServer.Start(TestServer.Writing);
        var customer = new Customer();
        for (var no = 1; no <= 5; no++) customer.Add(no, "C" + no, "Berlin", no);

        // Pages hold two rows, yet Next and Previous cross page borders by themselves. The walk
        // starts at 1, steps twice to 3 and goes back to 2 and 1. PreviousPage then fails on the
        // first page, and the walk runs forward to 5.
        customer.FindPagedSet(2);
        var visited = new List<int> { customer.No };
        customer.Next();
        customer.Next();
        visited.Add(customer.No);
        while (customer.Previous()) visited.Add(customer.No);
        Assert.False(customer.PreviousPage());
        while (customer.Next()) visited.Add(customer.No);
        Assert.Equal([1, 3, 2, 1, 2, 3, 4, 5], visited);

        // A reverse set starts at the last row, 5; Previous moves to 4, and Next returns to 5 and
        // then stops.
        customer.FindPagedSet(2, reverse: true);
        var reverse = new List<int> { customer.No };
        customer.Previous();
        reverse.Add(customer.No);
        while (customer.Next()) reverse.Add(customer.No);
        Assert.Equal([5, 4, 5], reverse);
    }

    [Fact]
    public void TemporaryPagingReadsTheTemporaryStore()
    {
        var ticket = Tickets(1, 2, 3);
        ticket.FindPagedSet(2);
        var found = new List<string> { ticket.No };
        while (ticket.Next()) found.Add(ticket.No);
        Assert.Equal(["A", "B", "C"], found);
    }

    [Fact]
    public void JoinAfterAWalkStartsAtTheFirstRow()
    {
        TestServer.Start(TestServer.Writing);
        var customer = new Customer();
        customer.Add(1, "Miller", "Berlin", 10m);
        customer.Add(2, "Smith", "Hamburg", 20m);
        customer.Add(3, "Jones", "Bremen", 30m);
        var order = new Order();
        order.Add(1, 1, 5m);
        order.Add(2, 3, 9m);
        // The join follows a completed walk, still starts at customer 1, and keeps only the
        // customers that have an order, 1 and 3.
        customer.Walk();

        customer.Join(order, "No", "CustomerNo", JoinType.Inner);
        var joined = new List<int> { customer.No };
        while (customer.Next()) joined.Add(customer.No);
        Assert.Equal([1, 3], joined);
    }

    [Fact]
    public void TemporaryNextStepsFromTheCurrentRow()
    {
        var ticket = Tickets(1, 2, 3, 4);
        // Next and Previous step from the row Get moved to, not from the row FindFirst chose.
        ticket.FindFirst();
        ticket.Get("C");
        Assert.True(ticket.Next());
        Assert.Equal("D", ticket.No);
        ticket.Get("B");
        Assert.True(ticket.Previous());
        Assert.Equal("A", ticket.No);
    }

    [Fact]
    public void TestPropertyReportsANumberAtItsDefault()
    {
        TestServer.Start();
        var ticket = new Ticket();
        // Hours at 0 fails the check and 2 passes it, but 2 fails again when an enum member worth
        // 5 is passed as the expected value.
        Assert.Throws<TestPropertyException>(() => ticket.TestProperty("Hours"));
        ticket.Hours = 2;
        ticket.TestProperty("Hours");
        Assert.Throws<TestPropertyException>(() => ticket.TestProperty("Hours", Size.Large));
    }

    private enum Size : byte { Large = 5 }

    [Fact]
    public void TableFilterAppliesValueFiltersAndOrderButNotUnresolvedOnes()
    {
        var ticket = Tickets(5, 1, 3, 9);
        // Only the value filter on property 3 takes effect: hours 5, 1 and 3 fall in 1..5 but 9
        // does not, and ordering by Field3 gives B, C, A. The live filter removes nothing.
        ticket.ApplyTableFilter(new TableFilter
        {
            Filters = [new Filter { PropertyId = 3, Type = FilterType.Value, Value = "1..5" },
                new Filter { PropertyId = 2, Type = FilterType.LiveFilter }],
            OrderBys = [new OrderBy { Properties = "Field3" }]
        }, true);
        Assert.Equal(["B", "C", "A"], Walk(ticket));

        ticket.Reset();
        ticket.Row["Title"] = null;
        // With Title cleared, the property-type filter on property 2 restricts nothing, so all
        // four rows remain.
        ticket.ApplyTableFilter(new TableFilter { Filters = [new Filter { PropertyId = 2, Type = FilterType.Property, Value = "2" }] }, true);
        Assert.Equal(4, Walk(ticket).Count);
    }

    [Fact]
    public void SystemModelReadsItsOwnReferenceValue()
    {
        TestServer.Start();
        var fields = new SystemAllFields { TableNo = 5 };
        Assert.Equal(5, fields.XRecTableNo);
    }

    [Fact]
    public void SystemFileListsAFolderSortedBySize()
    {
        TestServer.Start();
        var folder = Directory.CreateTempSubdirectory().FullName;
        foreach (var (name, size) in new[] { ("a.txt", 1), ("b.txt", 3), ("c.txt", 2) })
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, name), new byte[size]);

        var files = new SystemFile();
        // A folder path filter lists the folder's files, and a descending sort by Size orders the
        // 3-, 2- and 1-byte files as b, c, a.
        files.Filter("Path", folder);
        files.Sort("Size");
        files.Descending();
        files.FindFirst();
        var listed = new List<(string, Guid)> { (files.Name, files.TechId) };
        while (files.Next()) listed.Add((files.Name, files.TechId));
        Assert.Equal(["b.txt", "c.txt", "a.txt"], listed.Select(f => f.Item1));

        files.GetByTechId(listed[2].Item2);
        Assert.Equal("a.txt", files.Name);

        files.Reset();
        // A trailing separator lists the same folder; after Reset the size sort is gone, and a.txt
        // comes first.
        files.Filter("Path", folder + System.IO.Path.DirectorySeparatorChar);
        files.FindFirst();
        Assert.Equal("a.txt", files.Name);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void FilterClassValueSurvivesTheReads()
    {
        var ticket = Tickets(1, 2);
        ticket.Filter("Scope", "open");
        ticket.FindFirst();
        // The Scope value set through the filter appears in upper case on each row that is read.
        Assert.Equal("OPEN", ticket.Scope);
        ticket.Next();
        Assert.Equal("OPEN", ticket.Scope);
    }

    [Fact]
    public void TimeRangeFilterIsCultureInvariant()
    {
        var ticket = Tickets(1, 2, 3, 4);
        var culture = CultureInfo.CurrentCulture;
        // The culture is switched only while the filter is set, and the stored text is invariant
        // 24-hour time. The third values 7, 10, 13 and 16 leave only B and C between 8:00 and
        // 13:30.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
        try
        {
            ticket.Filter("Due", new Time(8, 0, 0, 0), new Time(13, 30, 0, 0));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal("08:00:00..13:30:00", ticket.GetFilter("Due"));
        Assert.Equal(["B", "C"], Walk(ticket));
    }

    [Fact]
    public void RecordIsCopiedClonedAndTransferred()
    {
        TestServer.Start(TestServer.Writing);
        var customer = new Customer();
        customer.Add(1, "Miller", "Berlin", 10m);

        var copy = new Customer();
        // Copy also takes over the TechId; TransferProperties takes the other values but keeps the
        // target's own No of 9.
        copy.Copy(customer);
        var clone = customer.Clone<Customer>();
        var transferred = new Customer { No = 9 };
        transferred.TransferProperties(customer);
        List<ModelDataRow> rows = [customer.Row.Clone(), transferred.Row.Clone(), copy.Row.Clone()];
        rows[0][1] = null;
        // Rows sort by their values with null first, so the row whose first value was cleared
        // comes first.
        rows.Sort();
        Assert.Equal([null, 1, 9], rows.Select(row => row[1]));
        List<ModelDataRow> loose = [new ModelDataRow(new DataRow(1, 2)), new ModelDataRow(new DataRow(1, 1))];
        loose.Sort();
        Assert.Equal([1, 2], loose.Select(row => row[1]));
        Assert.Contains(new ModelDataRow(new DataRow(1, 2)), loose.ToHashSet());

        Assert.Equal(("Miller", "Miller"), (copy.Name, clone.Name));
        Assert.Equal(customer.TechId, copy.TechId);
        Assert.Equal((9, "Berlin"), (transferred.No, transferred.City));
    }

    [Fact]
    public void ValidationAndTriggersRun()
    {
        TestServer.Start();
        var ticket = new Ticket();
        ticket.Validate("Hours", 4);
        ticket.No = "A";
        ticket.Insert(true);
        ticket.Modify(true);
        Assert.True(ticket.Delete(true));
        // Validate, Insert, Modify and Delete with triggers run them in call order.
        Assert.Equal(["validate 4", "insert", "modify", "delete"], ticket.Triggers);
    }

    [Fact]
    public void PersonalInformationIsRedacted()
    {
        TestServer.Start();
        var ticket = new Ticket { Owner = "Bob", Title = "Printer" };
        ticket.Redact();
        Assert.Equal(("***", "Printer"), (ticket.Owner, ticket.Title));
    }

    [Fact]
    public void SystemCompaniesRefusesWritesUnlessTemporary()
    {
        TestServer.Start(TestServer.Writing);
        var companies = new SystemCompanies { Id = 3, Name = "Third" };
        companies.Insert();
        // A plain insert adds no company, and the count stays at the two the server holds; after
        // Temporary the set holds only the inserted company.
        Assert.Equal(2, companies.Count());

        companies.Temporary();
        companies.Insert();
        Assert.Equal(1, companies.Count());
    }

    [Fact]
    public void TemporaryAndCachedControllersAreKeptByName()
    {
        TestServer.Start();
        var helper = new Helper();
        helper.Scratch().Add("A", 1);
        // Scratch returns the same controller on each call, so a row added through one call is
        // counted through the next.
        Assert.Equal(1, helper.Scratch().Count());

        var cache = helper.Cache();
        cache[1].Add("B", 2);
        // Cache returns the same controller for the same index; index 2 is a separate, empty one.
        Assert.Same(cache[1], helper.Cache()[1]);
        Assert.Equal(0, cache[2].Count());
    }

    [Fact]
    public void TriggerErrorArrivesUnwrapped()
    {
        TestServer.Start();
        var ticket = new Ticket { No = "refused" };
        // The trigger's validation error reaches the caller as itself, not wrapped in another
        // exception.
        Assert.Throws<ControllerValidationException>(() => ticket.Insert(true));
    }

    [Fact]
    public void TemporaryModifyOrInsertStaysInTheTemporaryStore()
    {
        var ticket = Tickets(1);
        ticket.Get("A");
        ticket.Hours = 9;
        // ModifyOrInsert updates A in place; after Init and an empty TechId, the same call inserts
        // B, leaving two rows with A's new hours.
        ticket.ModifyOrInsert();
        ticket.Init();
        ticket.No = "B";
        ticket.Row["TechId"] = Guid.Empty;
        ticket.ModifyOrInsert();
        ticket.GetByTechId(ticket.TechId);

        Assert.Equal(2, ticket.Count());
        ticket.Get("A");
        Assert.Equal(9, ticket.Hours);
    }

    [Fact]
    public void TemporaryModifyAllReachesEveryRowThatLeavesTheFilter()
    {
        var ticket = Tickets(1, 2, 3, 4, 5);
        ticket.Filter("Hours", ">=3");
        // ModifyAll changes all three matching rows even though each change takes its row out of
        // the >=3 filter.
        ticket.ModifyAll("Hours", 0);
        ticket.Filter("Hours", "0");
        Assert.Equal(["C", "D", "E"], Walk(ticket));
    }

    [Fact]
    public void PropertyReferenceFollowsTheReference()
    {
        TestServer.Start(TestServer.Writing);
        var customer = new Customer();
        customer.Add(1, "Smith", "Berlin", 10m);
        customer.Add(2, "Jackson", "Bremen", 20m);
        var reference = new Helper().Reference(11);
        reference.FindFirst();
        // The property reference reads the current row when its value is taken, so after Next it
        // gives the second customer's name.
        var name = reference.GetProperty(2);
        reference.Next();
        Assert.Equal("Jackson", name.Value);
    }

    [Fact]
    public void ReferenceGetsTheRowsOfATemporaryController()
    {
        var ticket = Tickets(1, 2, 3, 4, 5);
        var reference = new Helper().Reference(11);
        reference.GetTable(ticket);
        Assert.Equal(5, reference.Count());
    }

    [Fact]
    public void StoredAutoIncrementIsDrawn()
    {
        TestServer.Start(TestServer.Writing);
        var order = new Order();
        order.Add(1, 1, 5m);
        order.Add(2, 1, 7m);
        order.Get(2);
        Assert.Equal(2, order.Line);
    }

    [Fact]
    public void TemporaryRowIsModifiedTwiceWestOfUtc()
    {
        var zone = Environment.GetEnvironmentVariable("TZ");
        // The time zone is moved west of UTC and the cached zone data is cleared so the change
        // takes effect; the finally block restores both for other tests.
        Environment.SetEnvironmentVariable("TZ", "America/New_York");
        TimeZoneInfo.ClearCachedData();
        try
        {
            var ticket = Tickets(1);
            ticket.Get("A");
            ticket.Hours = 2;
            ticket.Modify();
            ticket.Hours = 3;
            ticket.Modify();
            var reference = new Helper().Reference(13);
            reference.GetTable(ticket);
            reference.Get("A");
            ticket.Modify();
            // Once the source row has been modified again, the copy taken into the reference can
            // no longer be modified.
            Assert.False(reference.TryModify());
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void FileStoredAgainKeepsItsId()
    {
        TestServer.Start(TestServer.Writing);
        var customer = new Customer();
        customer.Add(1, "Miller", "Berlin", 10m);
        var file = new File { Name = "contract.txt", Data = [1] };
        customer.Store(file);
        var id = file.Id;
        file.Data = [2];
        // Storing the same file again updates its data under the same Id and leaves a single
        // storage entry.
        customer.Store(file);

        var fetched = new File { Id = id };
        Assert.True(customer.Fetch(fetched));
        Assert.Equal([2], fetched.Data);
        Assert.Equal(1, new SystemStorage().Count());
    }

    [Fact]
    public void SystemTablesListWhatTheServerHolds()
    {
        TestServer.Start();
        var objects = new SystemObjects();
        objects.Filter("Name", "Customer");
        objects.FindFirst();
        var fields = new SystemAllFields();
        fields.Filter("TableNo", "11");
        var users = new SystemUsers();
        users.FindFirst();

        // The test server holds two companies, a Customer object with id 11 and six fields, and a
        // user named user.
        Assert.Equal(["Example Company", "Second Company"], new SystemCompanies().GetFilteredDataRows().Rows.Select(r => r[2]));
        Assert.Equal((11, 6, "user"), (objects.Id, fields.Count(), users.Name));
    }
}
