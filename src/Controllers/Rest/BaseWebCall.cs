using System;
using System.Net.Http;

namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// 
/// </summary>
public abstract class BaseWebCall
{
    /// <summary>
    /// 
    /// </summary>
    public string BaseUri { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public TimeSpan Timeout
    {
        get => client.Timeout;
        set => client.Timeout = value;
    }

    /// <summary>
    /// 
    /// </summary>
    protected readonly HttpClient client = new HttpClient();

    /// <summary>
    /// 
    /// </summary>
    /// <param name="baseUri"></param>
    protected BaseWebCall(string baseUri)
    {
        baseUri = baseUri.TrimEnd('/');
        BaseUri = baseUri + "/";
        // Timeout is the client's own, so setting it later, before the first call, takes effect.
        client.Timeout = TimeSpan.FromMinutes(1);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    public void AddHeader(string name, string value)
    {
        // Headers added here go on every later request made through this instance.
        client.DefaultRequestHeaders.Add(name, value);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="endpointUri"></param>
    protected Uri CreateUri(string endpointUri)
    {
        // An empty or null endpoint addresses the base URI itself.
        if(string.IsNullOrEmpty(endpointUri))
        {
            return new Uri(BaseUri);
        }
        // A leading slash is trimmed so "/items" and "items" both resolve to BaseUri + "items".
        return new Uri(BaseUri + endpointUri.TrimStart('/'));
    }
}
