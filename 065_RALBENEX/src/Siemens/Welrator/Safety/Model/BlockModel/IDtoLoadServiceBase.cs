/*
 * A marker interface that declares no members for implementers.
 */
namespace Siemens.Welrator.Safety.Model.BlockModel
{
    public interface IDtoLoadServiceBase
    {
    }
}
