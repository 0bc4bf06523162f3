using System;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
    /// <summary>
    /// Creates EOM data for reference operands.
    /// </summary>
    internal class FactoryForReferenceDataEOM : FactoryForDataEOMBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="identInfo">Ident source info.</param>
        /// <param name="factoryForIdentDataEOM">Ident data eom factory.</param>
        /// <param name="tryCreateIdentData">Delegate to create other ident info.</param>
        public FactoryForReferenceDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM, TryCreateIdentData tryCreateIdentData) : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        /// <summary>
        /// Creates EOM data for a reference to the accessed symbol.
        /// </summary>
        /// <param name="accessedSymbol">Accessed Symbol</param>
        /// <param name="referenceData">EOM data for the reference</param>
        /// <returns>True if eom data generated otherwise false.</returns>
        public bool TryCreateReferenceData(IIdentDataEOM accessedSymbol, out IIdentDataEOM referenceData)
        {
            // The accessed symbol is stored as given, so a null symbol gives a reference with no
            // target.
            ReferenceDataEOM address = new ReferenceDataEOM { ReferencedIdent = accessedSymbol };
            // The reference data goes in the ninth argument, with every argument after the factory
            // except that one left null.
            referenceData = new DOL.IdentDataEOM.Impl.IdentData.IdentDataEOM(FactoryForIdentDataEOM, null, null, null, null, null, null, null, address);
            return referenceData != null;
        }

        /// <summary>
        /// Creates EOM data for a reference operand.
        /// </summary>
        /// <param name="referenceOperand">Reference operand</param>
        /// <param name="identData">EOM data for the reference</param>
        /// <returns>True if eom data generated otherwise false.</returns>
        public bool TryCreateReferenceData(IReferenceOperand referenceOperand, out IIdentDataEOM identData)
        {
            // A null operand throws; a resolved ident is not required past this point.
            if (referenceOperand == null)
                throw new ArgumentNullException("referenceOperand");

            IIdentDataEOM refSymbol;
            // The ident is looked up by the operand's reference id through its own IdentManager.
            // Whatever the delegate assigns to refSymbol, including null, is used whether or not
            // the delegate returns true.
            TryCreateIdentData(referenceOperand.IdentManager.Get(referenceOperand.ReferenceOperandRefId), out refSymbol);

            // The reference is created from the resolved symbol through the overload that takes an
            // existing ident.
            return TryCreateReferenceData(refSymbol, out identData);
        }
    }
}
