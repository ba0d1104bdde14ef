namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// 
/// </summary>
public interface ITileResult
{
    /// <summary>
    /// 
    /// </summary>
    DataSet GetDataSet();
}
