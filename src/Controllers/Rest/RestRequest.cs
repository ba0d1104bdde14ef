/*
 * Wraps one incoming HTTP listener request for an endpoint: the path parameters, the already read
 * content and the session id travel with the listener context. Endpoint code reads positional
 * parameters through typed getters that count from 1 and throw RestException with a readable
 * message when a value is missing or does not parse. Credentials are checked through the two token
 * validators, which both read their headers via GetHeader.
 */
using Cysaria.Tasman.Api.ServerInterfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;

namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// 
/// </summary>
public class RestRequest
{
    /// <summary>
    /// 
    /// </summary>
    public string[] Parameters { get; }

    /// <summary>
    /// 
    /// </summary>
    public HttpListenerContext Context { get; }

    /// <summary>
    /// 
    /// </summary>
    public Guid SessionId { get; set; }

    /// <summary>
    /// 
    /// </summary>
    public object Content { get; }

    /// <summary>
    /// 
    /// </summary>
    public string ClientAddress => Context?.Request?.RemoteEndPoint?.Address?.ToString();

    /// <summary>
    /// 
    /// </summary>
    /// <param name="context"></param>
    /// <param name="parameters"></param>
    /// <param name="content"></param>
    public RestRequest(HttpListenerContext context, string[] parameters, object content)
    {
        Context = context;
        Parameters = parameters;
        Content = content;
    }

    /// <summary>
    /// 
    /// </summary>
    public void ValidateToken()
    {
        // The token comes from the ApiToken header; when the header is absent, GetHeader yields an
        // empty string, so the request lands in the invalid branch and never reaches the
        // validator.
        var token = GetHeader("ApiToken");
        if(string.IsNullOrWhiteSpace(token))
        {
            throw new RestException("Token invalid");
        }
        else
        {
            Server.Token.Validate(token);
        }
    }

    /// <summary>
    /// 
    /// </summary>
    public string ValidateUserBoundToken()
    {
        var header = GetHeader("Authorization");
        // The Authorization header is expected to hold base64 of user:token, so a header holding
        // the base64 of u1:t1 gives user u1 and token t1. When the header is absent the decoded
        // text is empty and falls into the invalid branch. Input that is not base64 makes
        // Convert.FromBase64String throw a FormatException before the colon check runs.
        var plainHeader = Encoding.UTF8.GetString(Convert.FromBase64String(header));
        if(!plainHeader.Contains(':'))
        {
            throw new RestException("Token invalid");
        }
        else
        {
            // split[0] is taken as the user and split[1] as the token; the user is returned only
            // once the validate call has returned.
            var split = plainHeader.Split(':');
            var user = split[0];
            var plainToken = split[1];
            Server.Token.Validate(user, plainToken);
            return user;
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="key"></param>
    public string GetHeader(string key)
    {
        foreach(string header in Context.Request.Headers.AllKeys)
        {
            // Names are compared after lowering both sides, so a request sending apitoken still
            // matches a lookup for ApiToken.
            if(header.ToLower() == key.ToLower())
            {
                // Several values of one header are joined with a comma and a space; a null from
                // GetValues becomes an empty string.
                return string.Join(", ", Context.Request.Headers.GetValues(key) ?? Array.Empty<string>());
            }
        }
        // A missing header gives an empty string, never null, which the whitespace check in
        // ValidateToken relies on.
        return string.Empty;
    }

    /// <summary>
    /// 
    /// </summary>
    public List<Header> GetHeaders(Predicate<string> predicate)
    {
        var result = new List<Header>();
        foreach(string header in Context.Request.Headers.AllKeys)
        {
            // The predicate sees each header name as sent by the client, so any case handling is
            // left to the caller.
            if(predicate.Invoke(header))
            {
                result.Add(new Header
                {
                    Key = header,
                    Value = string.Join(", ", Context.Request.Headers.GetValues(header) ?? Array.Empty<string>())
                });
            }
        }
        return result;
    }

    /// <summary>
    /// 
    /// </summary>
    public bool HasParameters()
    {
        return Parameters.Length > 0;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="number"></param>
    /// <param name="text"></param>
    public bool GetBoolParameter(int number, string text = "boolean")
    {
        // bool.TryParse accepts only true or false, in any letter case and with surrounding
        // whitespace; values such as 1 or yes fail with the not-valid message.
        if(Parameters.Length < number)
        {
            throw new RestException("Need " + text);
        }
        else if(!bool.TryParse(Parameters[number - 1], out var value))
        {
            throw new RestException("Parameter is not a valid " + text);
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="number"></param>
    /// <param name="text"></param>
    public int GetIntParameter(int number, string text = "integer")
    {
        // The number counts from 1: with Parameters ["5", "x"], GetIntParameter(1) returns 5,
        // GetIntParameter(2) fails the parse, and GetIntParameter(3) throws "Need integer".
        if(Parameters.Length < number)
        {
            throw new RestException("Need " + text);
        }
        else if(!int.TryParse(Parameters[number - 1], out var value))
        {
            throw new RestException("Parameter is not a valid " + text);
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="number"></param>
    /// <param name="text"></param>
    /// <returns></returns>
    /// <exception cref="RestException"></exception>
    public long GetLongParameter(int number, string text = "long")
    {
        if(Parameters.Length < number)
        {
            throw new RestException("Need " + text);
        }
        else if(!long.TryParse(Parameters[number - 1], out var value))
        {
            throw new RestException("Parameter is not a valid " + text);
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="number"></param>
    /// <param name="format"></param>
    /// <param name="text"></param>
    public DateTime GetDateParameter(int number, string format = "yyyy.MM.dd HH:mm:ss", string text = "dateTime")
    {
        // Parsing is exact against the format with the invariant culture, so the default needs a
        // four-digit year, dots between the date parts and a 24-hour time with seconds.
        if(Parameters.Length < number)
        {
            throw new RestException("Need " + text);
        }
        else if(!DateTime.TryParseExact(Parameters[number - 1], format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var value))
        {
            throw new RestException("Parameter is not a valid " + text + ". Please specify the value using this format: " + format);
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="number"></param>
    public string GetParameter(int number, string text = "text")
    {
        // There is no parse step, so any string, including an empty one, is returned exactly as
        // given.
        if(Parameters.Length < number)
        {
            throw new RestException("Need " + text);
        }
        return Parameters[number - 1];
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="number"></param>
    /// <param name="text"></param>
    public Guid GetGuidParameter(int number, string text = "guid")
    {
        if(Parameters.Length < number)
        {
            throw new RestException("Need " + text);
        }
        else if(!Guid.TryParse(Parameters[number - 1], out Guid value))
        {
            throw new RestException("Parameter is not a valid " + text + ".");
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public bool HasParameter(int number)
    {
        // True when at least number parameters exist, so HasParameter(2) with one parameter is
        // false; use it before a getter to read an optional value without catching its exception.
        return Parameters.Length >= number;
    }
}
