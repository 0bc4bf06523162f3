using Siemens.Automation.Basics.OSSupport;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Welrator.PlcLanguages.PLRegEx;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables
{
    internal static partial class ImplicitConvertTable
    {
        /// <summary>
        /// Creates a fresh, empty pair container from the given ident services.
        /// </summary>
        private static ConvertiblePairDependency NewContainer( IIdentInfo identInfo,
		IIdentFactoryExtensions identFactoryEx)
        {
            return new ConvertiblePairDependency( identInfo, identFactoryEx);
        }
        /// <summary>
        /// Shared lock for the whole static class; every partial file that fills or reads the table
        /// must lock this same object so concurrent callers never see a half-built container.
        /// </summary>
        private static object m_Lock = new object();

        /// <summary>
        /// Sets the cell of rowType and columnType to newPair, replacing a pair the cell held; a missing
        /// row is added, and a read-only row is first copied so the table it came from stays as it is.
        /// </summary>
        internal static void MakeCastTableEntry(TypeClass rowType, TypeClass columnType, ConvertiblePairFactory newPair, IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> convertersByTypes)
        {
            lock (m_Lock)
            {
                if (!convertersByTypes.TryGetValue(rowType, out IDictionary<TypeClass, ConvertiblePairFactory> row))
                {
                    row = new Dictionary<TypeClass, ConvertiblePairFactory>();
                    convertersByTypes.Add(rowType, row);
                }
                else if (row.IsReadOnly)
                {
                    row = new Dictionary<TypeClass, ConvertiblePairFactory>(row);
                    convertersByTypes[rowType] = row;
                }
                row[columnType] = newPair;
            }
        }
    }
}
