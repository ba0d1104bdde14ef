/*
 * Lists two step kinds; Input is zero, so it is the default value.
 */
namespace Cysaria.Tasman.Api.DataModel
{
    public enum StepType
    {
        Input,
        Info
    }
}
