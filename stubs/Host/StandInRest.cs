// Stand-in of the application server's REST host: serves the application's endpoints and the views
// with a RestAccess on an HttpListener bound to 127.0.0.1 at the port of the settings.
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text.Json;
using Cysaria.Tasman.Api.Attributes;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.Controllers.Rest;
using Cysaria.Tasman.Api.Util;

namespace Host;

public partial class StandInServer
{
    private static StandInServer current;

    public StandInRest Rest { get; private set; }

    partial void StartRest()
    {
        current?.Rest?.Dispose();
        current = this;
        if (settings.RestPort > 0)
        {
            Rest = new StandInRest(this, settings);
        }
    }
}

public sealed class StandInRest : IDisposable
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
    private readonly HttpListener listener = new();
    private readonly CultureInfo language;

    public List<RestEndpoint> Endpoints { get; } = [];

    public StandInRest(StandInServer server, StandInSettings settings)
    {
        language = CultureInfo.GetCultureInfo(settings.Language);
        foreach (var type in StandInServer.ApplicationTypes().Where(t => t.IsSubclassOf(typeof(RestController))))
        {
            var basePath = type.GetCustomAttribute<RestApiAttribute>()?.BasePath;
            foreach (var method in type.GetMethods())
            {
                if (basePath != null && method.GetCustomAttribute<EndpointAttribute>() is { } endpoint)
                {
                    Endpoints.Add(Endpoint(type, method, "/" + basePath.Trim('/') + "/" + endpoint.Path.Trim('/'),
                        endpoint));
                }
            }
        }

        foreach (var view in server.Views.Where(v => !string.IsNullOrEmpty(v.RestAccess)))
        {
            var model = server.Model(view.ModelId);
            ModelController Controller() => (ModelController)Activator.CreateInstance(server.GetViewTypeById(view.Id))!;
            var uri = "/" + view.Id;
            // "Read" serves GET, "Write" serves POST, "ReadWrite" both.
            if (view.RestAccess.Contains("Read"))
            {
                Endpoints.Add(new RestEndpoint
                {
                    EndpointUri = uri, Method = HttpMethod.Get, SecurityLevel = view.RestSecurityLevel, Model = model, View = view,
                    ExecuteGet = _ => Controller().GetFilteredDataRows().Rows.Select(r => RestDataRow.Project(r, model)).ToList()
                });
            }

            if (view.RestAccess.Contains("Write"))
            {
                Endpoints.Add(new RestEndpoint
                {
                    EndpointUri = uri, Method = HttpMethod.Post, SecurityLevel = view.RestSecurityLevel, Model = model, View = view,
                    RequestType = typeof(RestDataRow),
                    ExecutePost = (_, body) =>
                    {
                        var row = (RestDataRow)body;
                        row.Items.ForEach(item => item.Value = Plain(item.Value));
                        var controller = Controller();
                        controller.AcceptDataRow(row.Deproject(model));
                        controller.Insert();
                        return RestDataRow.Parse(controller);
                    }
                });
            }
        }

        listener.Prefixes.Add($"http://127.0.0.1:{settings.RestPort}/");
        listener.Start();
        Task.Run(Serve);
    }

    /// <summary>A posted JSON value as the plain value (number, text, boolean) that AcceptDataRow converts.</summary>
    private static object Plain(object value) => value is JsonElement json
        ? json.ValueKind switch
        {
            JsonValueKind.Number => json.GetDecimal(),
            JsonValueKind.String => json.GetString(),
            JsonValueKind.True or JsonValueKind.False => json.GetBoolean(),
            JsonValueKind.Null => null,
            _ => json.GetRawText()
        }
        : value;

    private static RestEndpoint Endpoint(Type type, MethodInfo method, string uri, EndpointAttribute endpoint)
    {
        object Call(params object[] arguments)
        {
            try
            {
                return method.Invoke(Activator.CreateInstance(type), arguments);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException!;
            }
        }

        var parameters = method.GetParameters();
        return new RestEndpoint
        {
            EndpointUri = uri, Method = new HttpMethod(endpoint.Method.ToString().ToUpperInvariant()),
            SecurityLevel = endpoint.Security,
            RequestType = parameters.Length > 1 ? parameters[1].ParameterType : null,
            ExecuteGet = request => Call(request),
            ExecutePost = (request, body) => Call(request, body)
        };
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (!listener.IsListening)
            {
                return;
            }

            Handle(context);
        }
    }

    private void Handle(HttpListenerContext context)
    {
        StandInServer.DeclareLanguage(language);
        var path = context.Request.Url!.AbsolutePath.TrimEnd('/');
        var endpoint = Endpoints
            .Where(e => e.Method.Method == context.Request.HttpMethod && (path == e.EndpointUri || path.StartsWith(e.EndpointUri + "/")))
            .MaxBy(e => e.EndpointUri.Length);
        if (endpoint == null)
        {
            Answer(context, 404, new RestError { Message = "No endpoint " + path });
            return;
        }

        var parameters = path[endpoint.EndpointUri.Length..].Split('/', StringSplitOptions.RemoveEmptyEntries)
            .Select(Uri.UnescapeDataString).ToArray();
        try
        {
            var check = new RestRequest(context, parameters, null);
            if (endpoint.SecurityLevel == SecurityLevel.Token) check.ValidateToken();
            if (endpoint.SecurityLevel == SecurityLevel.UserBoundToken) check.ValidateUserBoundToken();
        }
        catch (Exception e)
        {
            Answer(context, 401, new RestError { Message = e.Message });
            return;
        }

        try
        {
            object result;
            if (endpoint.RequestType == null)
            {
                result = endpoint.ExecuteGet(new RestRequest(context, parameters, null));
            }
            else
            {
                var content = JsonSerializer.Deserialize(context.Request.InputStream, endpoint.RequestType, Json);
                result = endpoint.ExecutePost(new RestRequest(context, parameters, content), content);
            }

            Answer(context, 200, result);
        }
        catch (RestException e)
        {
            Answer(context, 400, new RestError { Message = e.Message, Details = e.GetType().Name });
        }
        catch (Exception e)
        {
            Answer(context, 500, new RestError { Message = e.Message, Details = e.GetType().Name });
        }
    }

    private static void Answer(HttpListenerContext context, int status, object result)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        JsonSerializer.Serialize(context.Response.OutputStream, result, result?.GetType() ?? typeof(object), Json);
        context.Response.Close();
    }

    public void Dispose() => listener.Close();
}
