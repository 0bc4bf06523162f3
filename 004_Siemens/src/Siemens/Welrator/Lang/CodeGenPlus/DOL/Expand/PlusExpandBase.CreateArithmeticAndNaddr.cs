/*
 * Protected builders on PlusExpandBase that each turn one PlusOperator into a plus statement
 * through NewPlusStatement. Operands go into an IIdent array with the destination first and the
 * sources after it, and type classes go through TypeArray or are null for untyped operators.
 * Integer arguments are wrapped as native constants before they become operands. The NADDR
 * builders require their pointer idents to sit in the POINTER image region and throw
 * PlusExpandException otherwise. CreateDB_Temp_NADDR_DIRECT_GRANT chooses how to get a pointer
 * from the kind of operand, reusing local pointers cached in AddressManager and registering new
 * init statements with ExpandedLinkList.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.DOLExternal.Model;
using Siemens.Welrator.Lang.PLInterface.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using ISimpleAccess = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
using NativeTypeSystemSize = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.NativeTypeSystemSize;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public partial class PlusExpandBase
    {
        /// <summary>
        /// Operands are ordered as slot, access pointer, dimension, member size and index, with
        /// dimension and memberSize wrapped as Int32 constants. The single type entry is the index
        /// type after HWOperandTypeMapping.HWTypeToBaseType maps it to its base type.
        /// </summary>
        protected IPlusStatement CreateOFFSET_FOR_INDEX_CHECK(INativeIdent offsetSlot, INativeIdent accessPointer,
            int dimension, int memberSize, TypeClass indexType, IIdent indexIdent)
        {
            var operands = new IIdent[]
            {
                offsetSlot, accessPointer,
                NewNativeConstant(NativeTypeSystemOffsets.Int32, NativeTypeSystemSize.INT32, dimension), 
                NewNativeConstant(NativeTypeSystemOffsets.Int32, NativeTypeSystemSize.INT32, memberSize),  
                indexIdent
            };
            return NewPlusStatement(PlusOperator.OFFSET_FOR_INDEX_CHECK,
                TypeArray(HWOperandTypeMapping.HWTypeToBaseType(indexType)), operands);
        }


        /// <summary>
        /// Operands are the count destination, the access pointer and the dimension as an Int32
        /// constant. No type array is passed, so the statement is untyped.
        /// </summary>
        protected IPlusStatement CreateREMAINING_ELEMENTS(INativeIdent count, INativeIdent accessPointer,
            int dimension)
        {
            var operands = new IIdent[]
            {
               count,
               accessPointer,
               NewNativeConstant(NativeTypeSystemOffsets.Int32, NativeTypeSystemSize.INT32, dimension), 
            };
            return NewPlusStatement(PlusOperator.REMAINING_ELEMENTS, null, operands);
        }
        
        /// <summary>
        /// Same operand layout as CreateREMAINING_ELEMENTS but emits REMAINING_ELEMENTS_BOOL, so
        /// the caller decides which variant fits the element type.
        /// </summary>
        protected IPlusStatement CreateREMAINING_ELEMENTS_BOOL(INativeIdent count, INativeIdent accessPointer, int dimension)
        {
            var operands = new IIdent[]
            {
                count,
                accessPointer,
                 NewNativeConstant(NativeTypeSystemOffsets.Int32, NativeTypeSystemSize.INT32, dimension)
            };
            return NewPlusStatement(PlusOperator.REMAINING_ELEMENTS_BOOL, null, operands);
        }

        /// <summary>
        /// The count becomes a UInt constant here, while the dimension constants in the other array
        /// builders are Int32.
        /// </summary>
        protected IPlusStatement CreateSET_BOUNDS(INativeIdent accessPointer,int count, IIdent bounds)
        {
            var operands = new IIdent[]
            {
                accessPointer, 
                NewNativeConstant(NativeTypeSystemOffsets.UInt, NativeTypeSystemSize.UINT, count), 
                bounds
            };
            return NewPlusStatement(PlusOperator.SET_BOUNDS, null, operands);
        }


        /// <summary>
        /// One type class covers the destination and both sources, so the caller must convert the
        /// operands to a common type first.
        /// </summary>
        protected IPlusStatement CreateMUL(TypeClass type, IIdent dest, IIdent src1, IIdent src2)
        {
            var operands = new IIdent[]
            {
                dest, src1, src2
            };
            var types = TypeArray(type);
            return NewPlusStatement(PlusOperator.__MUL, types, operands);
        }

        /// <summary>
        /// The type array lists the destination type and then the source type, in the same order as
        /// the operands.
        /// </summary>
        protected IPlusStatement CreateConvert(TypeClass dest_type, IIdent dest, TypeClass src_type, IIdent src)
        {
            var operands = new IIdent[]
            {
                dest, src
            };
            var types = TypeArray(dest_type, src_type);
            return NewPlusStatement(PlusOperator.CONVERT, types, operands);
        }

        /// <summary>
        /// The byte count is widened to int for the Byte constant, so shift amounts are limited to
        /// 0–255. The second type entry, Byte, describes that count operand.
        /// </summary>
        protected IPlusStatement CreateSL(TypeClass elemt_type, IIdent dest, IIdent src, byte count)
        {
            var operands = new IIdent[]
            {
                dest, src, NewNativeConstant(TypeClass.Byte, NativeTypeSystemSize.BYTE, (int) count)
            };
            var types = TypeArray(elemt_type, TypeClass.Byte);
            return NewPlusStatement(PlusOperator.__SL, types, operands);
        }


        /// <summary>
        /// Built like CreateConvert: two operands, and types in destination-then-source order.
        /// </summary>
        protected IPlusStatement CreateMOVE_ENDIAN(TypeClass destType, IIdent dest, TypeClass srcType, IIdent src)
        {
            var operands = new IIdent[]
            {
                dest, src
            };
            var types = TypeArray(destType, srcType);
            return NewPlusStatement(PlusOperator.MOVE_ENDIAN, types, operands);
        }

        /// <summary>
        /// Like CreateMUL: one shared type class for dest, src1 and src2.
        /// </summary>
        protected IPlusStatement CreateADD(TypeClass type, IIdent dest, IIdent src1, IIdent src2)
        {
            var operands = new IIdent[]
            {
                dest, src1, src2
            };
            var types = TypeArray(type);
            return NewPlusStatement(PlusOperator.__ADD, types, operands);
        }

        /// <summary>
        /// Like CreateADD, with the same operand order and a single shared type.
        /// </summary>
        protected IPlusStatement CreateOR(TypeClass type, IIdent dest, IIdent src1, IIdent src2)
        {
            var operands = new IIdent[]
            {
                dest, src1, src2
            };
            var types = TypeArray(type);
            return NewPlusStatement(PlusOperator.__OR, types, operands);
        }

        /// <summary>
        /// The destination comes first, followed by the area and offset parts it is built from.
        /// CreateSPLIT_AREF does the reverse, with its two destinations before the source.
        /// </summary>
        protected IPlusStatement CreateCOMBINE_AREF(INativeIdent dest, INativeIdent area, INativeIdent offset)
        {
            var operands = new IIdent[]
            {
                dest, area,  offset
            };
            return NewPlusStatement(PlusOperator.COMBINE_AREF, null, operands);
        }
        /// <summary>
        /// The two destinations receive the area and offset parts of src. The statement is untyped.
        /// </summary>
        protected IPlusStatement CreateSPLIT_AREF(INativeIdent destArea, INativeIdent destOffset, INativeIdent src)
        {
            var operands = new IIdent[]
            {
                destArea, destOffset, src
            };
            return NewPlusStatement(PlusOperator.SPLIT_AREF, null, operands);
        }
        
        /// <summary>
        /// This untyped two-operand statement has the same shape as CreateMOVE_AREA and differs
        /// only in its operator.
        /// </summary>
        protected IPlusStatement CreateMOVE_OFFSET(IIdent dest, IIdent src)
        {
            var operands = new IIdent[]
            {
                dest, src
            };
            return NewPlusStatement(PlusOperator.MOVE_OFFSET, null, operands);
        }

        protected IPlusStatement CreateMOVE_AREA(IIdent dest, IIdent src)
        {
            var operands = new IIdent[]
            {
                dest, src
            };
            return NewPlusStatement(PlusOperator.MOVE_AREA, null, operands);
        }

        /// <summary>
        /// The null checks run before the Location check, so a missing pointer raises
        /// ArgumentNullException and not a NullReferenceException. Both pointers must be in the
        /// POINTER region. len becomes a DWord constant of IntSize and leads the operand list,
        /// followed by callPtr, localPtr and src.
        /// </summary>
        protected IPlusStatement CreateNADDR_INSTANCE_DIRECT(int len, INativeIdent callPtr, INativeIdent localPtr,
            IIdent src)
        {
            if (callPtr == null) throw new ArgumentNullException("callPtr");
            if (localPtr == null) throw new ArgumentNullException("localPtr");

            var tmpptr = callPtr;
            if (tmpptr.Location != IMAGE_MASK.POINTER || localPtr.Location != IMAGE_MASK.POINTER)
            {
                throw new PlusExpandException("Not a pointer.");
            }

            var len_c = NewNativeConstant(
                NativeTypeSystemOffsets.DWord,
                NativeTypeSystemSize.IntSize,
                len
            );


            var operands = new IIdent[]
            {
                len_c,
                callPtr,
                localPtr,
                src
            };
            return NewPlusStatement(PlusOperator.NADDR_INSTANCE_DIRECT, null, operands
            );
        }

        /// <summary>
        /// All three pointers must be in the POINTER region. Both len and the unsigned offset
        /// become DWord constants of IntSize and come before the pointers.
        /// </summary>
        protected IPlusStatement CreateNADDR_INSTANCE(int len, uint offset, INativeIdent callPtr, INativeIdent localPtr,
            INativeIdent blockPtr)
        {
            if (callPtr == null) throw new ArgumentNullException("callPtr");
            if (localPtr == null) throw new ArgumentNullException("localPtr");
            if (blockPtr == null) throw new ArgumentNullException("blockPtr");

            var tmpptr = callPtr;
            if (tmpptr.Location != IMAGE_MASK.POINTER ||
                localPtr.Location != IMAGE_MASK.POINTER ||
                blockPtr.Location != IMAGE_MASK.POINTER)
            {
                throw new PlusExpandException("Not a pointer.");
            }

            var len_c = NewNativeConstant(
                NativeTypeSystemOffsets.DWord,
                NativeTypeSystemSize.IntSize,
                len
            );

            var offset_c = NewNativeConstant(
                NativeTypeSystemOffsets.DWord,
                NativeTypeSystemSize.IntSize,
                offset
            );

            var operands = new IIdent[]
            {
                len_c,
                offset_c,
                callPtr,
                localPtr,
                blockPtr
            };
            return NewPlusStatement(PlusOperator.NADDR_INSTANCE, null, operands
            );
        }

        /// <summary>
        /// ptr must be in the POINTER region. len becomes a DWord constant and is the first of
        /// three operands, followed by ptr and src.
        /// </summary>
        protected IPlusStatement CreateNADDR_DIRECT_GRANT(bool write, int len, INativeIdent ptr, IIdent src)
        {
            if (ptr == null) throw new ArgumentNullException("ptr");

            var tmpptr = ptr;
            if (tmpptr.Location != IMAGE_MASK.POINTER)
            {
                throw new PlusExpandException("Not a pointer.");
            }

            var len_c = NewNativeConstant(
                NativeTypeSystemOffsets.DWord,
                NativeTypeSystemSize.IntSize,
                len
            );

            // A write grant uses the overload that carries OperationFlag.Write. A read grant uses
            // the overload without a flag argument.
            if (write)
            {
                return NewPlusStatement(
                    PlusOperator.NADDR_DIRECT_GRANT,
                    OperationFlag.Write,
                    null,
                    len_c, ptr, src
                );
            }

            return NewPlusStatement(
                PlusOperator.NADDR_DIRECT_GRANT,
                null,
                new IIdent[] { len_c, ptr, src }
            );
        }

        /// <summary>
        /// There is no length operand here, unlike CreateNADDR_DIRECT_GRANT. Only the pointer and
        /// the source are passed, after the same POINTER-region check.
        /// </summary>
        protected IPlusStatement CreateNADDR_DIRECT(INativeIdent ptr, IIdent src)
        {
            if (ptr == null) throw new ArgumentNullException("ptr");

            var tmpptr = ptr;
            if (tmpptr.Location != IMAGE_MASK.POINTER)
            {
                throw new PlusExpandException("Not a pointer.");
            }

            return NewPlusStatement(PlusOperator.NADDR_DIRECT, null, new IIdent[] { ptr, src });
        }


        /// <summary>
        /// Neither ident is checked. A read maps to OperationFlag.Undef, and a write maps to
        /// OperationFlag.Write.
        /// </summary>
        protected IPlusStatement CreateNADDR_ANY(bool write, IIdent dest_ptr, IIdent src_ptr)
        {
            var flag = write ? OperationFlag.Write : OperationFlag.Undef;
            return NewPlusStatement(
                PlusOperator.NADDR_ANY,
                flag,
                null,
                dest_ptr, src_ptr
            );
        }

        /// <summary>
        /// Returns a statement only on the uncached paths: the global path with cacheInit false,
        /// the struct path and the parameter path. On cached paths, result stays null and any new
        /// init goes to ExpandedLinkList. The out retIdent always receives the pointer, wrapped as
        /// an indirect pointer when dereference is set.
        /// </summary>
        protected IPlusStatement CreateDB_Temp_NADDR_DIRECT_GRANT(bool write, int len, bool dereference,
            ActualAccessInfo actualParameter, out IIdent retIdent, bool usedCopyInAndOut = false,bool cacheInit=true)
        {
            if (actualParameter == null) throw new ArgumentNullException("actualParameter");
            var area = actualParameter.ParameterArea;
            INativeIdent ptr = null;
            IPlusStatement init = null;
            IPlusStatement result = null;
            // offset comes from the actual parameter and is applied only when dereference is true.
            // The struct and parameter branches reset it to 0.
            IIdent dest = null; var offset = actualParameter.GetOffset();
            var src = actualParameter.Operand;

            // For a symbolic (non-absolute) global access, the DB number is taken from the DB
            // block that IdentManager returns for DBRefID, not from src2.DBNumber.
            if (src is IGlobalAccess)
            {
                var src2 = (src as IGlobalAccess);
                var dbNo = src2.DBNumber;
                IDBBlock unknownDB = null;
                if (!(src is IAbsoluteGlobalAccess))
                {
                    unknownDB = IdentManager.Get(src2.DBRefID) as IDBBlock;
                    dbNo = unknownDB.Number;
                }

                // Because the || short-circuits, cacheInit false skips the AddressManager lookup
                // entirely, so the cache is neither read nor updated. With cacheInit true, a hit
                // leaves ptr set and skips this whole block.
                if (!cacheInit ||((ptr =  AddressManager.GetAndUpdateLocalPtrForDB(dbNo,(int)src2.AbsOffset,len,write,area)) == null))
                {
                    
                    // The caching path gets a copy-in/out pointer (argument true). The uncached
                    // path gets a plain local pointer.
                    ptr = cacheInit?NewLocalPointerCopyInOut(true):NewLocalPointer();
                    // The temp global starts at offset 0 in the DB. The uncached grant below is
                    // therefore sized from AbsOffset + len, so it reaches from the start of the DB
                    // to the end of the accessed data.
                    dest = NewTempGlobal(dbNo, area, 0);
                    if (!cacheInit)
                    {
                        init = CreateNADDR_DIRECT_GRANT(
                            write,
                            PlusExpandUtilities.CalcSizeInBytes((int)src2.AbsOffset + len),
                            ptr,
                            dest
                        );  
                    }
                    else
                    {
                        // The cached init is built with a null length operand, unlike the uncached
                        // grant above, which carries an explicit byte size.
                        init = NewPlusStatement(
                            PlusOperator.NADDR_DIRECT_GRANT,
                            write ? OperationFlag.Write : 0,
                            null,
                            null, ptr, dest
                        );

                    }

                    // A cached init is stored under the DB number, offset, length, write flag and
                    // area, and registered once with ExpandedLinkList. Only an uncached init is
                    // returned to the caller.
                    if (cacheInit)
                    {
                        AddressManager.SetStmntAndLocalPtrForDB(dbNo, (int)src2.AbsOffset, len,write,area,ptr,init);
                        ExpandedLinkList.AddPStmntInitPtr(init);
                    }
                    else
                    {
                        result = init;
                    }
                }
            }
            else if (src is ISimpleAccess && PlusExpandUtilities.IsStruct(src.Type.TypeClass))
            {
                // Struct simple accesses get a fresh pointer granted directly on the operand and
                // sized from len alone, with no cache involved. This branch is tested before the
                // Temporary branch, so a temporary struct ends up here.
                if (usedCopyInAndOut)
                {
                    ptr = NewLocalPointerCopyInOut(false);
                }
                else
                {
                    ptr = NewLocalPointer();
                }

                result = CreateNADDR_DIRECT_GRANT(
                    write,
                    PlusExpandUtilities.CalcSizeInBytes(len),
                    ptr,
                    src
                );

                offset = 0; // no pointer access necessary
            }

            // this is no cached case, because there are no fixed FPAR pointers
            else if (src is IInterfaceAccess && (src as IInterfaceAccess).Section == Section.Parameter)
            {
                // Like the struct branch, but the grant targets the parameter access.
                var fpar = src as IInterfaceAccess;
                if (usedCopyInAndOut)
                {
                    ptr = NewLocalPointerCopyInOut(false);
                }
                else
                {
                    ptr = NewLocalPointer();
                }

                result = CreateNADDR_DIRECT_GRANT(
                    write,
                    PlusExpandUtilities.CalcSizeInBytes(len),
                    ptr,
                    fpar
                );

                // offset is cleared, so a later dereference adds no offset to the freshly granted
                // pointer.
                offset = 0;
            }
            else if (src is ISimpleAccess && ((ISimpleAccess) src).Range == OperandRange.Temporary)
            {
                // Temporary accesses use a separate cache keyed by absolute offset, length, write
                // flag and area.
                var temp = src as ISimpleAccess;
                // On a miss, the grant target is an interface access with a null section, offset 0
                // and bit width in the requested area. The init is cached and registered, and
                // result stays null.
                if ((ptr = AddressManager.GeAndUpdatetTempLocalPtr((int)temp.AbsOffset,len,write,area)) == null)
                {
                    ptr = NewLocalPointerCopyInOut(true);
                    dest = IdentManager.IdentFactory.CreateInterfaceAccess(null, 0u, OperandWidth.Bit, area);
                    init = NewPlusStatement(
                        PlusOperator.NADDR_DIRECT_GRANT,
                        write ? OperationFlag.Write : 0,
                        null,
                        null, ptr, dest
                    );
                    AddressManager.SetStmntAndTempLocalPtr((int)temp.AbsOffset, len, write, area,ptr, init);
                    ExpandedLinkList.AddPStmntInitPtr(init);
                }
            }
            else if (src is IAufDBBlock)
            {
                // The operand is tested as IAufDBBlock but used through IDBBlock. The cache key
                // uses the actual parameter's offset rather than an absolute offset from the
                // operand.
                var dbAccess = src as IDBBlock;
                if ((ptr =  AddressManager.GetAndUpdateLocalPtrForDB(dbAccess.Number,offset,len,write,area)) == null)
                {
                    ptr = NewLocalPointerCopyInOut(true);
                    dest = NewTempGlobal(dbAccess.Number, area, 0);
                    init = NewPlusStatement(
                        PlusOperator.NADDR_DIRECT_GRANT,
                        write ? OperationFlag.Write : 0,
                        null,
                        null, ptr, dest
                    );
                    AddressManager.SetStmntAndLocalPtrForDB(dbAccess.Number, offset, len, write, area, ptr, init);
                    ExpandedLinkList.AddPStmntInitPtr(init);
                }
            }
            else
            {
                // Any other kind of operand is rejected here, before any pointer is returned.
                throw new PlusExpandException("Ident not allowed: " + src.ToString());
            }

            // The indirect pointer applies offset as a constant and takes the type-safe and
            // byte-bool flags from the actual parameter.
            if (dereference)
            {
                ptr = NewLocalPtrIndirectConstOffset(ptr,offset,true,actualParameter.IsTypeSafe, actualParameter.IsByteBool);
            }

            // retIdent is set even when result is null. Callers must take the pointer from
            // retIdent and must not rely on the return value for the init.
            retIdent = ptr;
            return result;
        }

        /// <summary>
        /// Only the DB, LocalpointerIndirect, Function and MultiInstance areas are accepted. Any
        /// other area throws before a statement is built.
        /// </summary>
        protected IPlusStatement CreateNADDR_GRANT(
            bool write,
            int len,
            IIdent ptr,
            IIdent dbNo,
            Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area area,
            IIdent offset)
        {
            switch (area)
            {
                case Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area.DB:
                case Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area.LocalpointerIndirect:
                case Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area.Function: 
                case Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area.MultiInstance:
                    break;
                default:
                    throw new PlusExpandException("Area not allowed: " + area.ToString());
            }

            var op = OperationFlag.Undef;
            if (write)
            {
                op = OperationFlag.Write;
            }

            // Operands are the len constant, the pointer, the DB number, the area as an area
            // access, and the offset.
            return NewPlusStatement(
                PlusOperator.NADDR_GRANT,
                op,
                null,
                NewNativeConstant(
                    NativeTypeSystemOffsets.DWord,
                    NativeTypeSystemSize.IntSize,
                    len
                ),
                ptr, dbNo, NewAreaAccess(area), offset );
        }


        /// <summary>
        /// All operands arrive as idents, so no constants are built and nothing is validated.
        /// Unlike CreateNADDR_GRANT, the length comes last and the area is passed in as an ident.
        /// </summary>
        protected IPlusStatement CreateNADDR_GRANT_IF(
            bool write,
            INativeIdent accessPtr,
            IIdent dbNo,
            IIdent area,
            IIdent offset,
            IIdent len)
        {

            var op = OperationFlag.Undef;
            if (write)
            {
                op = OperationFlag.Write;
            }

            return NewPlusStatement(
                PlusOperator.NADDR_GRANT_IF,
                op,
                null, accessPtr, dbNo, area, offset, len);
        }
    }
}
