/*
 * Builds the operands that the expander emits: indirect accesses through local or instance
 * pointers with a constant or slot offset, area accesses, typed constants (numeric, ANY, pointer,
 * string, char), and temporary local, global and simple accesses. Each helper either passes
 * arguments straight to the IdentFactory of IdentManager or fills a ParserInitInfo for it. Many
 * factory results are checked for null and turned into a PlusExpandException, and some are
 * registered through AddIdentToReleaseList. Negative offsets and sizes are rejected before the
 * cast to uint, so a value like -4 never wraps into a huge unsigned offset.
 */
using System;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.MC7plus;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public partial class PlusExpandBase
    {
        /// <summary>
        /// Creates an indirect access through the callee instance pointer of the runtime type-safe
        /// interface at a fixed offset. The access is always created as granted, and its type
        /// safety follows what IsTypeSafe reports for that area.
        /// </summary>
        private INativeIndirect NewLocalPtrCallInstRtIndirectConstOffset(int relOffset, bool isByteBool)
        {
            // The sign check must come before the cast to uint, which would otherwise turn -1 into
            // 4294967295.
            if (relOffset < 0)
            {
                throw new PlusExpandException("Relative Offset can not be negative.");
            }

            INativeIndirect result = this.IdentManager.IdentFactory.CreateNativeIndirect(LocalPtrCalleeInstRtTypeSafe.RefId, (uint)relOffset, true, PlusExpandUtilities.IsTypeSafe(ParameterArea.RtTypeSafeBlockInterface));

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            // IsByteBool is set after creation because this factory call takes no such argument.
            result.IsByteBool = isByteBool;

            return result;
        }

        /// <summary>
        /// Works like the runtime variant, but uses the callee instance pointer and the type-safety
        /// flag of the non-runtime type-safe interface.
        /// </summary>
        private INativeIndirect NewLocalPtrCallInstNrtIndirectConstOffset(int relOffset, bool isByteBool)
        {
            if (relOffset < 0)
            {
                throw new PlusExpandException("Relative Offset can not be negative.");
            }

            INativeIndirect result = this.IdentManager.IdentFactory.CreateNativeIndirect(LocalPtrCalleeInstNRtTypeSafe.RefId, (uint)relOffset, true, PlusExpandUtilities.IsTypeSafe(ParameterArea.NRtTypeSafeBlockInterface));

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            result.IsByteBool = isByteBool;

            return result;
        }


        /// <summary>
        /// Handles any pointer held in local storage: the pointer's RefId plus a constant offset.
        /// Here the caller supplies the granted and type-safe flags instead of deriving them from
        /// an area.
        /// </summary>
        protected INativeIndirect NewLocalPtrIndirectConstOffset(
            INativeIdent ptr,
            int relOffset,
            bool granted,
            bool typeSafe,
            bool byteBool
            )
        {
            if (relOffset < 0)
            {
                throw new PlusExpandException("Relative Offset can not be negative.");
            }

            if (null == ptr)
            {
                throw new ArgumentNullException("ptr");
            }

            // Only idents located in Local storage are accepted as the pointer, so a global or
            // constant operand is rejected here rather than passed to the factory.
            if (ptr.Location != Location.Local)
            {
                throw new PlusExpandException("Indirect ident is not a pointer.");
            }

            INativeIndirect result = this.IdentManager.IdentFactory.CreateNativeIndirect(ptr.RefId, (uint)relOffset, granted, typeSafe);

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            result.IsByteBool = byteBool;

            return result;
        }


        /// <summary>
        /// Like NewLocalPtrIndirectConstOffset, but the offset comes from another ident at runtime.
        /// That ident's location, scope and number identify it to the factory in place of a fixed
        /// value.
        /// </summary>
        protected INativeIndirect NewLocalPtrIndirectSlotOffset(
            INativeIdent ptr,
            INativeIdent slotOffset,
            bool granted,
            bool typeSafe,
            bool byteBool
            )
        {
            // There is no sign check here because the offset is an operand, not a number. The slot
            // check runs before the pointer checks, so when both are null the PlusExpandException
            // is thrown, not ArgumentNullException.
            if (slotOffset == null)
            {
                throw new PlusExpandException("Relative Offset can not be null.");
            }

            if (ptr == null)
            {
                throw new ArgumentNullException("ptr");
            }

            if (ptr.Location != Location.Local)
            {
                throw new PlusExpandException("Indirect ident is not a pointer.");
            }

            // Number is cast to int for this factory overload, while Location and Scope pass
            // through unchanged.
            INativeIndirect result = this.IdentManager.IdentFactory.CreateNativeIndirect(ptr.RefId, slotOffset.Location, slotOffset.Scope, (int)slotOffset.Number, granted, typeSafe);

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            result.IsByteBool = byteBool;
            return result;
        }


        /// <summary>
        /// Dispatches on the parameter area to one of three builders for an access through the
        /// block's own instance pointer. Any other area value throws, with the area's name in the
        /// message.
        /// </summary>
        protected INativeIndirect NewBlockPtrOwnInstIndirectConstOffset(ParameterArea paramArea, int relOffset, bool isByteBool)
        {
            // Because the sign is checked first, a negative offset is reported as such even when
            // the area is also unsupported.
            if (relOffset < 0)
            {
                throw new PlusExpandException("Relative Offset can not be negative.");
            }

            switch (paramArea)
            {
                case ParameterArea.ClassicBlockInterface:
                    // The classic builder takes no byte-bool flag and always clears IsByteBool, so
                    // isByteBool is dropped for this area.
                    return NewBlockPtrOwnInstClassicIndirectConstOffset(relOffset);
                case ParameterArea.RtTypeSafeBlockInterface:
                    return NewBlockPtrOwnInstRtTypeSafeIndirectConstOffset(relOffset, isByteBool);
                case ParameterArea.NRtTypeSafeBlockInterface:
                    return NewBlockPtrOwnInstNRtTypeSafeIndirectConstOffset(relOffset, isByteBool);
                default:
                    throw new PlusExpandException("Area not allowed: " + paramArea.ToString());
            }
        }
        
        /// <summary>
        /// Here the instance pointer is addressed by scope, number and location rather than by
        /// RefId. The number comes from GetInstancePointerNumber for the classic area, and the
        /// access is created as granted but not type safe.
        /// </summary>
        private INativeIndirect NewBlockPtrOwnInstClassicIndirectConstOffset(int relOffset)
        {
            if (relOffset < 0)
            {
                throw new PlusExpandException("Relative Offset can not be negative.");
            }

            INativeIndirect result = this.IdentManager.IdentFactory.CreateNativeIndirect(OperandScope.Local, PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.ClassicBlockInterface), Location.Local, (uint)relOffset, true, false);

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            result.IsByteBool = false;

            return result;
        }

        /// <summary>
        /// Uses the same construction as the classic builder, but with the pointer number and
        /// type-safety flag of the runtime type-safe area and the caller's byte-bool flag.
        /// </summary>
        private INativeIndirect NewBlockPtrOwnInstRtTypeSafeIndirectConstOffset(int relOffset, bool isByteBool)
        {
            if (relOffset < 0)
            {
                throw new PlusExpandException("Relative Offset can not be negative.");
            }

            INativeIndirect result = this.IdentManager.IdentFactory.CreateNativeIndirect(OperandScope.Local, PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.RtTypeSafeBlockInterface), Location.Local, (uint)relOffset, true, PlusExpandUtilities.IsTypeSafe(ParameterArea.RtTypeSafeBlockInterface));

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            result.IsByteBool = isByteBool;

            return result;
        }

        /// <summary>
        /// Uses the same construction again, with the pointer number and type-safety flag of the
        /// non-runtime type-safe area.
        /// </summary>
        private INativeIndirect NewBlockPtrOwnInstNRtTypeSafeIndirectConstOffset(int relOffset, bool isByteBool)
        {
            if (relOffset < 0)
            {
                throw new PlusExpandException("Relative Offset can not be negative.");
            }

            INativeIndirect result = this.IdentManager.IdentFactory.CreateNativeIndirect(OperandScope.Local, PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.NRtTypeSafeBlockInterface), Location.Local, (uint)relOffset, true, PlusExpandUtilities.IsTypeSafe(ParameterArea.NRtTypeSafeBlockInterface));

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            result.IsByteBool = isByteBool;

            return result;
        }


        /// <summary>
        /// Encodes the area itself as an unsigned constant: the result of EncodeRegular is cast to
        /// a byte and stored in ByteValue, with an empty text and no format options. Unlike the
        /// three-argument overload, this result is not put on the release list.
        /// </summary>
        protected IConstant NewAreaAccess(Area area)
        {
            ParserInitInfo initInfo = new ParserInitInfo();
            initInfo.DataType = TypeClass.Uint;
            initInfo.ByteValue = (byte)area.EncodeRegular();
            initInfo.ConstantFormat = Format.NoFormatOptionSet;
            IConstant result = IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.NoFormatOptionSet);

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return result;
        }


        /// <summary>
        /// Creates an access to a range of an area through the factory cast to
        /// INativeIdentFactoryInternal. That cast throws InvalidCastException if the factory does
        /// not implement the interface.
        /// </summary>
        protected INativeAreaAccess NewAreaAccess(Area area, uint offset, uint length)
        {
            IIdent result = ((INativeIdentFactoryInternal)this.IdentManager.IdentFactory).CreateNativeAreaAccess(area, offset, length);

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            // The ident is put on the release list before the final cast. Because that cast uses
            // as, the method returns null if the created ident is not an INativeAreaAccess.
            AddIdentToReleaseList(result);

            return result as INativeAreaAccess;
        }


        /// <summary>
        /// The value goes into DintVal, and constType tells the factory how to read it; the text is
        /// empty and no format option is set.
        /// </summary>
        protected IConstant NewNativeConstant(TypeClass constType, OperandWidth constWidth, int constValue)
        {
            ParserInitInfo initInfo = new ParserInitInfo();
            initInfo.DataType = constType;
            initInfo.DintVal = constValue;
            initInfo.ConstantFormat = Format.NoFormatOptionSet;
            IConstant result = IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.NoFormatOptionSet);

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }

            return result;
        }


        /// <summary>
        /// Reuses the int overload by reinterpreting the bits. With the default unchecked
        /// conversion, 4294967295 arrives in DintVal as -1, keeping the same 32-bit pattern.
        /// </summary>
        protected IConstant NewNativeConstant(TypeClass constType, OperandWidth constWidth, uint constValue)
        {
            return NewNativeConstant(constType, constWidth, (int)constValue);
        }


        /// <summary>
        /// 64-bit values go into Value64 instead of DintVal. The cast to ulong keeps the bit
        /// pattern, so -1 is stored as 0xFFFFFFFFFFFFFFFF.
        /// </summary>
        protected IConstant NewNativeConstant(TypeClass constType, OperandWidth constWidth, long constValue)
        {
            ParserInitInfo initInfo = new ParserInitInfo();
            initInfo.DataType = constType;
            initInfo.Value64 = (ulong)constValue;
            initInfo.ConstantFormat = Format.NoFormatOptionSet;
            IConstant result = IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.NoFormatOptionSet);

            if (null == result)
            {
                throw new PlusExpandException("Native ident can not be null");
            }

            return result;
        }


        /// <summary>
        /// GetAny builds the S7Any from the actual parameter using the calling block's language,
        /// and the constant is formatted in S7 ANY syntax.
        /// </summary>
        protected IConstant NewAnyConstant(ActualAccessInfo anyParameter)
        {
            S7Any anyValue = PlusExpandUtilities.GetAny(anyParameter, GetProgrammingLanguage());

            ParserInitInfo initInfo = new ParserInitInfo();
            initInfo.AnyVal = anyValue;
            initInfo.DataType = TypeClass.Any;
            initInfo.ConstantFormat = Format.S7AnySyntax;
            IConstant result = IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.NoFormatOptionSet);
            return result;
        }

        protected Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage GetProgrammingLanguage()
        {
            // Caller must be an IBlockBase; otherwise this cast throws InvalidCastException.
            return ((Siemens.Welrator.PlcLanguages.BlockLogic.IBlockBase)Caller).Language;
        }

        /// <summary>
        /// Returns a new ANY constant only when the pointer bits get rewritten. In every other
        /// case, including constants that are not ANY, the same instance is returned, so callers
        /// must not rely on getting a separate object.
        /// </summary>
        protected IConstant NewAnyConstantWithAreaLChangedToAreaV(IConstant actualConstant)
        {
            if (actualConstant == null)
            {
                throw new ArgumentNullException("actualConstant");
            }

            if (actualConstant.ConstantValue.DataType == TypeClass.Any)
            {
                S7Any any = actualConstant.ConstantValue.AnyVal;

                // The test passes only when both bits of mask 0x06000000 are set; the three-bit
                // field under 0x07000000 is then forced to all ones. For example, 0x86000010
                // becomes 0x87000010, while 0x84000010 fails the test and is left unchanged.
                if ((any.pointer_val.Ptr & 0x06000000) == 0x06000000)
                {
                    S7Any newAny = any;
                    newAny.pointer_val.Ptr = (newAny.pointer_val.Ptr & ~(0x07000000u)) | 0x07000000u;

                    ParserInitInfo newInitInfo = new ParserInitInfo();
                    newInitInfo.AnyVal = newAny;
                    newInitInfo.DataType = TypeClass.Any;
                    newInitInfo.ConstantFormat = Format.S7AnySyntax;
                    IConstant replacementConstant = IdentManager.IdentFactory.CreateConstant(null, string.Empty, newInitInfo, FormatFlags.NoFormatOptionSet);
                    return replacementConstant;
                }
            }
            return actualConstant;
        }


        /// <summary>
        /// Turns an AReference constant into a pointer constant: its DwordVal becomes Ptr with DB
        /// number 0, and the same bit rewrite as for ANY constants is applied. The result is
        /// formatted as single hex digits.
        /// </summary>
        protected IConstant NewPointerFromARef(IConstant aref)
        {
            if (null == aref)
            {
                throw new ArgumentNullException("aref");
            }

            if (aref.Type.TypeClass != TypeClass.AReference)
            {
                throw new PlusExpandException("Constant is not Aref.");
            }

            S7Pointer result = new S7Pointer();
            result.DbNumber = 0;
            result.Ptr = aref.ConstantValue.DwordVal;
            // For example, DwordVal 0x06000004 becomes 0x07000004, while values without both
            // 0x06000000 bits pass through unchanged.
            if ((result.Ptr & 0x06000000) == 0x06000000)
            {
                result.Ptr = ((result.Ptr & ~0x07000000u) | 0x07000000u);
            }

            ParserInitInfo initInfo = new ParserInitInfo();
            initInfo.PointerVal = result;
            initInfo.DataType = TypeClass.Pointer;
            initInfo.ConstantFormat = Format.SingleHexDigits;
            IConstant replacementConstant = IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.NoFormatOptionSet);
            return replacementConstant;
        }

        /// <summary>
        /// Uses a freshly constructed S7Pointer, with no field assigned, as the null pointer value,
        /// formatted like every other pointer constant here.
        /// </summary>
        protected IConstant NewNullPointer()
        {
            S7Pointer result = new S7Pointer();

            ParserInitInfo initInfo = new ParserInitInfo();
            initInfo.PointerVal = result;
            initInfo.DataType = TypeClass.Pointer;
            initInfo.ConstantFormat = Format.SingleHexDigits;
            IConstant nullPointer = IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.NoFormatOptionSet);
            return nullPointer;
        }


        /// <summary>
        /// Uses IdentManager.CreateInitInfo rather than a new ParserInitInfo, and passes the init
        /// info's ValueString as the constant's text instead of an empty string.
        /// </summary>
        protected IConstant NewStringConstant(TypeClass stringType, byte[] stringBytes)
        {
            var initInfo = this.IdentManager.CreateInitInfo();

            initInfo.DataType = stringType;
            initInfo.StringVal = stringBytes;

            return this.IdentManager.IdentFactory.CreateConstant(null, initInfo.ValueString, initInfo);
        }


        /// <summary>
        /// Built exactly like NewStringConstant, so only the charType passed in makes the result
        /// differ.
        /// </summary>
        protected IConstant NewCharConstant(TypeClass charType, byte[] stringBytes)
        {
            var initInfo = this.IdentManager.CreateInitInfo();

            initInfo.DataType = charType;
            initInfo.StringVal = stringBytes;

            return this.IdentManager.IdentFactory.CreateConstant(null, initInfo.ValueString, initInfo);
        }


        /// <summary>
        /// GetMRef fills the pointer from the actual parameter. Its return value replaces the fresh
        /// S7Pointer, which serves only as the starting value.
        /// </summary>
        protected IConstant NewMRefConstant(ActualAccessInfo mrefParameter)
        {
            S7Pointer result = new S7Pointer();
            result = PlusExpandUtilities.GetMRef(mrefParameter, result);

            ParserInitInfo initInfo = new ParserInitInfo();
            initInfo.PointerVal = result;
            initInfo.DataType = TypeClass.Pointer;
            initInfo.ConstantFormat = Format.SingleHexDigits;
            IConstant mref = IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.NoFormatOptionSet);
            return mref;
        }


        /// <summary>
        /// Allocates a temporary on the local stack storage that matches paramArea. The bit size is
        /// checked before the cast to uint, 0 is passed as the third factory argument, and the
        /// access goes on the release list.
        /// </summary>
        protected IInterfaceAccess NewTempLocal(ParameterArea paramArea, ISplSwType softwareType, int bitSize)
        {
            if (bitSize < 0)
            {
                throw new PlusExpandException("Bitsize can not be negative.");
            }

            LocalStackStorageType target = paramArea.ToLocalStackStorage();

            IInterfaceAccess result = IdentManager.IdentFactory.CreateLStackAccess(softwareType, (uint)bitSize, 0, target);
            AddIdentToReleaseList(result);
            return result;
        }


        /// <summary>
        /// Derives both the software type and the size from the type class, so the temporary is
        /// always as wide as TypeToBitsize reports for that type.
        /// </summary>
        protected IInterfaceAccess NewTempLocal(ParameterArea paramArea, TypeClass type)
        {
            var softwareType = type.AsOperandSoftwareType();
            return NewTempLocal(paramArea, softwareType, (int)type.TypeToBitsize());
        }


        /// <summary>
        /// Reserves a 96-bit temporary of the user-defined type named SymbolInformationLink,
        /// passing 32 where NewTempLocal passes 0. This access is not added to the release list.
        /// </summary>
        protected IInterfaceAccess NewTempLocal_SymbolInformationLink(ParameterArea paramArea)
        {
            LocalStackStorageType target = paramArea.ToLocalStackStorage();
            var softwareType = SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.UdefTObj, 0, "SymbolInformationLink");
            IInterfaceAccess result = IdentManager.IdentFactory.CreateLStackAccess(softwareType, 96, 32, target);

            return result;
        }


        /// <summary>
        /// Creates a byte-wide access into data block dbNo at the given offset. The offset defaults
        /// to 0 and has no sign check before it is cast to uint.
        /// </summary>
        protected IIdent NewTempGlobal(int dbNo, ParameterArea dbArea, int offset = 0)
        {
            IIdent result = IdentManager.IdentFactory.CreateGlobalAccess(dbNo, (uint)offset, OperandWidth.Byte, dbArea);

            return result;
        }


        /// <summary>
        /// Same as the byte-wide overload but with an explicit width; offset has no default value
        /// here.
        /// </summary>
        protected IIdent NewTempGlobal(int dbNo, ParameterArea dbArea, OperandWidth width, int offset)
        {
            IIdent result = IdentManager.IdentFactory.CreateGlobalAccess(dbNo, (uint)offset, width, dbArea);

            return result;
        }


        /// <summary>
        /// Creates an unnamed simple access straight from range, offset, width and modifier. It
        /// adds no null check and no release-list entry.
        /// </summary>
        protected ISimpleAccess NewTempSimple(OperandRange range, OperandWidth width, uint offset, SimpleAccessModifier accessModifier)
        {
            ISimpleAccess result = IdentManager.IdentFactory.CreateSimpleAccess(null, range, offset, width, accessModifier);
            return result;
        }
    }
}
