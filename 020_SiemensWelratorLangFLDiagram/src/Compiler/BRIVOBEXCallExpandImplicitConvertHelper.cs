using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler
{
    /// <summary>
    /// The instruction helper implicit converter helper with no specific unconvertable types or additional operand types.
    /// </summary>
    internal class BRIVOBEXCallExpandImplicitConvertHelper : CallExpandImplicitConvertHelper
    {
        /// <summary>
        /// The member function of the constructor.
        /// </summary>
        /// <param name="dependency">The <paramref name="dependency"/> parameter is the dependency interface
        /// given by a base class.</param>
        public BRIVOBEXCallExpandImplicitConvertHelper(IConvertHelperBaseDependency dependency) : base(dependency)
        {
        }

        /// <summary>
        /// Returns the BRIVOBEX implicit convert table.
        /// </summary>
        /// <returns></returns>
        protected override IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetMyTable()
        {
            // This call-expand helper differs from its base only in using the BRIVOBEX conversion
            // table.
            return SCLICImplicitConvertTable.GetTable();
        }
    }
}
