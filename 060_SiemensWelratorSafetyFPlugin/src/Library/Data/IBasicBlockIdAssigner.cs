/*
 * Returns a unique integer id derived from the given offset.
 */
namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
    internal interface IBasicBlockIdAssigner
    {
        int GetUniqueId(int offset);
    }
}
