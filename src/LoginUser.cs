/*
 * Plain data holder pairing a login user name with the Company it belongs to.
 */
using System.Xml.Serialization;
using Cysaria.ReportEngine;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Core.Authentication;

namespace Cysaria.Tasman.Api;

public class LoginUser {
    public string UserName { get; set; }

    public Company Company { get; set; }
}
