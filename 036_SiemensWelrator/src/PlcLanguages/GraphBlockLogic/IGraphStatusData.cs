/*
 * Status data whose validity flag can be read and set.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    public interface IGraphStatusData
    {
        bool IsValid { get; set; }
    }
}
