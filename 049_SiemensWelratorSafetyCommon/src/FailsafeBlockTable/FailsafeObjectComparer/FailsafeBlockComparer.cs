using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer
{
    /// <summary>
    /// Orders the nodes of the block table and of the object picker: folders first, then blocks,
    /// each by name in natural order.
    /// </summary>
    public class FailsafeBlockComparer : IComparer<IFailsafeBlockListNode>, IComparer<IFailsafeObjectPickerNode>
    {
        private readonly IComparer<string> m_NameComparer = new NaturalSortOrder();

        public int Compare(IFailsafeBlockListNode x, IFailsafeBlockListNode y)
        {
            return CompareFolderFirst(x?.IsFolder ?? false, GetName(x), y?.IsFolder ?? false, GetName(y));
        }

        public int Compare(IFailsafeObjectPickerNode x, IFailsafeObjectPickerNode y)
        {
            return CompareFolderFirst(x?.IsFolder ?? false, x?.Name, y?.IsFolder ?? false, y?.Name);
        }

        protected int CompareFolderFirst(bool xIsFolder, string xName, bool yIsFolder, string yName)
        {
            if (xIsFolder != yIsFolder)
            {
                return xIsFolder ? -1 : 1;
            }
            return m_NameComparer.Compare(xName, yName);
        }

        /// <summary>
        /// A folder of blocks or UDTs and a block or UDT of the list each carry their shown name.
        /// </summary>
        protected static string GetName(IFailsafeBlockListNode node)
        {
            switch (node)
            {
                case IFailsafeBlockList blockList:
                    return blockList.Name?.ToString();
                case IFailsafeUdtList udtList:
                    return udtList.Name?.ToString();
                case IFailsafeListElement listElement:
                    return listElement.Name?.ToString();
                default:
                    return node?.UniqueID;
            }
        }
    }
}
