using System;
using System.Collections.Generic;
using PB = Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
    /// <summary>
    /// Interface for CheckAndRepair of Xmlparts
    /// </summary>
    internal interface ICheckAndRepairXmlParts
    {
        /// <summary>
        /// Tries to collect all ILine objects that belong to a part and repairs the part.
        /// </summary>
        /// <param name="declaration">The declaration.</param>
        /// <param name="repair">Repair if possible.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>
        /// Tuple of List of all ILine objects and <c>false</c> if an IllegalState is found during iteration.
        /// </returns>
        Tuple<IList<Storage::IXmlStructuralPartBase>, bool> CollectParts(IDeclaration declaration, bool repair, IConsistencyLogger logger);
    }
}
