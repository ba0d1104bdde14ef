/*
 * Exercises record operations on Customer and Order models against a test server, where a row
 * added through one Customer instance is found through another. Most tests start from
 * ThreeCustomers. A record object works as a cursor whose filters, sort order and position drive
 * Walk, Next, Count, Sum and the bulk operations, and Reset clears its filters.
 */
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Exceptions;
using Cysaria.Tasman.Api.Util;

namespace Tests;

public class DatabaseTests
{
    /// <summary>
    /// Inserts customers 1 to 3 with balances 10, 20 and 30, two of them in cities starting with B,
    /// and the tests below rely on these values.
    /// </summary>
    private static Customer ThreeCustomers()
    {
        TestServer.Start(TestServer.Writing);
        var customer = new Customer();
        customer.Add(1, "Miller", "Berlin", 10m);
        customer.Add(2, "Smith", "Hamburg", 20m);
        customer.Add(3, "Jones", "Bremen", 30m);
        return customer;
    }

    [Fact]
    public void RecordIsInsertedReadModifiedAndDeleted()
    {
        ThreeCustomers();
        var customer = new Customer();
        customer.Get(2);
        Assert.Equal("Smith", customer.Name);
        customer.City = "Kiel";
        // Modify runs twice on one instance, and the second change must win, as a separately read
        // instance sees Bonn.
        customer.Modify();
        customer.City = "Bonn";
        customer.Modify();

        var other = new Customer();
        other.Get(2);
        Assert.Equal("Bonn", other.City);
        Assert.True(other.Delete());
        Assert.False(customer.TryGet(2));
    }

    [Fact]
    public void InsertWithoutCreatePermissionIsRefused()
    {
        TestServer.Start(ApiPermission.ModelsUpdate);
        var customer = new Customer();
        // With only update permission the insert throws, TryModifyOrInsert reports failure by
        // returning false, and nothing is stored.
        var error = Assert.Throws<ControllerException>(() => customer.Add(1, "Miller", "Berlin", 10m));
        Assert.Contains("Missing permission for inserting", error.Message);
        Assert.False(customer.TryModifyOrInsert());
        Assert.Equal(0, customer.Count());
    }

    [Fact]
    public void FilteredSetIsSorted()
    {
        var customer = ThreeCustomers();
        // B* matches Berlin and Bremen, and sorting by name puts Jones (3) before Miller (1),
        // which Descending reverses.
        customer.Filter("City", "B*");
        customer.Sort("Name");
        Assert.Equal([3, 1], customer.Walk());
        customer.Descending();
        Assert.Equal([1, 3], customer.Walk());

        var row = new Customer().Row.ToDataRow();
        customer.Filter("No", "3");
        // The filter No = 3 fixes the key value, which the call writes into the empty row, so its
        // element at index 1 becomes 3.
        DataUtil.AutoFillPrimaryKeyValues(row, customer.Model, customer);
        Assert.Equal(3, row[1]);
    }

    [Fact]
    public void RecordsAreSteppedThroughBothWays()
    {
        var customer = ThreeCustomers();
        // Sorted by balance the order is 1, 2, 3. From the first record Next succeeds twice and
        // then fails, and from the last record Previous steps to 2, then 1, then fails.
        customer.Sort("Balance");
        customer.FindFirst();
        Assert.True(customer.Next());
        Assert.True(customer.Next());
        Assert.Equal(3, customer.No);
        Assert.False(customer.Next());

        customer.FindLast();
        Assert.True(customer.Previous());
        Assert.Equal(2, customer.No);
        Assert.True(customer.Previous());
        Assert.False(customer.Previous());
    }

    [Fact]
    public void RecordsAreCountedAndSummed()
    {
        var customer = ThreeCustomers();
        // %1 takes the following argument, so balances 20 and 30 pass, and Sum writes their total
        // 50 into the Balance field.
        customer.Filter("Balance", ">=%1", 20m);
        Assert.Equal(2, customer.Count());
        customer.Sum("Balance");
        Assert.Equal(50m, customer.Balance);
    }

    [Fact]
    public void ModifyAllAndDeleteAllChangeTheFilteredRecords()
    {
        var customer = ThreeCustomers();
        customer.Filter("City", "B*");
        // Only customers 1 and 3 get balance 5, and after Reset the balance filter alone finds
        // them.
        customer.ModifyAll("Balance", 5m);
        customer.Reset();
        customer.Filter("Balance", 5m);
        Assert.Equal([1, 3], customer.Walk());

        // DeleteAll removes just the filtered 1 and 3, leaving 2 after Reset, and DeleteAll(true)
        // then removes 2 as well.
        customer.DeleteAll();
        customer.Reset();
        Assert.Equal([2], customer.Walk());
        customer.DeleteAll(true);
        Assert.Equal(0, customer.Count());
    }

    [Fact]
    public void BulkInsertStoresAllRows()
    {
        TestServer.Start(TestServer.Writing);
        var customer = new Customer();
        customer.BeginBulkInsert();
        customer.Add(1, "Miller", "Berlin", 10m);
        customer.Add(2, "Smith", "Hamburg", 20m);
        // Rows added during a bulk insert are not counted until EndBulkInsert.
        Assert.Equal(0, customer.Count());
        customer.EndBulkInsert();
        Assert.Equal([1, 2], customer.Walk());
    }

    [Fact]
    public void JoinPairsEachCustomerWithItsOrders()
    {
        var customer = ThreeCustomers();
        var order = new Order();
        order.Add(1, 1, 5m);
        order.Add(2, 1, 7m);
        order.Add(3, 3, 9m);

        // Inner join on No = CustomerNo: for each customer AcceptJoin moves through that
        // customer's orders until it returns false, so customer 2, who has no orders, adds no
        // pair.
        customer.Join(order, "No", "CustomerNo", JoinType.Inner);
        var pairs = new List<(int, int)>();
        do
        {
            while (order.AcceptJoin(customer)) pairs.Add((customer.No, order.No));
        } while (customer.Next());

        Assert.Equal([(1, 1), (1, 2), (3, 3)], pairs);
    }

    [Fact]
    public void StoredFileIsFetchedBack()
    {
        var customer = ThreeCustomers();
        customer.Get(1);
        var file = new File { Name = "contract.txt", Data = [1, 2, 3] };
        customer.Document = Guid.Empty;
        // The record points to the stored file through the file's Id, and Fetch later fills Name
        // and Data from that Id.
        customer.Store(file);
        customer.Document = file.Id;
        customer.Modify();

        var read = new Customer();
        read.Get(1);
        var fetched = new File { Id = read.Document };
        Assert.True(read.Fetch(fetched));
        Assert.Equal("contract.txt", fetched.Name);
        Assert.Equal([1, 2, 3], fetched.Data);
    }

    [Fact]
    public void ModelIsOpenedByIdThroughAReference()
    {
        ThreeCustomers();
        // Reference opens the customers by numeric id, and property 4 of Smith's row gives balance
        // 20.
        var reference = new Helper().Reference(11);
        reference.Filter("Name", "Smith");
        reference.FindFirst();
        Assert.Equal(20m, reference.GetProperty(4).Value);
    }

    [Fact]
    public void RollbackUndoesTheInsert()
    {
        var customer = ThreeCustomers();
        // Undo rolls back the three inserts, so the count falls to 0.
        new Helper().Undo();
        Assert.Equal(0, customer.Count());
    }

    [Fact]
    public void AggregationSumsTheOrdersOfTheCustomer()
    {
        var customer = ThreeCustomers();
        var order = new Order();
        order.Add(1, 1, 5m);
        order.Add(2, 1, 7m);
        order.Add(3, 3, 9m);

        customer.Get(1);
        // OrderTotal sums customer 1's orders, 5 + 7 = 12, leaving out order 3 of customer 3.
        customer.Aggregate("OrderTotal");
        Assert.Equal(12m, customer.OrderTotal);
    }
}
