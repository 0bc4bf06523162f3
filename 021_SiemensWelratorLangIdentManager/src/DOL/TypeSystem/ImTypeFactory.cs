/*
 * Builds IImType wrappers for the ident manager from many sources: operand type classes, operand
 * type strings, PLC tags, block objects and block numbers, interface members, serialized type
 * strings and operand software types. Most methods are static. They wrap either a built-in
 * software type from ToOperandSoftwareType or a compatibility-wrapper type made from a type class,
 * RID and name. Only the instance methods need the SPL type system and converter given to the
 * constructor, which they use to build reference types and parse serialized SPL type strings. Many
 * paths return an Undef type instead of null when their input is missing or cannot be resolved.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Provider;
using Siemens.Welrator.Lang.Common.BlockLogic.BlockStorage.Compiler;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.TypeSystem.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Model.Idents.Private;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;

namespace Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem
{
    internal class ImTypeFactory : IImTypeFactory
    {
        private readonly ISplTypeConverter m_SplTypeConverter;
        private readonly ISplTypeSystem m_SplTypeSystem;

        /// <summary>
        /// Both dependencies are checked here because CreateReferenceType and
        /// CreateImTypeForSerializedTypeString use them without further null checks.
        /// </summary>
        internal ImTypeFactory(ISplTypeSystem typeSystem, ISplTypeConverter splTypeConverter)
        {
            if (typeSystem == null)
            {
                throw new ArgumentNullException("typeSystem");
            }
            if (splTypeConverter == null)
            {
                throw new ArgumentNullException("splTypeConverter");
            }
            this.m_SplTypeSystem = typeSystem;
            this.m_SplTypeConverter = splTypeConverter;
        }

        /// <summary>
        /// Passing false selects the non-array form, while CreateArrayImTypeFromOperandType passes
        /// true. No bit size is set, unlike CreateImTypeFromOperandTypeOldTypeSystem.
        /// </summary>
        internal static IImType CreateImTypeFromOperandType(TypeClass operandType)
        {
            return new ImType(operandType.ToOperandSoftwareType(false));
        }

        /// <summary>
        /// Resolves an SPL type for the target and wraps it in an SPL reference type. If the target
        /// has no SPL type, its software type is converted, with the named value type's base type
        /// used instead when the member references one. If conversion still yields null, the common
        /// Undef type is referenced, so a reference type is returned even for unknown targets.
        /// member may be null, and the software type is then converted as it is.
        /// </summary>
        public IImType CreateReferenceType(IImType referencedType, IMember member)
        {
            ISplType splType = referencedType.SplType;

            if (splType == null)
            {
                ISplSwType swType = referencedType.SplSwType;

                if (member != null && member.TypeData.ReferencesNamedValueType)
                {
                    swType = ((ITypeDataInternal)member.TypeData).TryGetNamedValueTypeBaseTypeData().OperandSoftwareType();
                }

                splType = m_SplTypeConverter.TryConvert(swType, member);
            }

            if (splType == null)
            {
                splType = m_SplTypeSystem.GetCommonTypes().Undef;
            }

            return new ImType(m_SplTypeSystem.GetTypeFactory().CreateReferenceType(splType));
        }

        /// <summary>
        /// Parses text in the type system's SPL type string format. ImTypeStringSerializer uses
        /// this for data tagged SPLT.
        /// </summary>
        public IImType CreateImTypeForSerializedTypeString(string typeString)
        {
            return new ImType(m_SplTypeSystem.GetSerializerFactory().GetSerializer<ISplTypeStringSerializer>().Deserialize(typeString));
        }

        /// <summary>
        /// Resolution order: a recognized built-in operand type name first, then the PLC's own type
        /// resolution, and lastly an Undef wrapper that keeps the original string as its name.
        /// </summary>
        internal static IImType CreateImTypeFromOperandTypeString(String operandTypeString, VELVOTROInfo plc)
        {
            ISplSwType swtype;
            TypeClass operandType = operandTypeString.AsOperandType();
            if (operandType != TypeClass.Undef)
            {
                swtype = operandType.ToOperandSoftwareType(false);
            }
            else if (plc != null)
            {
                swtype = plc.ResolveType(operandTypeString);
            }
            else
            {
                swtype = SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.Undef, 0, operandTypeString);
            }

            return new ImType(swtype);
        }

        /// <summary>
        /// Undef is not turned into an array type; the plain Undef type with RID 0 and an empty
        /// name is returned instead.
        /// </summary>
        internal static IImType CreateArrayImTypeFromOperandType(TypeClass operandType)
        {
            if (operandType != TypeClass.Undef)
            {
                return new ImType(operandType.ToOperandSoftwareType(true));
            }
            else
            {
                return CreateUndefType();
            }
        }

        /// <summary>
        /// Maps the width to an unordered type class and records that class's bit size on the
        /// result. There is no failing path, so true is returned in every case.
        /// </summary>
        internal static bool TryCreateImTypeFromWidth(OperandWidth width, out IImType imType)
        {
            TypeClass operandType = width.WidthToUnorderedType();

            ISplSwType swType = operandType.ToOperandSoftwareType(false);

            imType = new ImType(swType)
            {
                BitSize = (int)operandType.TypeToBitsize()
            };

            return true;
        }

        /// <summary>
        /// An explicit tagDataType overrides the tag's own data type. A tag without a data type
        /// still keeps its data type name on the Undef result, unlike the IImTag overload. The
        /// enum's zero value and Udt are resolved as a block through the data type's core object,
        /// with the data type's Length as bit size. Any other class maps straight to a built-in
        /// operand type.
        /// </summary>
        internal static IImType CreateImTypeForTag(IBLTag blTag, IBLDataType tagDataType = null)
        {
            if (blTag == null)
            {
                return CreateUndefType();
            }

            IBLDataType dataType = tagDataType ?? blTag.DataType;

            if (dataType == null)
            {
                return CreateImTypeSpecific(TypeClass.Undef, blTag.DataTypeName, 0);
            }

            // The data type Id is reinterpreted directly as a TypeClass value.
            TypeClass operandType = (TypeClass)dataType.Id;
            if (operandType == default(TypeClass) || operandType == TypeClass.Udt)
            {
                IIECPLObject iecplObject = dataType.CoreObject?.GetIECPLObject();
                if (iecplObject == null)
                {
                    return CreateUndefType();
                }

                return ImTypeFactory.CreateImTypeForBlockObject(iecplObject.CreateBlockAbstraction_FromIIECPLObject_NullForNull(), dataType.Length);
            }
            else
            {
                return CreateImTypeFromOperandType(operandType);
            }
        }

        /// <summary>
        /// Follows the same decision as the IBLTag overload. Here the block path reads the tag data
        /// type's StorageObject and takes the tag's DatatypeLengthInBit as bit size.
        /// </summary>
        internal static IImType CreateImTypeForTag(IImTag imTag)
        {
            if (imTag == null)
            {
                return CreateUndefType();
            }
            IImTagDatatype tdatatype = imTag.DataType;
            if (tdatatype == null)
            {
                // The data type is null in this branch, so there is no display name to keep.
                return CreateUndefType();
            }

            TypeClass operandType = tdatatype.Type;
            if (operandType == default(TypeClass) || operandType == TypeClass.Udt)
            {
                ICoreObject tagDatatypeCore = tdatatype.StorageObject;
                IIECPLObject iecplObject = tagDatatypeCore?.GetIECPLObject();
                if (iecplObject == null)
                {
                    return CreateUndefType();
                }

                return ImTypeFactory.CreateImTypeForBlockObject(iecplObject.CreateBlockAbstraction_FromIIECPLObject_NullForNull(), (int)imTag.DatatypeLengthInBit);
            }
            else
            {
                return CreateImTypeFromOperandType(operandType);
            }

        }

        /// <summary>
        /// Unlike CreateImTypeFromOperandType, this also sets BitSize from the type class.
        /// </summary>
        internal static IImType CreateImTypeFromOperandTypeOldTypeSystem(TypeClass operandType)
        {
            return new ImType(operandType.ToOperandSoftwareType(false))
            {
                BitSize = (int)operandType.TypeToBitsize()
            };
        }

        /// <summary>
        /// Builds a compatibility type whose RID is the block class RID shifted into the upper 16
        /// bits, ORed with the block number. For class RID 0xA0E and block number 5, the flag below
        /// makes it 0x8A0E, and the RID becomes 0x8A0E0005.
        /// </summary>
        internal static IImType CreateImTypeForBlockData(BlockClass blockType, int blockNumber)
        {
            uint classRid = OmsPlusStaticUtilities.GetClassRIDFromBlockType(blockType);
            // Only these five class RIDs get bit 0x8000 set before packing, which changes the
            // upper half of the resulting RID.
            if (classRid == 0xF54 || classRid == 0xA0E || classRid == 0xA12 || classRid == 0xA13 || classRid == 0xA22)
            {
                classRid |= 0x8000;
            }

            TypeClass operandType = BlockType2OperandType(blockType);
            var swtype = SplTypes.GetCompatibilityWrapperFactory().CreateType(operandType, (classRid << 16 | (uint) blockNumber), operandType.AsString());
            // If the wrapper factory yields an Undef type class, a fresh Undef type with RID 0 and
            // an empty name replaces it, so the packed RID is not kept.
            if (swtype.TypeClass == TypeClass.Undef)
            {
                return CreateUndefType();
            }
            else
            {
                var imType = new ImType(swtype);
                return imType;
            }
        }

        /// <summary>
        /// By default, data blocks are typed through CreateImTypeForInstanceDatablock. Other
        /// blocks, or any block when getTypeOfInstanceDb is false, get a compatibility type from
        /// the block's class, interface type RID and name.
        /// </summary>
        internal static IImType CreateImTypeForBlockObject(IExternalBlock blockBl, bool getTypeOfInstanceDb = true)
        {
           if (getTypeOfInstanceDb && blockBl.IsDatablock)
            {
                return CreateImTypeForInstanceDatablock(blockBl);
            }

            return new ImType(SplTypes.GetCompatibilityWrapperFactory().CreateType(
               BlockType2OperandType(blockBl.Class), 
               (uint)blockBl.BlockInterface_TypeRid, 
               blockBl.Name));
        }

        internal static IImType CreateImTypeForBlockObjectWithTypeSystem(IIECPLObject blockBl)
        {
            return new ImType(blockBl.SwType);
        }
        
        /// <summary>
        /// This uses the default getTypeOfInstanceDb = true. The cast holds because both paths of
        /// that overload end in new ImType instances.
        /// </summary>
        internal static IImType CreateImTypeForBlockObject(IExternalBlock blockBl, int bitSize)
        {
            var imType = ((ImType)CreateImTypeForBlockObject(blockBl));
            imType.BitSize = bitSize;
            return imType;
        }

        internal static IImType CreateImTypeFromSplType(ISplSwType splType)
        {
            return new ImType(splType);
        }

        /// <summary>
        /// Rebuilds a compatibility type from the class, name and number of a deserialized operand
        /// software type; used for data tagged OST.
        /// </summary>
        internal static IImType CreateImTypeFromOperandSoftwareType(OperandSoftwareType ost)
        {
            return CreateImTypeSpecific(ost.Type.ToTypeClass(), ost.TypeName, (uint)ost.Number);
        }

        internal static IImType CreateImTypeForMember(IMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            return new ImType(member.SplType);
        }

        /// <summary>
        /// A member whose SPL type is a reference to an array yields the array's element type. A
        /// reference to anything else yields Undef without consulting TypeData. Only members whose
        /// SPL type is not a reference type, null included, fall back to TypeData.ElementType.
        /// </summary>
        internal static IImType CreateImTypeForArrayMember(IMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            ISplReferenceType referenceType = member.SplType as ISplReferenceType;
            if (referenceType != null)
            {
                ISplArrayType arrayType = referenceType.ReferencedType as ISplArrayType;
                if (arrayType != null)
                {
                    return new ImType(arrayType.ElementType);
                }
            }
            else
            {
                ITypeData arrayElementType = member.TypeData.ElementType;
                if (arrayElementType != null)
                {
                    return new ImType(arrayElementType.OperandSoftwareType());
                }
            }

            return CreateUndefType();
        }

        /// <summary>
        /// Undef with RID 0 and an empty name, returned by many methods here for missing or
        /// unresolved input.
        /// </summary>
        internal static IImType CreateUndefType()
        {
            return new ImType(SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.Undef, 0, string.Empty));
        }

        /// <summary>
        /// Keeps the name and RID of the given type but forces the Fbt type class.
        /// </summary>
        internal static IImType ConvertTypeToFbtType(IImType type)
        {
            return CreateImTypeSpecific(TypeClass.Fbt, type.Name, type.Rid);
        }

        internal static IImType CreateImTypeSpecific(TypeClass type, string typeName, uint rid)
        {
            return new ImType(SplTypes.GetCompatibilityWrapperFactory().CreateType(type, rid, typeName));
        }

        internal static TypeClass BlockType2OperandType(BlockClass blType)
        {
            return blType.BlockType2OperandType(false);
        }

        /// <summary>
        /// Types an instance data block by its associated block, using that block's associated type
        /// class, name and interface type RID.
        /// </summary>
        private static IImType CreateImTypeForInstanceDatablock(IExternalBlock blockObject)
        {
            var associatedBlock = GetIecplObjectForInstanceDatablockTypeCreation(blockObject);
            if (associatedBlock != null)
            {
                return CreateImTypeSpecific(associatedBlock.GetAssociatedTypeClass(), associatedBlock.Name, (uint)associatedBlock.BlockInterface_TypeRid);
            }
            return CreateUndefType();
        }

        /// <summary>
        /// Prefers the data block's source block when one exists and is alive; otherwise the data
        /// block itself is returned.
        /// </summary>
        private static IExternalBlock GetIecplObjectForInstanceDatablockTypeCreation(IExternalBlock blockObject)
        {
            var sourceBlock = blockObject.GetSource();
            if (sourceBlock != null && sourceBlock.IsAlive)
            {
                return sourceBlock;
            }
            return blockObject;
        }
    }
}
