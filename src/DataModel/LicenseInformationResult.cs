/*
 * Carries license data: single licenses, license packages, an allowed user count, active state,
 * pay method and customer number.
 */
namespace Cysaria.Tasman.Api.DataModel;

public class LicenseInformationResult
{
  public List<LicenseResult> Licenses
  {
    get;
    set;
  }

  public List<LicensePackageResult> LicensePackages
  {
    get;
    set;
  }

  public int AllowedUser
  {
    get; set;
  }

  public bool IsActive
  {
    get; set;
  }

  public string PayMethod
  {
    get; set;
  }

  public int CustomerNumber
  {
    get; set;
  }
}
