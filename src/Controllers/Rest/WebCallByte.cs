/*
 * Sends a request with an optional raw byte body to a path under the base URI and returns the
 * response body as bytes, blocking on each asynchronous call. Call builds the body with
 * CreateContent and sends it through the shared client. A non-success status is turned into an
 * exception carrying the status and the body text; otherwise CreateResult reads the bytes.
 */
using Cysaria.Tasman.Api.Exceptions;
using System;
using System.Net.Http;

namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// 
/// </summary>
public class WebCallByte : BaseWebCall
{
    /// <summary>
    /// 
    /// </summary>
    /// <param name="baseUri"></param>
    public WebCallByte(string baseUri) : base(baseUri) { }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="endpointUri"></param>
    /// <param name="method"></param>
    /// <param name="data"></param>
    public byte[] Call(string endpointUri, HttpMethod method = null, byte[] data = null)
    {
        try
        {
            // A null method means GET, so Call("items") fetches the base URI with items appended.
            if(method == null)
            {
                method = HttpMethod.Get;
            }
            var content = CreateContent(data);
            var httpResponse = client.SendAsync(new HttpRequestMessage
            {
                Content = content,
                Method = method,
                RequestUri = CreateUri(endpointUri)
            }).Result;
            if(!httpResponse.IsSuccessStatusCode)
            {
                var body = httpResponse.Content.ReadAsStringAsync().Result;
                // A 404 becomes "404 NotFound: " followed by the body; the catch below rewraps it,
                // so callers get a ControllerException whose inner exception is this one.
                throw new ControllerException($"{(int)httpResponse.StatusCode} {httpResponse.StatusCode}: {body}");
            }

            return CreateResult(httpResponse);
        }
        catch(Exception error)
        {
            // Failures from the blocking .Result calls arrive as AggregateException; the caught
            // exception's message and the exception itself are kept in the new
            // ControllerException.
            throw new ControllerException(error.Message, error);
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="httpResponse"></param>
    protected byte[] CreateResult(HttpResponseMessage httpResponse)
    {
        return httpResponse.Content.ReadAsByteArrayAsync().Result;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="data"></param>
    protected HttpContent CreateContent(byte[] data)
    {
        HttpContent content = null;
        // Null data sends no body at all, while an empty array still sends a zero-length body.
        if(data != null)
        {
            content = new ByteArrayContent(data);
        }
        return content;
    }
}
