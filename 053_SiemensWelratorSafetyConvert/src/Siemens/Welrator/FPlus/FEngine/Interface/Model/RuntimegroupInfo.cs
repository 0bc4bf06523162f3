/*
 * Declares an empty public class with no members or behaviour.
 */
namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    public class RuntimegroupInfo
    {
    }
}
