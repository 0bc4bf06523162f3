using System.Collections.Generic;
using System.Collections.ObjectModel;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables
{
    internal static partial class ImplicitConvertTable
    {
        private static IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> s_ConvertersByTypes;

        /// <summary>
        /// Gets the implicit convert table: the cells of the ladder compiler's implicit table
        /// (ValueConvert), each factory making its pair on a new dependency container of the
        /// caller's ident services. It is built once; the outer map and the rows are read-only, so
        /// a language table that adds pairs copies them first.
        /// </summary>
        internal static IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetTable()
        {
            lock (m_Lock)
            {
                if (s_ConvertersByTypes == null)
                {
                    var table = new Dictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>>();
                    foreach (KeyValuePair<TypeClass, TypeClass> cell in ValueConvert.GetCastXlsImplicitConversionImplementationTable(new CellsOnlyDependency()).Keys)
                    {
                        TypeClass srcType = cell.Key;
                        TypeClass destType = cell.Value;
                        MakeCastTableEntry(srcType, destType, delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
                        {
                            return ValueConvert.GetCastXlsImplicitConversionImplementationTable(NewContainer(identInfo, identFactoryEx)).GetValue(srcType, destType);
                        }, table);
                    }
                    var rows = new Dictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>>();
                    foreach (KeyValuePair<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> row in table)
                    {
                        rows.Add(row.Key, new ReadOnlyDictionary<TypeClass, ConvertiblePairFactory>(row.Value));
                    }
                    s_ConvertersByTypes = new ReadOnlyDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>>(rows);
                }
                return s_ConvertersByTypes;
            }
        }

        /// <summary>
        /// Dependency of the table that is built only to read which cells it has; its pairs are
        /// never asked to generate, but some read the stateless ident info when they are made.
        /// </summary>
        private class CellsOnlyDependency : IConvertiblePairDependency
        {
            public IIdentInfo IdentInfo
            {
                get { return new Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.IdentInfoAdapter(); }
            }

            public IIdentFactoryExtensions IdentFactoryExtensions
            {
                get { return null; }
            }
        }
    }
}
