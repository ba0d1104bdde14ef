/*
 * Drives the server's REST side over real HTTP on the loopback address, and the outgoing web calls
 * of controllers against a small local echo listener. StartRest picks a free port, restarts the
 * server with TestServer.Writing permissions and returns an HttpClient aimed at that port, so each
 * test talks to a fresh server. Responses are read synchronously with .Result and parsed by Json.
 * Tests that change server settings restart it with defaults in a finally block so later tests do
 * not inherit them.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Cysaria.Tasman.Api.Controllers.Rest;
using Cysaria.Tasman.Api.Exceptions;
using Host;
using StreamReader = System.IO.StreamReader;

namespace Tests;

public class RestTests
{
    /// <summary>
    /// Binding to port 0 lets the operating system choose an unused port; the listener is stopped
    /// at once and only the number is kept for the server or echo listener to bind.
    /// </summary>
    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// The returned HttpClient carries no ApiToken or Authorization header yet, so each test adds
    /// the one its endpoint needs.
    /// </summary>
    private static (HttpClient Client, StandInServer Server) StartRest()
    {
        var port = FreePort();
        var server = TestServer.Start(new StandInSettings { RestPort = port }, TestServer.Writing);
        return (new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") }, server);
    }

    /// <summary>
    /// Blocks on the body and parses it, so a body that isn't JSON throws JsonException rather than
    /// failing an assertion.
    /// </summary>
    private static JsonElement Json(HttpResponseMessage response) =>
        JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;

    [Fact]
    public void TokenEndpointAnswersWithItsResult()
    {
        var (client, _) = StartRest();
        // With no ApiToken header, and then with a value absent from TestServer's token map, the
        // endpoint is expected to answer 401.
        Assert.Equal(HttpStatusCode.Unauthorized, client.GetAsync("shop/greet/Bob").Result.StatusCode);
        client.DefaultRequestHeaders.Add("ApiToken", "wrong");
        Assert.Equal(HttpStatusCode.Unauthorized, client.GetAsync("shop/greet/Bob").Result.StatusCode);

        // Add on DefaultRequestHeaders appends another value instead of replacing, so the wrong
        // token must be removed before the registered one is added.
        client.DefaultRequestHeaders.Remove("ApiToken");
        client.DefaultRequestHeaders.Add("ApiToken", "secret");
        var answer = client.GetAsync("shop/greet/Bob").Result;
        // ShopApi.Greet returns an anonymous object with Text; the test expects it serialized
        // under the lower-case name text.
        Assert.Equal("Hello Bob", Json(answer).GetProperty("text").GetString());
        // Without a segment after greet, GetParameter(1) has nothing to return, and the test
        // expects a 400 whose JSON message is Need text.
        var missing = client.GetAsync("shop/greet").Result;
        Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
        Assert.Equal("Need text", Json(missing).GetProperty("message").GetString());
    }

    [Fact]
    public void UserBoundEndpointGetsTheBodyAndTheUser()
    {
        var (client, _) = StartRest();
        // The one-argument AuthenticationHeaderValue holds the whole value as its scheme, so the
        // header is only Base64 of user name, colon and token, with no Basic prefix; the pair
        // matches the token TestServer maps to that user.
        client.DefaultRequestHeaders.Authorization =
            new AuthenticationHeaderValue(Convert.ToBase64String(Encoding.UTF8.GetBytes("alice:secret")));

        var answer = Json(client.PostAsync("shop/orders", JsonContent("""{"item":"Apple","count":3}""")).Result);

        Assert.Equal("alice", answer.GetProperty("user").GetString());
        Assert.Equal(("Apple", 3), (answer.GetProperty("item").GetString(), answer.GetProperty("count").GetInt32()));
    }

    private static StringContent JsonContent(string json) => new(json, Encoding.UTF8, "application/json");

    [Fact]
    public void ViewRowsAreReadAndInserted()
    {
        var (client, _) = StartRest();
        new Customer().Add(1, "Miller", "Berlin", 10m);

        // View 41 is CustomerList; each item pairs a field id with a value, and the row with key 1
        // already exists, so the GET afterwards returns two rows with the new Name second.
        var inserted = client.PostAsync("41", JsonContent("""{"items":[{"id":1,"value":2},{"id":2,"value":"Smith"}]}""")).Result;
        Assert.Equal(HttpStatusCode.OK, inserted.StatusCode);

        var rows = Json(client.GetAsync("41").Result).EnumerateArray().ToList();
        Assert.Equal(2, rows.Count);
        Assert.Equal("Smith", rows[1].GetProperty("items").EnumerateArray()
            .Single(i => i.GetProperty("name").GetString() == "Name").GetProperty("value").GetString());
    }

    /// <summary>A small web server on 127.0.0.1 that echoes what it is asked.</summary>
    private static (HttpListener Listener, string Address) Echo()
    {
        var address = $"http://127.0.0.1:{FreePort()}/";
        var listener = new HttpListener { Prefixes = { address } };
        listener.Start();
        // Requests are answered one at a time until the test closes the listener: /slow waits 2000
        // ms and answers late, /missing gives 404 with body gone, a POST echoes its body and
        // anything else echoes path and query.
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var request = context.Request;
                using var body = new StreamReader(request.InputStream);
                var answer = request.Url!.AbsolutePath switch
                {
                    "/slow" => await Task.Delay(2000).ContinueWith(_ => "late"),
                    "/missing" => null,
                    _ => request.HttpMethod == "POST" ? body.ReadToEnd() : request.Url.PathAndQuery
                };
                context.Response.StatusCode = answer == null ? 404 : 200;
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(answer ?? "gone"));
                context.Response.Close();
            }
        });
        return (listener, address);
    }

    [Fact]
    public void WebCallsRequestTheAddressAsGiven()
    {
        var (listener, address) = Echo();
        TestServer.Start();
        var helper = new Helper();

        Assert.Equal("/hello?x=1", helper.Text(address + "hello?x=1"));
        Assert.Equal("/data/file", Encoding.UTF8.GetString(helper.Bytes(address + "data/file")));
        // The echo returns the posted JSON unchanged, so deserializing it back must give the Item
        // and Count that were sent.
        var order = helper.Json<OrderRequest>(address + "echo", new OrderRequest { Item = "Pear", Count = 2 });
        Assert.Equal(("Pear", 2), (order.Item, order.Count));
        // The 404 from /missing is expected to surface as ControllerException with a message
        // starting with the status code.
        Assert.StartsWith("404", Assert.Throws<ControllerException>(() => helper.Text(address + "missing")).Message);
        listener.Close();
    }

    [Fact]
    public void TimeoutSetAfterConstructionEndsTheCall()
    {
        var (listener, address) = Echo();
        // 200 ms is far below the 2000 ms delay of /slow, so the call has to time out; the
        // initializer sets Timeout only after the constructor has run.
        var call = new WebCallString(address) { Timeout = TimeSpan.FromMilliseconds(200) };
        Assert.Throws<ControllerException>(() => call.Call("slow"));
        listener.Close();
    }

    [Fact]
    public void PathParametersArriveUnescaped()
    {
        var (client, _) = StartRest();
        client.DefaultRequestHeaders.Add("ApiToken", "secret");
        // The escaped %20 must reach GetParameter(1) as a space.
        Assert.Equal("Hello New York", Json(client.GetAsync("shop/greet/New%20York").Result).GetProperty("text").GetString());
    }

    [Fact]
    public void PostedNumberIsStoredAsItIsInTheSessionLanguage()
    {
        var port = FreePort();
        // Under de-DE the decimal separator is a comma, so the JSON number 12.5 must not be parsed
        // through the session culture.
        TestServer.Start(new StandInSettings { RestPort = port, Language = "de-DE" }, TestServer.Writing);
        try
        {
            var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
            // The test reads id 1 as the key and id 4 as Balance, which is why the row is fetched
            // with Get(2).
            client.PostAsync("41", JsonContent("""{"items":[{"id":1,"value":2},{"id":4,"value":12.5}]}""")).Wait();
            var customer = new Customer();
            customer.Get(2);
            Assert.Equal(12.5m, customer.Balance);
        }
        finally
        {
            // Restarting with default settings keeps later tests from running in German, even when
            // the assertion fails.
            TestServer.Start();
        }
    }

    [Fact]
    public void ReadAccessServesNoPost()
    {
        var (client, _) = StartRest();
        // View 42 is CustomerReadOnly; the test expects a POST to be answered 404 while a GET on
        // the same view succeeds.
        Assert.Equal(HttpStatusCode.NotFound, client.PostAsync("42", JsonContent("""{"items":[{"id":1,"value":2}]}""")).Result.StatusCode);
        Assert.Equal(HttpStatusCode.OK, client.GetAsync("42").Result.StatusCode);
    }

    [Fact]
    public void WebCallToABadAddressIsAControllerException()
    {
        TestServer.Start();
        // Assert.Throws matches the exact type, so a string that isn't a URI must be reported as
        // ControllerException itself.
        Assert.Throws<ControllerException>(() => new Helper().Text("no address"));
    }
}
