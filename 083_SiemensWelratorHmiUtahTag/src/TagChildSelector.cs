/*
 * Builds a member selector sorted by the given sorter string, whose single filter comes from
 * Filter.Create for the parent handle.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    internal static class TagChildSelector
    {
        public static MemberSelector Create(HmiObjectHandle parentHandle, string sorterString)
        {
            MemberSelector slave = Selector.Create(true, true, true, null, null, null, null, new IMemberSelectorFilter[] { Filter.Create(parentHandle) }, sorterString);
            return slave;
        }
    }
}
