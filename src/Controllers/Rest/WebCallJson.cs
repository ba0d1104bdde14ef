/*
 * Sends an optional object as a JSON body to a path under the base URI and returns the response
 * deserialized into T, blocking on each asynchronous call. The same Options drive both
 * serialization and deserialization, so a naming policy set there applies in both directions. A
 * non-success status becomes an exception carrying the status and the body text, and an empty body
 * yields default(T).
 */
using Cysaria.Tasman.Api.Exceptions;
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// 
/// </summary>
public class WebCallJson : BaseWebCall
{
    /// <summary>
    /// 
    /// </summary>
    public JsonSerializerOptions Options { get; set; } = new JsonSerializerOptions();

    /// <summary>
    /// 
    /// </summary>
    /// <param name="baseUri"></param>
    public WebCallJson(string baseUri) : base(baseUri) { }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="endpointUri"></param>
    /// <param name="method"></param>
    /// <param name="data"></param>
    public T Call<T>(string endpointUri, HttpMethod method = null, object data = null)
    {
        try
        {
            if(method == null)
            {
                method = HttpMethod.Get;
            }
            HttpContent content = null;
            if(data != null)
            {
                // The data is serialized with Options and sent as UTF-8 text with the media type
                // application/json.
                content = new StringContent(JsonSerializer.Serialize(data, Options), Encoding.UTF8, "application/json");
            }
            HttpRequestMessage message = new HttpRequestMessage
            {
                Content = content,
                Method = method,
                RequestUri = CreateUri(endpointUri)
            };
            var httpResponse = client.SendAsync(message).Result;

            if(!httpResponse.IsSuccessStatusCode)
            {
                var body = httpResponse.Content.ReadAsStringAsync().Result;
                // The status appears as number and name, for example "500 InternalServerError: "
                // followed by the body; the catch below rewraps this exception with the same
                // message.
                throw new ControllerException($"{(int)httpResponse.StatusCode} {httpResponse.StatusCode}: {body}");
            }
            var result = httpResponse.Content.ReadAsStringAsync().Result;
            if(string.IsNullOrEmpty(result))
            {
                // An empty body, as a 204 response has, returns default(T): null for a class, 0
                // for int.
                return default(T);
            }
            // Malformed JSON or a shape that does not fit T throws JsonException, which the catch
            // turns into a ControllerException.
            return JsonSerializer.Deserialize<T>(result, Options);
        }
        catch(Exception error)
        {
            throw new ControllerException(error.Message, error);
        }
    }
}
