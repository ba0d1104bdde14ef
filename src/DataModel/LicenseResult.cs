namespace Cysaria.Tasman.Api.DataModel;

public class LicenseResult
{
  public Guid Id
  {
    get; set;
  }

  public int ItemNumber
  {
    get; set; 
  }
  
  public string Name
  {
    get; set; 
  }
  
  /// <summary>
  /// Note: This is only set for licenses when a TimedLicense is
  /// used.
  /// </summary>
  public DateTime? ExpireDate
  {
    get; set;
  }

  public string PayMethod
  {
    get; set; 
  }

  /// <summary>
  /// Decimal keeps currency amounts exact in base ten.
  /// </summary>
  public decimal OneTimePrice
  {
    get; set;
  }

  public decimal AnnualPrice
  {
    get; set;
  }

  public decimal MonthPrice
  {
    get; set;
  }

  /// <summary>
  /// Unlike LicensePackageResult, a single license also has a usage price and a type.
  /// </summary>
  public decimal UsagePrice
  {
    get; set;
  }
  
  public bool IsActive
  {
    get; set;
  }

  public string LicenseType
  {
    get; set;
  }
}
