/*
 * Gets declaration data for a software target as a read-only list built from block data.
 */
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.DACPrivate.DeclarationDataProvider
{
    internal interface IDeclarationDataAccess
    {
        IReadOnlyList<DeclarationDataInfo> GetDeclDataFromBlockData(ISwTarget target);
    }
}
