using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler
{
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;

    /// <summary>
    /// BRIVOBEX variant of the instruction converter helper: uses the BRIVOBEX table and virtual native
    /// temporaries.
    /// </summary>
    internal class SCLICImplicitConvertHelper : ICImplicitConvertHelper
    {
        /// <summary>
        /// A table with all supported BRIVOBEX IEC checks and conversions.
        /// </summary>
        internal IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> BRIVOBEXCastTable
        {
            get
            {
                return SCLICImplicitConvertTable.GetTable();
            }
        }

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="dependency">A ref to the main compiler.</param>
        /// <param name="plusStatementsGenerator">Generator for the (basic-)plus-statements to convert.</param>
        public SCLICImplicitConvertHelper(IConvertHelperBaseDependency dependency, IPlusStatementsGenerator plusStatementsGenerator) :
            base(dependency, plusStatementsGenerator)
        {
            // Set in the constructor so every temporary created during BRIVOBEX conversion uses virtual
            // natives.
            m_CompilerTempIdentProvider.UseVirtualNatives = true;
        }

        /// <summary>
        /// Gets a table with all supported BRIVOBEX conversions.
        /// </summary>
        /// <returns>The conversion BRIVOBEX ic conversion table according to "BRIVOBEXCastTable".</returns>
        protected override IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetMyTable()
        {
            // Same table as BRIVOBEXCastTable; both read SCLICImplicitConvertTable fresh on each
            // access.
            return this.BRIVOBEXCastTable;
        }
    }
}
