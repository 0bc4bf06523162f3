/*
 * Builds the lists of element types offered for an array data block, from three sources: user data
 * types found in the PLC, a fixed set of elementary types, and system types looked up in the PLC
 * library. Each entry is wrapped in an ArrayDBTypeInfo holding a display name and the internal
 * name used to refer to the type. User data types and elementary types come back sorted by display
 * name. System types keep the order of their source array, and because RetrieveSystemTypes is an
 * iterator, its library lookups run only when the caller enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Blocks.DOL;
using Siemens.Welrator.PlcLanguages.Internal;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.Base.Utilities;


namespace Siemens.Welrator.Lang.BlockHandling.UI.NewBlock.Provider
{
    internal sealed class ArrayDBTypeInfo
    {
        /// <summary>
        /// For an elementary type, the display name and the internal name are the same string: the
        /// TypeClass rendered by OperandTypeUtilites.AsString.
        /// </summary>
        public ArrayDBTypeInfo(TypeClass typeClass) { DisplayName = InternalName = OperandTypeUtilites.AsString(typeClass); }
        public ArrayDBTypeInfo(IIECPLObject iecplObject)
        {
            IecplObject = iecplObject;
            DisplayName = InternalName = iecplObject.Name;

            // Objects that come from a library keep their plain name and also expose their header.
            // All other objects keep the plain name for display but get the quoted form from
            // QuoteBlockName as their internal name.
            if (iecplObject.PlcLibraryInfo != null)
                LibraryHeader = iecplObject.Header;
            else
                InternalName = TypeDataUtilities.QuoteBlockName(InternalName);
        }

        public string DisplayName { get; }
        public string InternalName { get; }
        public IBlockHeader LibraryHeader { get; }
        public IIECPLObject IecplObject { get; }
        public override string ToString() => DisplayName;
    }

    internal sealed class ArrayDBTypesProvider
    {
        public ArrayDBTypesProvider(VELVOTROInfo plc) { PLC = plc; }

        public VELVOTROInfo PLC { get; }

        public IEnumerable<ArrayDBTypeInfo> RetrieveUserDataTypes(Func<ICoreObject, bool> isAccessibleSwObject)
        {
            var types = new List<ArrayDBTypeInfo>(16);

            List<IIECPLObject> userDataObjects = PLC.Lookup.FindBlocksByAddress(
                BlockClass.UserDataType,
                -1);

            foreach (IIECPLObject ecplObject in userDataObjects)
            {
                // Parameter user data types are never offered as array elements, whatever the
                // filter returns.
                if (ecplObject.Kind == BlockKind.UDT_Parameter)
                {
                    continue;
                }

                // A null filter accepts every remaining user data type. Otherwise the filter
                // decides by the object's core object.
                if ((isAccessibleSwObject != null)
                 && (!isAccessibleSwObject(ecplObject.CoreObject)))
                {
                    continue;
                }

                types.Add(new ArrayDBTypeInfo(ecplObject));
            }

            // Sorting uses the unquoted display name, so quoting the internal name does not change
            // the order. The OrderBy runs lazily, when the caller enumerates the result.
            return types.OrderBy(a => a.DisplayName);
        }

        public IEnumerable<ArrayDBTypeInfo> RetrieveBasicTypes()
        {
            TypeClass[] basicTypes = new TypeClass[] {
                    TypeClass.Bool,
                    TypeClass.Byte,
                    TypeClass.Char,
                    TypeClass.Date,
                    TypeClass.DateTime,
                    TypeClass.DInt,
                    TypeClass.DWord,
                    TypeClass.Int,
                    TypeClass.LDT,
                    TypeClass.LInt,
                    TypeClass.LReal,
                    TypeClass.LTime,
                    TypeClass.LTimeOfDay,
                    TypeClass.LWord,
                    TypeClass.Real,
                    TypeClass.SInt,
                    TypeClass.String,
                    TypeClass.S5Time,
                    TypeClass.Time,
                    TypeClass.TimeOfDay,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.ULInt,
                    TypeClass.USInt,
                    TypeClass.WChar,
                    TypeClass.WString,
                    TypeClass.Word,
            };

            // The result is sorted alphabetically by display name, so the order of the array above
            // does not affect the output.
            return basicTypes.Select(a => new ArrayDBTypeInfo(a)).OrderBy(a => a.DisplayName);
        }

        public IEnumerable<ArrayDBTypeInfo> RetrieveSystemTypes()
        {
            var libAccess = PLC.PlcLibrary;

            var types = new TypeClass[] { TypeClass.Event, TypeClass.Pointer, TypeClass.Variant, TypeClass.HwAny, TypeClass.HwDevice, TypeClass.HwIo, TypeClass.IecTimer, TypeClass.HwObject, TypeClass.HwSubModule, TypeClass.HwPort, TypeClass.HwInterface };
            foreach (var typeClass in types)
            {
                // If the PLC has no library, or a type is not found in it, that type is skipped
                // and nothing is yielded for it. The entry is built from the element's
                // ConcretePart.
                var element = libAccess?.LookupInLibrary(typeClass, LookupOption.AccessReadOnly);
                if (element != null)
                    yield return new ArrayDBTypeInfo(element.ConcretePart);
            }
        }
    }
}
