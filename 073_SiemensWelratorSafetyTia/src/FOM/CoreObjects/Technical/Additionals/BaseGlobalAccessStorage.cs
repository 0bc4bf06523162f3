/*
 * Holds an access type and the block usages tied to it, both fixed at construction and exposed
 * read-only.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class BaseGlobalAccessStorage : IBaseGlobalAccessStorage
    {
        public BaseGlobalAccessStorage(AccessType accessType, IList<IBlockUsagesStorage> blockUsages)
        {
            AccessType = accessType;
            // The list reference is stored as given, so later changes the caller makes to that
            // list show through BlockUsages.
            BlockUsages = blockUsages;
        }

        public AccessType AccessType { get; }
        public IList<IBlockUsagesStorage> BlockUsages { get; }
    }
}
