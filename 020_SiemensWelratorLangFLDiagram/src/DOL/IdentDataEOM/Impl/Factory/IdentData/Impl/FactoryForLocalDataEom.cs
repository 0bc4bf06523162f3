using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
    /// <summary>
    /// Creates EOM data for accessed symbol in address expression.
    /// </summary>
    internal class FactoryForLocalDataEOM : FactoryForDataEOMBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="identInfo">Ident source info.</param>
        /// <param name="factoryForIdentDataEOM">Ident data eom factory.</param>
        /// <param name="tryCreateIdentData">Delegate to create other ident info.</param>
        public FactoryForLocalDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                      TryCreateIdentData tryCreateIdentData)
            : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        /// <summary>
        /// Creates EOM data for accessed symbol in address expression.
        /// </summary>
        /// <param name="symbolPath">Symbol path.</param>
        /// <param name="bitOffset">Bit offset of accessed symbol.</param>
        /// <param name="accessModifier">Access modifier of accessed symbol.</param>
        /// <param name="type">Type of accessed symbol.</param>
        /// <param name="name">Name of accessed symbol.</param>
        /// <param name="localAccess">EOM data of accessed symbol.</param>
        /// <returns>True if eom data generated otherwise false.</returns>
        public bool TryCreateLocalData(IEnumerable<ISymbolPathData> symbolPath, uint? bitOffset, AccessModifier? accessModifier, string type, string name, out IIdentDataEOM localAccess)
        {
            // Only the symbol data is copied in; nulls for the offset, access modifier or type are
            // kept as they are and nothing is checked here.
            LocalDataEOM localData = new LocalDataEOM(FactoryForIdentDataEOM) { SymbolPath = symbolPath, BitOffset = bitOffset, AccessModifier = accessModifier, Type = type, Name = name };
            // The local data goes in the sixth argument, after the factory and four nulls. Keep
            // that position if the IdentDataEOM constructor changes.
            localAccess = new DOL.IdentDataEOM.Impl.IdentData.IdentDataEOM(FactoryForIdentDataEOM, null, null, null, null, localData);
            return localAccess != null;
        }

        /// <summary>
        /// Creates EOM data for accessed symbol in address expression.
        /// </summary>
        /// <param name="localAccess">Local Access interface.</param>
        /// <param name="identData">EOM data of accessed symbol.</param>
        /// <returns>True if eom data generated otherwise false.</returns>
        public bool TryCreateLocalData(IInterfaceAccess localAccess, out IIdentDataEOM identData)
        {
            // A null access is rejected up front rather than reported through the false return.
            if (localAccess == null)
            {
                throw new ArgumentNullException("localAccess");
            }

            // AbsOffset fills the bit offset and the symbol path comes from the base class. Type
            // is dereferenced for its name, so an access with a null Type throws
            // NullReferenceException instead of returning false.
            return TryCreateLocalData(GetSymbolPath(localAccess), localAccess.AbsOffset,
                                      localAccess.AccessModifier, localAccess.Type.Name, localAccess.Name,
                                      out identData);
        }
    }
}
