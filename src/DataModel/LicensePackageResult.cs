namespace Cysaria.Tasman.Api.DataModel;

public class LicensePackageResult
{
  public Guid Id
  {
    get; set;
  }
  /// <summary>
  /// Starts as an empty list, unlike the lists in LicenseInformationResult.
  /// </summary>
  public List<LicenseResult> Licenses
  {
    get; set;
  } = new();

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
  
  public bool IsActive
  {
    get; set;
  }
}
