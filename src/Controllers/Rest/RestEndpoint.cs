using Cysaria.Tasman.Api.DataModel;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// 
/// </summary>
public class RestEndpoint
{
    /// <summary>
    /// 
    /// </summary>
    public string EndpointUri { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public HttpMethod Method { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public Func<RestRequest, object> ExecuteGet { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public Func<RestRequest, object, object> ExecutePost { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public Type RequestType { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public SecurityLevel SecurityLevel { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public Model Model { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public View View { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public List<PropertyProjection> Projection { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public object Processor { get; set; }
}
