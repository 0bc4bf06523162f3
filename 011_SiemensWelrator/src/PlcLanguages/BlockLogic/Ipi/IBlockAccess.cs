using System;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal interface IBlockAccess : ICoreObjectAccess
    {
        /// <summary>
        /// Returns detailed interface XML, including comments and defaults.
        /// </summary>
        string GetInterfaceXml();

        /// <summary>
        /// Determines if the sources are available and the block interface equals to
        /// the current block interface.
        /// </summary>
        bool GetIsUpToDate();

        /// <summary>
        /// Collect all interface elements which are user types.
        /// </summary>
        IList<IBlockAccess> GetUsedTypes();

        #region PROPERTIES (summary)

        /// <summary>
        /// InvalidBlock returns None, and plain blocks return None too.
        /// </summary>
        TypeCategoryEnum GetTypeCategory();

        Guid GetTypeId();

        Guid GetVersionId();


        IDictionary<CultureInfo, string> GetBlockComment();

        IDictionary<string, IDictionary<CultureInfo, string>> GetBlockInterfaceComments();

        #endregion

        #region PROPERTIES (headers/interface list/block properties/general properties)

        /// <summary>
        /// -1 means the block has no number.
        /// </summary>
        int GetNumber();

        BlockClass BlockClass { get; }

        string BlockTypeString { get; }

        bool IsOptimizedBlock { get; }

        #endregion
    }
}
