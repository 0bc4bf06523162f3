/*
 * Declares an interface with no members, known to callers only as a type.
 */
namespace Siemens.Welrator.Safety.Interface.TypeConverter
{
    public interface IF_BlockConsistencyService
    {
    }
}
