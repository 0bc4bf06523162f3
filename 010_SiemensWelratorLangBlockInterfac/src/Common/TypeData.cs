/*
 * Models the data type of one block-interface member, including its name, operand type class,
 * element bit size, flags, RId, array dimensions, string length and type error, and derives sizes,
 * element types and RIds from them. The base class covers the shared logic, and the nested
 * subclasses specialise it for elementary types, strings, types defined by another block
 * (external) and external FBs that carry an instruction type GUID. A type is filled in through the
 * ITypeDataInitializer members or a constructor, then attached to its line through SetLineContext,
 * and later re-bound, renamed or made invalid as blocks and constants change. Element types come
 * from copying an instance and calling MakeElementType on the copy, which strips the array or
 * reference form. Array dimensions may hold a shared sentinel until ReparseArray parses the
 * display name on first use, and external types cache their resolved block in m_Block until an
 * error, a target change or a rename clears it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Documents.DocumentService.Internal;
using Siemens.Welrator.Lang.Infrastructure.Immutable.Impl;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using ArrayDimension = Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl.Dimension;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	/// <summary>
	/// Once Kind is NotValid, IsArray returns false, ElementBitSize returns 0 and ArrayDimensions
	/// returns null, so an invalid type reads as a zero-sized scalar whatever its fields still
	/// hold.
	/// </summary>
	[DebuggerDisplay("{ToDebugString()}")]
	internal class TypeData : ITypeDataPrivate, ITypeDataInternal, ITypeData, ITypeDataInitializer, ITypeDataLibraryInfoProvider
	{
		/// <summary>
		/// Differs from the base only in how the element type is built and how the instance is
		/// cloned.
		/// </summary>
		internal sealed class TypeDataElementary : TypeData
		{
			[DebuggerStepThrough]
			public TypeDataElementary(ITypeDataPrivate td)
				: base(td)
			{
			}

			/// <summary>
			/// Returns null for a scalar. For a timer operand type, an array of references or a
			/// named-value-type reference, the element is built from a private copy so that it
			/// keeps this instance's data, and all other elements are shared instances from
			/// PredefinedType or the factory.
			/// </summary>
			public override ITypeDataPrivate ElementTypePrivate
			{
				get
				{
					if (IsArray || IsReference)
					{
						if (OperandType == TypeClass.Timer || IsArray && IsReference || ReferencesNamedValueType)
						{
							TypeDataElementary typeDataElementary = new TypeDataElementary(this);
							// The base copy constructor does not copy m_Target, so it is carried
							// over by hand before the array or reference form is stripped.
							typeDataElementary.m_Target = m_Target;
							return typeDataElementary.MakeElementType();
						}

						// A Byte whose element size is 8 bits (see IsByteBool) maps to the
						// factory's ByteBool instance instead of the plain predefined Byte.
						if (!IsByteBool())
						{
							ITypeDataPrivate result = PredefinedType.GetType(OperandType);
							return result;
						}

						return TypeDataFactory.Instance.ByteBoolType;
					}

					return null;
				}
			}

			/// <summary>
			/// The clone shares the dimensions array and the string-length boundary with this
			/// instance, and m_Target is not copied.
			/// </summary>
			public override ITypeDataPrivate Clone()
			{
				return new TypeDataElementary(this);
			}
		}

		/// <summary>
		/// Covers String and BigStr, whose maximum length is stored only as ElementBitSize and is
		/// read back through MaxStringLength.
		/// </summary>
		internal sealed class TypeDataString : TypeData
		{
			public TypeDataString(ITypeDataPrivate td)
				: base(td)
			{
			}

			/// <summary>
			/// Widens a BigStr that has the length 254, is not an array and whose display name does
			/// not end in ']'. In the Statics section it becomes 1022, and for a first-level FB
			/// member with InOut or no parameter access it becomes 16382, which gives 16 * (16382 +
			/// 2) = 262144 bits. The hard cast expects line to be an XmlPartLine and throws
			/// otherwise.
			/// </summary>
			public override void SetLineContext(ILine line, ICoreObject relatedBlock = null)
			{
				if (MaxStringLength == 254 && IsType(TypeClass.BigStr) && !IsArray && DisplayName.Last() != ']')
				{
					XmlPartLine xmlPartLine = (XmlPartLine)line;
					if (line.Section == Section.Statics)
					{
						SetMaxStringLength(1022);
					}
					else if (xmlPartLine.IsFirstLevelMemberFB && (xmlPartLine.ParameterAccess == ParameterAccess.InOut || xmlPartLine.ParameterAccess == ParameterAccess.None))
					{
						SetMaxStringLength(16382);
					}
				}

				// The base stores the line only for arrays, strings with a length boundary and
				// named value types.
				base.SetLineContext(line, relatedBlock);
			}

			/// <summary>
			/// A scalar String yields Char and a scalar BigStr yields BigChar, while arrays and
			/// references are stripped on a copy.
			/// </summary>
			public override ITypeDataPrivate ElementTypePrivate
			{
				get
				{
					if (IsArray || IsReference)
					{
						return new TypeDataString(this).MakeElementType();
					}

					TypeClass operandType = IsType(TypeClass.String) ? TypeClass.Char : TypeClass.BigChar;
					return PredefinedType.GetType(operandType);
				}
			}

			/// <summary>
			/// The bit size is the char width times (length + 2). For example, String with length
			/// 254 gives 8 * 256 = 2048 bits and BigStr with length 254 gives 16 * 256 = 4096 bits,
			/// and MaxStringLength reverses both.
			/// </summary>
			internal void SetMaxStringLength(int value)
			{
				int charBitSize = 16;
				if (OperandType == TypeClass.String)
				{
					charBitSize = 8;
					// An odd length on a String array is recorded in DE_OddStringArray, which
					// IsOddStringArray reports.
					if (value % 2 == 1 && IsArray)
					{
						m_TypeFlags |= TypeFlags.DE_OddStringArray;
					}
				}

				ElementBitSize = (uint)(charBitSize * (value + 2));
			}

			/// <summary>
			/// Checks m_StringLength, which must be set, against 0 to the maximum (16382 for
			/// BigStr, otherwise 254), and applies the length when the check passes. Any failure
			/// picks a message and makes the type invalid, and a boundary error value that is not
			/// handled throws.
			/// </summary>
			public void CheckStringLength()
			{
				int maxLength = ((OperandType == TypeClass.BigStr) ? 16382 : 254);
				_TypeDataImpl.BoundaryError boundaryError = m_StringLength.Check(0, maxLength);
				string messageId;
				string strValue = m_StringLength.Display;
				switch (boundaryError)
				{
					default:
						throw new BlockInterfaceException("Invalid boundary error.");
					case _TypeDataImpl.BoundaryError.None:
						SetMaxStringLength(m_StringLength.IntValue);
						return;
					case _TypeDataImpl.BoundaryError.ConstNotFound:
						messageId = "MsgTypeDimensionConstNotFound";
						break;
					case _TypeDataImpl.BoundaryError.InvalidConst:
						messageId = "MsgTypeDimensionInvalidConstant";
						break;
					case _TypeDataImpl.BoundaryError.InvalidConstType:
						messageId = "MsgTypeDimensionConstInvalidType";
						break;
					// For an out-of-range length, the message shows the allowed maximum instead of
					// the value the user entered.
					case _TypeDataImpl.BoundaryError.ValueOutsideRange:
						messageId = "MsgMaxStringLength";
						strValue = maxLength.ToString();
						break;
					case _TypeDataImpl.BoundaryError.InvalidValue:
						messageId = "MsgInvalidStringLength";
						strValue = null;
						break;
				}

				CompilerMessage iNortaVelErrorInfo = CompilerErrorFactory.CreateTypeError(messageId, strValue);
				// A length from a symbolic constant keeps the type usable with a Minor error and
				// applies the constant's value when it is in range. A literal length gives a Major
				// error, which resets the whole type.
				if (m_StringLength.IsSymbolicConstantBoundary)
				{
					if (m_StringLength.IntValue >= 0 && m_StringLength.IntValue <= maxLength)
					{
						SetMaxStringLength(m_StringLength.IntValue);
					}

					SetToInvalid(iNortaVelErrorInfo, TypeErrorCategory.Minor);
				}
				else
				{
					SetToInvalid(iNortaVelErrorInfo, TypeErrorCategory.Major);
				}
			}
		}

		/// <summary>
		/// Type defined by a separate block, such as a UDT, FB or multi-instance. It keeps a lazily
		/// resolved block, an optional library reference, a symbolic-access flag and a slot index
		/// for the struct RId of an array of UDTs.
		/// </summary>
		internal class TypeDataExternal : TypeData, ITypeDataTarget, ITypeDataLibraryInfoProvider
		{
			/// <summary>
			/// 0 means that no RId slot is assigned, and TryRequestSlot also returns 0 when no slot
			/// is free.
			/// </summary>
			private byte m_ArrayOfDtStructIndex;

			private bool m_SymbolicAccessBlock;

			private LibBlockRef m_LibBlockRef;

			/// <summary>
			/// Cached block, filled by GetExternalType and cleared by a Major error, a change of
			/// target or a rename without a block, so that the next lookup resolves it again.
			/// </summary>
			private ICoreObject m_Block;

			public override ICoreObject GetExternalTypeFromLibrary()
			{
				return GetExternalTypeInsideLibrary();
			}

			public ICoreObject Target => m_Target;

			public override LibBlockRef LibBlockRef
			{
				[DebuggerStepThrough]
				get { return m_LibBlockRef; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public override bool IsLibraryType
			{
				[DebuggerStepThrough]
				get { return m_LibBlockRef != null; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public override byte ArrayOfDtStructIndex
			{
				get { return m_ArrayOfDtStructIndex; }
				set { m_ArrayOfDtStructIndex = value; }
			}

			/// <summary>
			/// An Undef raw RId is returned unchanged. A non-library type whose line has a root
			/// children part takes that part's block RID instead, falling back to the raw value
			/// when that is Undef, and it is re-wrapped with this type's array or reference form
			/// when it is an array or reference.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public override RId2 RId
			{
				get
				{
					RId2 result = m_RId;
					if (result == RId2.Undef)
					{
						return result;
					}

					if (m_LibBlockRef == null)
					{
						IXmlStructuralPartBase xmlStructurePart = m_LineContext?.ChildrenPart;
						if (xmlStructurePart != null)
						{
							if (xmlStructurePart is XmlPartRoot xmlPartRoot)
							{
								result = new RId2(xmlPartRoot.VersionData.BlockRID);
								if (result == RId2.Undef)
								{
									result = m_RId;
								}
								else if (IsArray || IsReference)
								{
									result = new RId2(result, IsArray, RefTo);
								}
							}
							else if (!(xmlStructurePart is XmlStructurePart) || !xmlStructurePart.IsVirtual)
							{
								throw new InvalidOperationException($"external member {m_LineContext} with invalid subPart {xmlStructurePart}");
							}
						}
					}

					// An array of UDTs that has a slot gets a struct RId: a library container gets
					// a fixed-up one, and otherwise it is built from the containing block and the
					// slot index.
					if (Kind == TypeDataKind.Udt && IsArray && ArrayOfDtStructIndex != 0)
					{
						ITypeDataPrivate typeDataPrivate = m_Context.InsideType;
						if (typeDataPrivate.LibBlockRef != null)
						{
							return FixSDTStructRId.Fix(result, false);
						}

						IIECPLObject iIECPLObject = typeDataPrivate.GetExternalBlockLogic();
						if (iIECPLObject != null)
						{
							return RIdCreationHelper.CreateRidFromBlock(iIECPLObject, ArrayOfDtStructIndex, true);
						}
					}

					return result;
				}
			}

			/// <summary>
			/// Unlike the base, the line is always stored here, and the cached block is replaced
			/// only when relatedBlock is given.
			/// </summary>
			public override void SetLineContext(ILine line, ICoreObject relatedBlock = null)
			{
				m_LineContext = line;
				m_Block = relatedBlock ?? m_Block;
				base.SetLineContext(line, relatedBlock);
			}

			/// <summary>
			/// Unlike the base copy constructor, this one also copies the target, the block and the
			/// library data.
			/// </summary>
			public TypeDataExternal(TypeDataExternal td)
				: base(td)
			{
				m_Block = td.m_Block;
				m_LibBlockRef = td.m_LibBlockRef;
				m_SymbolicAccessBlock = td.m_SymbolicAccessBlock;
				m_LineContext = td.m_LineContext;
				m_Target = td.m_Target;
				m_ArrayOfDtStructIndex = td.m_ArrayOfDtStructIndex;
			}

			/// <summary>
			/// The Context setter throws when context is null, so an external type always has a
			/// context when built this way.
			/// </summary>
			public TypeDataExternal(MemberContext context, _TypeDataImpl.ExternalType etd)
				: base(etd.Name)
			{
				Context = context;
				SetBlockType(etd);
			}

			/// <summary>
			/// The OperandType setter also sets Kind. A predefined operand type supplies flags and
			/// bit size, while any other type is marked solely external and by copy, with the bit
			/// size left at its default.
			/// </summary>
			public TypeDataExternal(MemberContext context, string displayName, TypeClass op, RId2 rid, LibBlockRef libRef = null)
				: base(displayName)
			{
				Context = context;
				OperandType = op;
				PredefinedType predefinedType = PredefinedType.GetType(op);
				if (predefinedType != null)
				{
					m_TypeFlags = predefinedType.TypeFlags;
					ElementBitSize = predefinedType.BitSize;
				}
				else
				{
					m_TypeFlags = TypeFlags.DE_SolelyExternal | TypeFlags.DE_ByCopy;
				}

				m_RId = rid;
				m_LibBlockRef = libRef;
				m_SymbolicAccessBlock = false;
			}

			protected TypeDataExternal(MemberContext context, string displayName, TypeClass op, RId2 rid, LibBlockRef libRef, bool sao)
				: this(context, displayName, op, rid, libRef)
			{
				m_SymbolicAccessBlock = sao;
			}

			/// <summary>
			/// Only the name and the library reference are set, and Context stays unassigned.
			/// </summary>
			public TypeDataExternal(string displayName, LibBlockRef libRef)
				: base(displayName)
			{
				m_LibBlockRef = libRef;
			}

			/// <summary>
			/// A Major error also drops the cached block, since ResetDataType leaves nothing that
			/// could identify it.
			/// </summary>
			public override ITypeDataPrivate SetToInvalid(CompilerMessage error, TypeErrorCategory errorCategory)
			{
				if (errorCategory == TypeErrorCategory.Major)
				{
					m_Block = null;
				}

				return base.SetToInvalid(error, errorCategory);
			}

			/// <summary>
			/// The element of an array of UDTs is no longer an array, so the copy's slot index is
			/// set to 0 before it is stripped.
			/// </summary>
			public override ITypeDataPrivate ElementTypePrivate
			{
				get
				{
					if (!IsArray && !IsReference)
					{
						return null;
					}

					return new TypeDataExternal(this)
					{
						m_ArrayOfDtStructIndex = 0
					}.MakeElementType();
				}
			}

			public override ITypeDataPrivate Clone()
			{
				return new TypeDataExternal(this);
			}

			/// <summary>
			/// Clearing the library reference also makes IsLibraryType false.
			/// </summary>
			public override void ResetDataType()
			{
				base.ResetDataType();
				m_LibBlockRef = null;
			}

			internal void SetBlock(ICoreObject block)
			{
				m_Block = block;
			}

			/// <summary>
			/// OperandType is set from the block first, so Kind and IsMultiInstance below already
			/// reflect it, and m_ArrayDimensions must already be set because the RId depends on
			/// IsArray. A predefined block type ends non-symbolic with a RId built from the operand
			/// type. Otherwise the RId comes from the root part's block RID, or from the block when
			/// there is no root part.
			/// </summary>
			private void SetBlockType(_TypeDataImpl.ExternalType edt)
			{
				if (m_DisplayName == null)
				{
					m_DisplayName = edt.Name;
				}

				m_Block = ((IBusinessLogicObject)edt.Block).CoreObject;
				m_LibBlockRef = edt.LibRef;
				OperandType = Utilities.ToTypeClass(edt.Block);
				PredefinedType predefinedType = PredefinedType.GetType(OperandType);
				if (predefinedType != null)
				{
					ElementBitSize = predefinedType.BitSize;
					m_TypeFlags = predefinedType.TypeFlags;
					RId = new RId2(OperandType, IsArray);
					m_SymbolicAccessBlock = false;
					return;
				}

				ElementBitSize = 0u;
				m_TypeFlags = TypeFlags.DE_SolelyExternal | TypeFlags.DE_ByCopy;
				// On a PlusPLC context, a multi-instance is also marked as passed by value.
				if (IsMultiInstance && Context.IsPlusPLC)
				{
					m_TypeFlags |= TypeFlags.DE_ByValue;
				}

				ICoreObject rootPart = m_Block.GetRootPart();
				RId = ((rootPart != null) ? new RId2(rootPart.GetRootData().BlockRID) : RIdCreationHelper.CreateRidFromBlock(edt.Block, 0, IsArray));
				// A library FB template is forced to the TFB kind with symbolic access, and every
				// other block gets its flag from UpdateSymbolicAccess.
				if (m_LibBlockRef != null && m_Block.IsExactTypeOf(FunctionBlockTemplateData.TypeId))
				{
					Kind = TypeDataKind.TFB;
					m_SymbolicAccessBlock = true;
				}
				else
				{
					UpdateSymbolicAccess();
				}
			}

			/// <summary>
			/// TFB is always symbolic, and a code block with a root part takes the flag from
			/// SymAccessEnabled in the root context. In every other case the previous flag is kept.
			/// </summary>
			private void UpdateSymbolicAccess()
			{
				if (Kind == TypeDataKind.TFB)
				{
					m_SymbolicAccessBlock = true;
				}
				else if (m_Block.IsCodeBlockData())
				{
					ICoreObject rootPart = m_Block.GetRootPart();
					if (rootPart != null)
					{
						m_SymbolicAccessBlock = rootPart.GetRootContext().Has(InterfaceContext.SymAccessEnabled);
					}
				}
			}

			/// <summary>
			/// Re-binds the type to block. An invalid type is first rebuilt, either from a valid
			/// raw RId through the factory or by reparsing its display name against the new block.
			/// The method then requires an external kind and throws otherwise, clears the error and
			/// refreshes symbolic access. For FbVat with a block, it also recomputes the RId and
			/// the operand type from the block's logic object.
			/// </summary>
			public override void UpdateBlock(ICoreObject block, LibBlockRef libRef)
			{
				if (!IsValid)
				{
					if (RIdRaw.IsValid)
					{
						// Only the kind, operand type, bit size, flags and dimensions are taken
						// from the recreated type, and the name, line and library data of this
						// instance stay.
						TypeData recreatedType = (TypeData)(object)RecreateFromRId(Context);
						Kind = recreatedType.Kind;
						m_OperandType = recreatedType.m_OperandType;
						m_ElementBitSize = recreatedType.m_ElementBitSize;
						m_TypeFlags = recreatedType.m_TypeFlags;
						m_ArrayDimensions = recreatedType.m_ArrayDimensions;
					}
					else
					{
						// The dimensions are stored before SetBlockType runs, because the RId that
						// SetBlockType builds depends on IsArray.
						BoundaryParser boundaryParser = BoundaryParser.Parse(DisplayName, m_LineContext, false, null);
						m_ArrayDimensions = boundaryParser.Dimensions;
						string normalizedBaseType = boundaryParser.GetNormalizedBaseType();
						_TypeDataImpl.ExternalType etd = new _TypeDataImpl.ExternalType(block, normalizedBaseType, libRef);
						SetBlockType(etd);
					}
				}

				if (!IsExternalType)
				{
					throw new BlockInterfaceException("Updating for a non-external type: " + this);
				}

				m_Block = block;
				m_LibBlockRef = libRef;
				m_TypeError = null;
				// SetToInvalid and ResetDataType set DE_RankTooHigh, so it is cleared together
				// with the error to leave a usable type.
				m_TypeFlags &= ~TypeFlags.DE_RankTooHigh;
				UpdateSymbolicAccess();
				if (Kind == TypeDataKind.FbVat && block != null)
				{
					IIECPLObject iIECPLObject = block.GetIECPLObject();
					m_RId = RIdCreationHelper.CreateRidFromBlock(iIECPLObject, 0, IsArray, RefTo);
					OperandType = TypeSystemUtilities.BlockType2OperandType(iIECPLObject.Blocktype, true);
				}
			}

			/// <summary>
			/// Caches the renamed block, which may be null and so forces a new lookup, before the
			/// base rewrites the display name.
			/// </summary>
			public override bool OnBlockRenamed(string oldTypeName, string typeName, ICoreObject block = null)
			{
				m_Block = block;
				return base.OnBlockRenamed(oldTypeName, typeName, block);
			}

			/// <summary>
			/// Gives an array of UDTs a struct RId slot and returns false only when no slot is
			/// free. Any other type succeeds without a slot. Simplified allocation, or a classic
			/// PLC outside system-library creation, clears the slot, and an existing slot is kept.
			/// </summary>
			public override bool UpdateStructRId(IXmlStructuralPartBase part)
			{
				if (Kind != TypeDataKind.Udt || !IsArray)
				{
					return true;
				}

				if (Context.SimplifiedArrayRIdAllocation)
				{
					m_ArrayOfDtStructIndex = 0;
					return true;
				}
				if (Context.IsClassicPLC && !BlockInterfaceContext.IsCreateSysLibActive)
				{
					m_ArrayOfDtStructIndex = 0;
					return true;
				}
				if (m_ArrayOfDtStructIndex != 0)
				{
					return true;
				}

				// The index is checked again after GetRIdSlots, so a value that is nonzero at that
				// point is kept instead of requesting another slot.
				RIdSlots rIdSlots = part.GetRIdSlots(true);
				if (m_ArrayOfDtStructIndex != 0)
				{
					return true;
				}

				m_ArrayOfDtStructIndex = rIdSlots.TryRequestSlot();
				if (m_ArrayOfDtStructIndex == 0)
				{
					// This uses the default Major category, so the type is reset and its library
					// reference is dropped.
					SetToInvalid("MsgNoOfStructsExceedsLimit");
					return false;
				}

				return true;
			}

			/// <summary>
			/// Makes the slot match the allocation mode and returns whether a change was needed.
			/// When the mode is simplified (or the PLC is classic) and the index is already 0, or
			/// the mode is not simplified and a slot exists, nothing changes. For example,
			/// simplified mode with index 3 releases slot 3 and stores 0.
			/// </summary>
			public override bool UpdateSimplifiedArrayRId(IXmlStructuralPartBase part)
			{
				if (!IsArray || Kind != TypeDataKind.Udt || !RIdRaw.IsValid)
				{
					return false;
				}

				bool useSimplifiedAllocation = Context.SimplifiedArrayRIdAllocation || Context.IsClassicPLC;
				if (useSimplifiedAllocation == (m_ArrayOfDtStructIndex == 0))
				{
					return false;
				}

				// A null part only reports that a change is pending and leaves the slot untouched.
				if (part == null)
				{
					return true;
				}

				if (useSimplifiedAllocation)
				{
					RIdSlots rIdSlots = part.GetRIdSlots(false);
					rIdSlots?.ReleaseSlot(m_ArrayOfDtStructIndex);
					m_ArrayOfDtStructIndex = 0;
				}
				else
				{
					RIdSlots rIdSlots2 = part.GetRIdSlots(true);
					m_ArrayOfDtStructIndex = rIdSlots2.TryRequestSlot();
					if (m_ArrayOfDtStructIndex == 0)
					{
						// When slots are exhausted the type becomes invalid, but the method still
						// reports true because the state did change.
						SetToInvalid("MsgNoOfStructsExceedsLimit");
					}
				}

				return true;
			}

			/// <summary>
			/// Binds directly to externalType, with the RId taken from its logic object in this
			/// type's array and reference form, the block cached and a library part reference built
			/// from it. The new RId is returned.
			/// </summary>
			public override RId2 MergeBlock(ICoreObject externalType)
			{
				RId = RIdCreationHelper.CreateRidFromBlock(externalType.GetIECPLObject(), 0, IsArray, RefTo);
				m_Block = externalType;
				m_LibBlockRef = _TypeDataImpl.PLCLibraryTypeResolver.CreateLibraryPartRef(externalType);
				return RId;
			}

			public override IIECPLObject GetExternalBlockLogicInsideLibrary()
			{
				ICoreObject externalTypeInsideLibrary = GetExternalTypeInsideLibrary();
				if (externalTypeInsideLibrary == null)
				{
					return null;
				}

				return externalTypeInsideLibrary.GetIECPLObject();
			}

			public override ICoreObject GetExternalType()
			{
				return GetExternalType(false);
			}

			/// <summary>
			/// Resolves the block only in a LibType or TechnologyPackage environment, through the
			/// root part of the line's children and the object linked to the declaration's visible
			/// part. It returns null when either of these is missing.
			/// </summary>
			public override ICoreObject GetExternalTypeInsideLibrary()
			{
				if (!IsInsideAnyLibrary())
				{
					return null;
				}

				ICoreObject externalRootCoreObject = GetExternalRootCoreObject();
				if (externalRootCoreObject == null)
				{
					return null;
				}

				ICoreObject linkedObject = m_LineContext.Declaration.CoreObject.GetLinkedObject(CodeBlockDataByCopyVersionObject.VisiblePartInverse);
				ICoreObject libElementFromRoot = externalRootCoreObject.GetLibElementFromRoot(null, true, linkedObject);
				return libElementFromRoot;
			}

			public override ICoreObject GetDirectLinkedExternalTypeForFailsafeCompile()
			{
				return GetExternalType(true);
			}

			/// <summary>
			/// Resolves the block in this order: a live cached block, which yields null if it is a
			/// TRef, then link retrieval (the only path for library types), then for shadow
			/// contexts the declaration's own object if its name equals the unquoted element name,
			/// and finally a lookup by name in the PLC. Each result is cached in m_Block.
			/// </summary>
			private ICoreObject GetExternalType(bool alwaysDirect)
			{
				if (m_Block != null && !m_Block.IsDeleted)
				{
					if (!m_Block.IsTRef)
					{
						return m_Block;
					}

					return null;
				}
				if (LibBlockRef != null)
				{
					m_Block = RetrieveBlockViaLink();
					return m_Block;
				}

				m_Block = RetrieveBlockViaLink(alwaysDirect);
				if (m_Block.IsValidObject())
				{
					return m_Block;
				}

				if (Context is MemberContextShadow)
				{
					m_Block = Context.Declaration.CoreObject;
					if (m_Block != null && m_Block.GetName() == ElementName.RemoveDoubleQuotes())
					{
						if (!m_Block.IsTRef)
						{
							return m_Block;
						}

						return null;
					}
				}

				IDeclaration declaration = Context.Declaration;
				if (!declaration.IsAlive)
				{
					return null;
				}

				// The block class is taken from Kind, and a UDT whose operand type is IecTimer is
				// searched as a TimerFb.
				string name = ((LibBlockRef != null) ? LibBlockRef.BlockLookup() : ((string)ElementName.RemoveDoubleQuotes()));
				BlockClass blockClass = BlockClass.Unknown;
				switch (Kind)
				{
					case TypeDataKind.TFB:
						blockClass = BlockClass.Fb;
						break;
					case TypeDataKind.FbVat:
						blockClass = BlockClass.FbVat;
						break;
					case TypeDataKind.Udt:
						blockClass = ((OperandType != TypeClass.IecTimer) ? BlockClass.Udt : BlockClass.TimerFb);
						break;
				}

				m_Block = ((IBusinessLogicObject)declaration.PLC.Lookup.FindBlockByName(null, name, blockClass))?.CoreObject;
				if (!m_Block.IsValidObject())
				{
					if (blockClass == BlockClass.FbVat && LibBlockRef != null)
					{
						m_Block = ((IBusinessLogicObject)declaration.PLC.Lookup.FindBlockByName(null, name, BlockClass.CounterFb))?.CoreObject;
					}

					if (!m_Block.IsValidObject())
					{
						m_Block = null;
						return null;
					}
				}

				// A found block is discarded when its block type is not the class that was
				// requested or when it carries library info.
				if (LibBlockRef == null)
				{
					IIECPLObject iIECPLObject = m_Block.GetIECPLObject();
					if (blockClass != iIECPLObject.Blocktype || iIECPLObject.PlcLibraryInfo != null)
					{
						m_Block = null;
					}
				}

				return m_Block;
			}

			/// <summary>
			/// In a root context, or when alwaysDirect is set, this looks up the dependent block
			/// from the root for this declaration, retrying once through DerivesTo when the root is
			/// transient. When alwaysDirect is set and a target is known, a block of another target
			/// is rejected.
			/// </summary>
			private ICoreObject RetrieveBlockViaLink(bool alwaysDirect = false)
			{
				ICoreObject externalRootCoreObject = GetExternalRootCoreObject();
				if (externalRootCoreObject == null)
				{
					return null;
				}

				if (m_Context.IsRootContext || alwaysDirect)
				{
					ICoreObject coreObject = externalRootCoreObject.GetDependentBlockFromRoot(m_Context.Declaration.CoreObject);
					if (coreObject == null && externalRootCoreObject.IsTransient)
					{
						externalRootCoreObject = externalRootCoreObject.GetFirstLinkedObject(CoreObject.DerivesTo);
						if (externalRootCoreObject != null)
						{
							coreObject = externalRootCoreObject.GetDependentBlockFromRoot(m_Context.Declaration.CoreObject);
						}
					}

					if (alwaysDirect && m_Target != null && coreObject?.GetTarget() != m_Target)
					{
						return null;
					}

					return coreObject;
				}
				// Otherwise the linked block for the target is taken. It is accepted when its root
				// part is the external root itself or has the same interface root context bits as
				// the line's children part.
				ICoreObject coreObject2 = externalRootCoreObject.GetLinkedBlock(m_Target ?? m_LineContext.Declaration.CoreObject.GetTarget());
				ICoreObject rootPart = coreObject2?.GetRootPart();
				if (rootPart == null)
				{
					return null;
				}

				if (rootPart == externalRootCoreObject)
				{
					return coreObject2;
				}

				if (GetContext(rootPart.GetRootData()) == GetContext(((IXmlPartRoot)m_LineContext.ChildrenPart).VersionData))
				{
					return coreObject2;
				}

				return null;
			}

			/// <summary>
			/// Returns an instance bound to the root declaration's target. Root contexts and an
			/// unchanged target reuse this instance. With no target yet, this instance takes the
			/// target in place and drops a cached block that belongs to another target. A different
			/// existing target gets a clone without a block.
			/// </summary>
			public override ITypeDataPrivate CloneForTarget(IDeclaration rootDecl)
			{
				if (m_Context.IsRootContext)
				{
					return this;
				}

				ICoreObject target = rootDecl.Target;
				if (m_Target == target)
				{
					return this;
				}

				if (m_Target == null)
				{
					if (m_Block?.GetTarget() != target)
					{
						m_Block = null;
					}

					m_Target = target;
					return this;
				}

				TypeDataExternal typeDataExternal = (TypeDataExternal)(object)Clone();
				typeDataExternal.m_Target = target;
				typeDataExternal.m_Block = null;
				return typeDataExternal;
			}

			/// <summary>
			/// Keeps only the bits of InterfaceRootContext, so that root parts can be compared by
			/// context.
			/// </summary>
			private static InterfaceContext GetContext(IInterfaceVersionData rootData)
			{
				return rootData.Context & InterfaceContext.InterfaceRootContext;
			}

			/// <summary>
			/// Built from the version data of the line's root children part, and null when there is
			/// no line or no root part.
			/// </summary>
			public override ExtBlockRef ExtBlockRef
			{
				get
				{
					if (m_LineContext == null)
					{
						return null;
					}

					if (!(m_LineContext.ChildrenPart is XmlPartRoot xmlPartRoot))
					{
						return null;
					}

					IInterfaceVersionData versionData = xmlPartRoot.VersionData;
					return new ExtBlockRef(versionData.StructureModified, versionData.TrackingGuid);
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public override bool IsSymbolicAccessBlock => m_SymbolicAccessBlock;

			public override void UpdateSymbolicAccessFlag(bool newState)
			{
				m_SymbolicAccessBlock = newState;
			}

			/// <summary>
			/// False without a context or when the declaration is no longer alive.
			/// </summary>
			private bool IsInsideAnyLibrary()
			{
				if (m_Context == null || !m_Context.Declaration.IsAlive)
				{
					return false;
				}

				TargetEnvironment environment = m_Context.Declaration.PLC.Environment;
				if (environment != TargetEnvironment.LibType)
				{
					return environment == TargetEnvironment.TechnologyPackage;
				}

				return true;
			}

			/// <summary>
			/// Null when there is no line, when the children part is not a root, or when the root's
			/// object has been deleted.
			/// </summary>
			private ICoreObject GetExternalRootCoreObject()
			{
				if (m_LineContext == null)
				{
					return null;
				}

				if (!(m_LineContext.ChildrenPart is IXmlPartRoot xmlPartRoot))
				{
					return null;
				}

				ICoreObject partCoreObject = xmlPartRoot.PartCoreObject;
				if (partCoreObject.IsDeleted)
				{
					return null;
				}

				return partCoreObject;
			}

		}

		/// <summary>
		/// Adds the instruction type GUID, which is taken from the library reference and reset to
		/// empty when the type is re-bound without one or is reset.
		/// </summary>
		internal sealed class TypeDataExternalFB : TypeDataExternal
		{
			private Guid m_InstrTypeGuid;

			public TypeDataExternalFB(MemberContext context, _TypeDataImpl.ExternalType etd)
				: base(context, etd)
			{
				if (etd.LibRef != null)
				{
					m_InstrTypeGuid = (Guid)etd.LibRef.InstrTypeGuid;
				}
			}

			public TypeDataExternalFB(MemberContext context, string displayName, TypeClass op, RId2 rid, LibBlockRef libRef, bool sao)
				: base(context, displayName, op, rid, libRef, sao)
			{
				// The base constructor has already set Kind from the operand type, so an FBT RId
				// overrides it with TFB here.
				if (rid.IsFBT)
				{
					Kind = TypeDataKind.TFB;
				}

				if (libRef != null)
				{
					m_InstrTypeGuid = (Guid)libRef.InstrTypeGuid;
				}
			}

			public TypeDataExternalFB(TypeDataExternalFB tdeFB)
				: base(tdeFB)
			{
				m_InstrTypeGuid = tdeFB.m_InstrTypeGuid;
			}

			public override void UpdateBlock(ICoreObject block, LibBlockRef libRef)
			{
				base.UpdateBlock(block, libRef);
				if (libRef == null)
				{
					m_InstrTypeGuid = Guid.Empty;
				}
			}

			public override Guid InstrTypeGuid
			{
				get
				{
					return m_InstrTypeGuid;
				}
			}

			public void SetInstrTypeGuid(Guid instrTypeGuid)
			{
				m_InstrTypeGuid = instrTypeGuid;
			}

			public override ITypeDataPrivate Clone()
			{
				return new TypeDataExternalFB(this);
			}

			public override void ResetDataType()
			{
				base.ResetDataType();
				m_InstrTypeGuid = Guid.Empty;
			}
		}
		/// <summary>
		/// Shared sentinel meaning "array, dimensions not parsed yet". ReparseArray recognises it
		/// by reference, so it must never be replaced by an equal empty array.
		/// </summary>
		private static readonly IDimension[] s_NotParsedDimensions = new IDimension[0];
		public const string AtConstruct = "AT construct";
		public const string SimpleAtConstructName = "AT";
		public const string ArrayTemplate = "Array[0..1] of ";
		public const string ArrayPreSelectType = "Bool";
		public const string Reference = "REF_TO ";
		public const string RefToPreSelectType = "Byte";
		private const int s_StringBase = 2;

		private MemberContext m_Context;

		/// <summary>
		/// Set by the base SetLineContext only for types that need it, and always set by external
		/// types. Named-value lookups, reparsing and type-name length checks depend on it.
		/// </summary>
		private ILine m_LineContext;

		private IDimension[] m_ArrayDimensions;

		/// <summary>
		/// Stored as a byte, and assigning it through OperandType also derives Kind.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte m_OperandType;

		private RId2 m_RId;

		private _TypeDataImpl.Boundary m_StringLength;

		private TypeFlags m_TypeFlags;

		private uint m_ElementBitSize;

		private CompilerMessage m_TypeError;

		private string m_DisplayName;

		/// <summary>
		/// Target object used for named-value-type lookups and for external block resolution. The
		/// base copy constructor does not copy it.
		/// </summary>
		private ICoreObject m_Target;

		/// <summary>
		/// The private setter stores the sentinel instead of parsing, so dimensions are parsed only
		/// when they are first needed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsArray
		{
			[DebuggerStepThrough]
			get
			{
				if (m_ArrayDimensions != null)
				{
					return IsValid;
				}

				return false;
			}
			private set
			{
				m_ArrayDimensions = (value ? s_NotParsedDimensions : null);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public IDimension[] ArrayDimensions
		{
			[DebuggerStepThrough]
			get
			{
				if (!IsValid)
				{
					return null;
				}

				return GetArrayDimensions();
			}
		}

		public IDimension[] GetArrayDimensions()
		{
			ReparseArray();
			return m_ArrayDimensions;
		}

		/// <summary>
		/// Returns a shallow copy of the array, so callers cannot replace entries in the internal
		/// array.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IDimension[] Siemens.Welrator.PlcLanguages.Public.BlockInterface.ITypeData.ArrayDimensions
		{
			[DebuggerStepThrough]
			get
			{
				return (IDimension[])ArrayDimensions?.Clone();
			}
		}

		/// <summary>
		/// For arrays and references this is the name of the contained type, and for plain types it
		/// is the display name.
		/// </summary>
		public string ElementName
		{
			[DebuggerStepThrough]
			get
			{
				if (m_ArrayDimensions != null || IsReference)
				{
					return GetElementName();
				}

				return DisplayName;
			}
		}

		/// <summary>
		/// Derives the element name from the display name. A reference that is not an array, or an
		/// Any reference, drops the first seven characters (the length of "REF_TO "), for example
		/// "REF_TO Int" gives "Int". An array of regular references keeps "REF_TO " in front of its
		/// element name.
		/// </summary>
		private string GetElementName()
		{
			if (RefTo == RefToKind.Any || m_ArrayDimensions == null)
			{
				return DisplayName.Substring(Reference.Length);
			}

			string displayName = DisplayName;
			char c = displayName.Last();
			string referencePrefix = ((RefTo != RefToKind.Regular) ? string.Empty : Reference);
			// For a Dt without a trailing ']' the operand type name is used, and a bracketed
			// length such as "String[20]" is parsed out so that the length is kept.
			if (Kind == TypeDataKind.Dt)
			{
				if (c != ']' && !ReferencesNamedValueType)
				{
					return referencePrefix + OperandTypeUtilites.AsString(OperandType);
				}

				return referencePrefix + GetStringElementName(displayName);
			}

			// A quoted name is cut from the opening quote of the last quoted pair; the search
			// starts three characters before the end to skip the closing quote. For example,
			// Array[0..9] of "MyUdt" gives "MyUdt" with its quotes.
			if (c == '"')
			{
				int startIndex = displayName.LastIndexOf('"', displayName.Length - 3);
				return referencePrefix + displayName.Substring(startIndex);
			}

			return displayName.LastPart(' ');
		}

		/// <summary>
		/// Looks back from the third-to-last character for the last space. A name starting with 'S'
		/// or 'W' there, as in "Array[0..3] of String[20]", returns "String[20]", and any other
		/// name has its array part removed by ParseArray.
		/// </summary>
		private static string GetStringElementName(string name)
		{
			int typeNameStart = name.LastIndexOf(' ', name.Length - 3) + 1;
			if (name[typeNameStart] == 'S' || name[typeNameStart] == 'W')
			{
				return name.Substring(typeNameStart);
			}

			string arrayPart;
			ParseArray(ref name, out arrayPart);
			return name;
		}

		public virtual ITypeDataPrivate ElementTypePrivate => null;

		/// <summary>
		/// Changes this instance, so callers use it on a fresh copy. An array of regular references
		/// keeps the Regular reference on its element, an Any reference to an array keeps its array
		/// form and dimensions, and every other case ends with NoRef and no array.
		/// </summary>
		protected ITypeDataPrivate MakeElementType()
		{
			DisplayName = GetElementName();
			bool keepsArrayForm = IsArray && RefTo == RefToKind.Any;
			RefToKind refTo = ((IsArray && RefTo == RefToKind.Regular) ? RefToKind.Regular : RefToKind.NoRef);
			RId2 rId = new RId2(m_RId, keepsArrayForm, refTo);
			// A library struct RId cannot simply be re-wrapped, so it is rebuilt from the external
			// block when the block can be resolved.
			if (LibBlockRef != null && m_RId.IsLibStruct)
			{
				IIECPLObject externalBlockLogic = GetExternalBlockLogic();
				if (externalBlockLogic != null)
				{
					rId = RIdCreationHelper.CreateRidFromBlock(externalBlockLogic, 0, keepsArrayForm, refTo);
				}
			}

			m_RId = rId;
			if (!keepsArrayForm)
			{
				m_ArrayDimensions = null;
			}

			return this;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ITypeData Siemens.Welrator.PlcLanguages.Public.BlockInterface.ITypeData.ElementType => ElementTypePrivate;

		/// <summary>
		/// Computes the same element RId as MakeElementType without creating or changing any
		/// instance.
		/// </summary>
		public RId2 GetElementTypeCurrentRId()
		{
			if (!IsArray && !IsReference)
			{
				return GetCurrentRId();
			}

			bool keepsArrayForm = IsArray && RefTo == RefToKind.Any;
			RefToKind refTo = ((IsArray && RefTo == RefToKind.Regular) ? RefToKind.Regular : RefToKind.NoRef);
			if (LibBlockRef != null && m_RId.IsLibStruct)
			{
				IIECPLObject externalBlockLogic = GetExternalBlockLogic();
				if (externalBlockLogic != null)
				{
					return RIdCreationHelper.CreateRidFromBlock(externalBlockLogic, 0, keepsArrayForm, refTo);
				}
			}

			return GetCurrentRId(new RId2(m_RId, keepsArrayForm, refTo), canBeArray: false);
		}

		/// <summary>
		/// Drops the leading ranks. For example, Array[0..1, 0..2] of Int with one rank stripped
		/// gives Array[0..2] of Int. It requires an array, and a count larger than the rank makes
		/// the array length negative, which throws OverflowException. An elementary type is copied
		/// directly, and other kinds are rebuilt by the factory from the RId.
		/// </summary>
		public ITypeDataPrivate RemoveRanks(int ranksToStrip)
		{
			Siemens.Welrator.Lang.Toolbox.Diagnostics.Verify(IsArray, "RemoveRanks called on non-array TypeData: {0}", ToDebugString());
			IDimension[] arrayDimensions = ArrayDimensions;
			IDimension[] remainingDimensions = new IDimension[arrayDimensions.Length - ranksToStrip];
			Array.Copy(arrayDimensions, ranksToStrip, remainingDimensions, 0, remainingDimensions.Length);
			string typename = ((RefTo == RefToKind.Any) ? ElementTypePrivate.ElementName : ElementName);
			string typeString = BuildTypeString(typename, remainingDimensions);
			ITypeDataPrivate typeDataPrivate;
			if (this is TypeDataElementary)
			{
				typeDataPrivate = new TypeDataElementary(this)
				{
					m_DisplayName = typeString,
					m_ArrayDimensions = remainingDimensions
				};
			}
			else
			{
				typeDataPrivate = TypeDataFactory.Instance.CreateFromRid(Context, typeString, m_RId, ArrayOfDtStructIndex, LibBlockRef, IsSymbolicAccessBlock, m_LineContext);
				typeDataPrivate.SetLineContext(m_LineContext);
			}

			// The result is rebuilt as an array without a reference, so a reference form of the
			// source is not carried over.
			if (IsReference)
			{
				typeDataPrivate.RId = new RId2(typeDataPrivate.RIdRaw, true, RefToKind.NoRef);
			}

			return typeDataPrivate;
		}

		/// <summary>
		/// A dynamic dimension is written as "*", so two dimensions, one dynamic and one 0..3, give
		/// "Array[*, 0..3] of Int".
		/// </summary>
		private static string BuildTypeString(string typename, IEnumerable<IDimension> dims)
		{
			return "Array[" + dims.Select((IDimension dim) => dim.IsDynamic ? "*" : $"{dim.LowerBound}..{dim.UpperBound}").Join(", ") + "] of " + typename;
		}

		/// <summary>
		/// Returns the message for the first failing dimension, or null when all dimensions pass.
		/// The limits are the 32-bit integer range when DInt array indices are supported and the
		/// 16-bit range otherwise. preserveType becomes true only outside symbol import/export,
		/// when both bounds of the failing dimension have values and the total element count fits.
		/// </summary>
		public CompilerMessage AreAllDimensionsValid(IDimension[] dims, out bool preserveType)
		{
			bool defaultIndices = GlobalContext.CurrentContext == OperationContext.IdeSymbolImportExport;
			preserveType = false;
			bool hasInt64ArrayDimensions = Context.Declaration.Features.SupportsDIntArrayIndices;
			bool arrayDimensionOverFlow = CheckForArrayDimensionOverFlow(dims);
			// The foreach casts each element to ArrayDimension and throws InvalidCastException for
			// any other IDimension.
			foreach (ArrayDimension arrayDimension in dims)
			{
				string constName;
				DimensionError dimensionError = arrayDimension.Check(!hasInt64ArrayDimensions, out constName);
				CompilerMessage result;
				switch (dimensionError)
				{
					case DimensionError.None:
						continue;
					case DimensionError.TooLow:
						{
							result = CompilerErrorFactory.CreateTypeError("MsgTypeDimensionLowerBoundTooLow", (hasInt64ArrayDimensions ? int.MinValue : (-32768)));
							break;
						}
					case DimensionError.TooHigh:
						{
							result = CompilerErrorFactory.CreateTypeError("MsgTypeDimensionUpperBoundTooHigh", (hasInt64ArrayDimensions ? int.MaxValue : 32767));
							break;
						}
					case DimensionError.LowerHigher:
						result = CompilerErrorFactory.CreateTypeError("MsgTypeDimensionUpperBoundLower", DisplayName);
						break;
					case DimensionError.InvalidConstant:
						result = CompilerErrorFactory.CreateTypeError("MsgTypeDimensionInvalidConstant", constName);
						break;
					case DimensionError.ConstNotFound:
						result = CompilerErrorFactory.CreateTypeError("MsgTypeDimensionConstNotFound", constName);
						break;
					case DimensionError.InvalidConstType:
						result = CompilerErrorFactory.CreateTypeError("MsgTypeDimensionConstInvalidType", constName);
						break;
					default:
						continue;
				}

				if (!defaultIndices && arrayDimension.Lower.Value != null && arrayDimension.Upper.Value != null && arrayDimensionOverFlow)
				{
					preserveType = true;
				}

				return result;
			}

			return null;
		}

		/// <summary>
		/// Returns true when the total element count stays below 4294967295. For example, two
		/// dimensions of 0..65535 give 65536 after the first, and the second's guard finds 65536
		/// greater than 4294967295 / 65536 = 65535, so the method returns false.
		/// </summary>
		private bool CheckForArrayDimensionOverFlow(IDimension[] dims)
		{
			long elementCount = 1L;
			foreach (IDimension dimension in dims)
			{
				// This counts the elements from the lower to the upper bound, so [0..9] counts 10.
				// When the product reaches 4294967295 it means overflow, and false is returned.
				long dimensionElementCount = (long)dimension.UpperBound - (long)dimension.LowerBound + 1;
				// The division guard runs before the multiplication, so the long product itself
				// cannot overflow, and a count of 0 or less skips it.
				if (dimensionElementCount > 0 && elementCount > 4294967295L / dimensionElementCount)
				{
					return false;
				}

				elementCount *= dimensionElementCount;
				if (elementCount >= 4294967295u)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// The maximum element count is the bit budget divided by the element bit size, and a
		/// result of 0 means a single element already exceeds the budget. For example, 134217728
		/// bits with 2048-bit elements gives 65536.
		/// </summary>
		public CompilerMessage GenerateTooManyArrayElementsError(ParameterArea remanence, int maxDBBitSizeCurPLC = -1)
		{
			if (maxDBBitSizeCurPLC == -1)
			{
				maxDBBitSizeCurPLC = GetMaxMemoryBandWidth();
			}

			long maxElementCount = maxDBBitSizeCurPLC / GetElementSize(remanence);
			return ((maxElementCount == 0L) ? CompilerErrorFactory.CreateTypeError("MsgSizeOfTypeTooLarge", ElementName) : CompilerErrorFactory.CreateTypeError("MsgTooManyArrayElements", ElementName, maxElementCount));
		}

		/// <summary>
		/// Falls back to a fixed budget when the declaration has no MDD cache.
		/// </summary>
		public int GetMaxMemoryBandWidth()
		{
			IMDDCache mDD = Context.Declaration.GetMDD();
			if (mDD == null)
			{
				return 134217728;
			}

			return mDD.MaxOptimizedDbBitSize;
		}

		/// <summary>
		/// UDTs take their padded layout size and multi-instances their block layout, while other
		/// kinds use ElementBitSize. A result of 0 becomes 8, so callers dividing by it never
		/// divide by zero.
		/// </summary>
		public uint GetElementSize(ParameterArea remanence)
		{
			uint elementSize = ElementBitSize;
			switch (Kind)
			{
				case TypeDataKind.Udt:
					elementSize = GetUDTSize(remanence);
					break;
				case TypeDataKind.FbVat:
					elementSize = GetMultiInstanceSize();
					break;
			}

			if (elementSize == 0)
			{
				elementSize = 8u;
			}

			return elementSize;
		}

		private uint GetUDTSize(ParameterArea remanence)
		{
			IDatatypeLayout datatypeLayout = GetBlockLayout()?.Datatype;
			if (datatypeLayout == null)
			{
				return 0u;
			}

			MemoryLayoutKind memoryLayoutKind = MemoryLayoutKind.Handle;
			// The unsigned subtraction selects ParameterArea values 2 and 3 in one comparison, and
			// those values are measured with the Raw layout.
			if ((uint)(remanence - 2) <= 1u)
			{
				memoryLayoutKind = MemoryLayoutKind.Raw;
			}

			return (uint)datatypeLayout.GetSize(memoryLayoutKind).PaddedBitSize;
		}

		/// <summary>
		/// Takes the largest of the TCom size, the classic area size and the larger of the retain
		/// and volatile areas rounded up by RoundUp64, and returns 32 when there is no layout.
		/// </summary>
		private uint GetMultiInstanceSize()
		{
			IBlockLayout blockLayout = GetBlockLayout()?.Block;
			if (blockLayout == null)
			{
				return 32u;
			}

			return (uint)Math.Max(Math.Max(blockLayout.TComSize, blockLayout.ClassicAreaSize), TypeDataUtilities.RoundUp64(Math.Max(blockLayout.RetainAreaSize, blockLayout.VolatileAreaSize)));
		}

		private IBlockMemoryLayout GetBlockLayout()
		{
			return GetExternalBlockLogic()?.BlockInterface.CreateDataView(ViewElements.All).BlockMemoryLayout;
		}

		private static void ParseArray(ref string input, out string arrayPart)
		{
			Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeParser.ParseArray(ref input, out arrayPart);
		}

		/// <summary>
		/// Only the sentinel is replaced. A null parse result leaves m_ArrayDimensions null, and
		/// IsArray then turns false.
		/// </summary>
		private void ReparseArray()
		{
			if (m_ArrayDimensions == s_NotParsedDimensions)
			{
				m_ArrayDimensions = BoundaryParser.Parse(DisplayName, m_LineContext)?.Dimensions;
			}
		}

		/// <summary>
		/// Reparses the display name after a constant was renamed and refreshes the dimensions, the
		/// string length and the normalised name. The dimensions are checked again only for a
		/// non-array type that is invalid and whose stored error is one of the two constant-related
		/// messages.
		/// </summary>
		public void OnStructuralConstantNameChange(IMember member)
		{
			BoundaryParser boundaryParser = BoundaryParser.Parse(DisplayName, m_LineContext);
			if (boundaryParser == null)
			{
				return;
			}

			m_ArrayDimensions = boundaryParser.Dimensions;
			m_StringLength = boundaryParser.StringLength;
			DisplayName = boundaryParser.GetNormalizedTypeName();
			if (m_ArrayDimensions == null || IsValid)
			{
				return;
			}

			IDeclaration declaration = Context.Declaration;
			ICompileMessage error = declaration.GetError(member.MemberID, MemberProperty.Type);
			string feedbackMessageId = error?.FeedbackMessageId;
			if (feedbackMessageId != "MsgTypeDimensionInvalidConstant" && feedbackMessageId != "MsgTypeDimensionConstInvalidType")
			{
				return;
			}

			CompilerMessage iNortaVelErrorInfo = AreAllDimensionsValid(m_ArrayDimensions, out bool preserveType);
			if (iNortaVelErrorInfo == null)
			{
				return;
			}

			// When the element count still fits outside the Constants section, the type is kept
			// with a Minor error; otherwise it becomes NotValid.
			if (preserveType && member.Section != Section.Constants)
			{
				SetToInvalid(iNortaVelErrorInfo, TypeErrorCategory.Minor);
			}
			else
			{
				SetToInvalid(iNortaVelErrorInfo, TypeErrorCategory.Medium);
			}

			declaration.SetError(member.MemberID, MemberProperty.Type, iNortaVelErrorInfo);
		}

		/// <summary>
		/// Resolves local constants always and global constants only when hideGlobConst is true.
		/// </summary>
		public string GetTypeNameWithoutConstants(bool hideGlobConst = false)
		{
			if (!UsesConstants)
			{
				return DisplayName;
			}

			return GetTypeNameWithResolvedSymbols(true, hideGlobConst, false);
		}

		/// <summary>
		/// Puts the array part, built from the dimensions with the requested constants resolved, in
		/// front of the element name with its string length resolved. A named value type is
		/// replaced by its operand type name when requested.
		/// </summary>
		private string GetTypeNameWithResolvedSymbols(bool resolveLocalConst, bool resolveGlobalConst, bool resolveNamedValueType)
		{
			ArrayDimension[] dims = null;
			if (m_ArrayDimensions != null)
			{
				dims = (m_ArrayDimensions as ArrayDimension[]) ?? m_ArrayDimensions.Cast<ArrayDimension>().ToArray();
			}

			StringBuilder stringBuilder = new StringBuilder();
			string elementTypeName = ((resolveNamedValueType && ReferencesNamedValueType) ? OperandType.ToString() : ElementName);
			stringBuilder.Append(BoundaryParser.BuildArrayPart(dims, resolveLocalConst, resolveGlobalConst, ((Enum)RefTo).HasFlag(RefToKind.Any)));
			stringBuilder.Append(BoundaryParser.UpdateStringLengthFromBoundary(elementTypeName, m_StringLength, true, resolveGlobalConst));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// String-length constants are checked first. Array dimensions count only when the context
		/// supports constants in type definitions, and reading them forces the deferred parse.
		/// </summary>
		public bool UsesConstants
		{
			get
			{
				if (m_StringLength != null && m_StringLength.UsesConstants)
				{
					return true;
				}

				if (m_ArrayDimensions == null)
				{
					return false;
				}

				if (!Context.SupportsConstInTypeDefinition)
				{
					return false;
				}

				ReparseArray();
				if (m_ArrayDimensions != null)
				{
					return m_ArrayDimensions.Any((IDimension dim) => ((ArrayDimension)(object)dim).UsesConstants);
				}

				return false;
			}
		}

		public bool UsesGlobalConstants
		{
			get
			{
				if (m_StringLength != null && m_StringLength.UsesGlobalConstants)
				{
					return true;
				}

				if (m_ArrayDimensions == null)
				{
					return false;
				}

				if (!Context.SupportsConstInTypeDefinition)
				{
					return false;
				}

				ReparseArray();
				if (m_ArrayDimensions != null)
				{
					return m_ArrayDimensions.Any((IDimension dim) => ((ArrayDimension)(object)dim).UsesGlobalConstants);
				}

				return false;
			}
		}

		public _TypeDataImpl.Boundary StringLength => m_StringLength;

		/// <summary>
		/// The setter rejects null, but the copy constructor and the predefined-type constructor
		/// bypass it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MemberContext Context
		{
			get
			{
				return m_Context;
			}
			set
			{
				m_Context = value ?? throw new ArgumentNullException("value");
			}
		}

		/// <summary>
		/// A source that is not a TypeData leaves every field at its default. The dimensions array
		/// and the string-length boundary are shared with the source, and m_Target is not copied.
		/// </summary>
		protected TypeData(ITypeDataPrivate tdi)
		{
			if (!(tdi is TypeData typeData))
			{
				return;
			}

			m_Context = typeData.m_Context;
			DisplayName = typeData.DisplayName;
			Kind = typeData.Kind;
			m_TypeError = typeData.m_TypeError;
			m_OperandType = typeData.m_OperandType;
			m_ElementBitSize = typeData.m_ElementBitSize;
			m_TypeFlags = typeData.m_TypeFlags;
			m_RId = typeData.m_RId;
			m_ArrayDimensions = typeData.m_ArrayDimensions;
			m_StringLength = typeData.m_StringLength;
			m_LineContext = typeData.m_LineContext;
			ReferenceKind = typeData.ReferenceKind;
			ReferencesNamedValueType = typeData.ReferencesNamedValueType;
		}

		/// <summary>
		/// ResetDataType runs first, so the name is the only value left over from construction.
		/// </summary>
		public TypeData(string displayName)
		{
			ResetDataType();
			DisplayName = displayName;
		}

		/// <summary>
		/// No context is assigned here, and the RId and display name come from the operand type
		/// alone.
		/// </summary>
		protected TypeData(TypeClass ot, ushort bitSize, TypeFlags typeFlags)
		{
			OperandType = ot;
			m_RId = new RId2(ot);
			DisplayName = OperandTypeUtilites.AsString(ot);
			m_ElementBitSize = bitSize;
			m_TypeFlags = typeFlags;
		}

		/// <summary>
		/// A valid type is returned as is. An invalid one is recreated from a valid raw RId, or
		/// else rebuilt from its display name with a struct RId assigned in the containing part.
		/// </summary>
		public ITypeDataPrivate Revalidate(IXmlPartLine line)
		{
			if (IsValid)
			{
				return this;
			}

			if (RIdRaw.IsValid)
			{
				return RecreateFromRId(line.Context);
			}

			ITypeDataPrivate typeDataPrivate = TypeDataFactory.Instance.Create(line.Context, m_DisplayName, LibBlockRef, line);
			typeDataPrivate.UpdateStructRId(line.ContainingPart);
			return typeDataPrivate;
		}

		private void SetToInvalid(string errorId, TypeErrorCategory typeErrorCategory = TypeErrorCategory.Major)
		{
			CompilerMessage iNortaVelErrorInfo = CompilerErrorFactory.CreateTypeError(errorId, DisplayName);
			SetToInvalid(iNortaVelErrorInfo, typeErrorCategory);
		}

		/// <summary>
		/// Predefined and elementary types cannot carry an error and throw when given one with a
		/// category above None. Minor only adds flags and keeps the type valid, Medium sets
		/// NotValid so sizes and dimensions read as empty, and Major resets the whole type. With
		/// None only the error is stored.
		/// </summary>
		public virtual ITypeDataPrivate SetToInvalid(CompilerMessage error, TypeErrorCategory typeErrorCategory)
		{
			if (this is PredefinedType || Kind == TypeDataKind.Elementary)
			{
				if (error != null && typeErrorCategory > TypeErrorCategory.None)
				{
					throw new NotSupportedException("cannot set an error on predefined type " + DisplayName + "(" + Kind.ToString() + ")");
				}

				return this;
			}

			m_TypeError = error;
			switch (typeErrorCategory)
			{
				case TypeErrorCategory.Minor:
					m_TypeFlags |= TypeFlags.DE_RankTooHigh | TypeFlags.DE_ByCopy;
					break;
				case TypeErrorCategory.Medium:
					Kind = TypeDataKind.NotValid;
					m_TypeFlags |= TypeFlags.DE_RankTooHigh | TypeFlags.DE_ByCopy;
					break;
				case TypeErrorCategory.Major:
					ResetDataType();
					break;
			}

			return this;
		}

		/// <summary>
		/// Only named-value-type types get a separate copy for each target, because the named value
		/// type is looked up by target.
		/// </summary>
		public virtual ITypeDataPrivate CloneForTarget(IDeclaration rootDecl)
		{
			if (ReferencesNamedValueType)
			{
				TypeData typeData = (TypeData)(object)Clone();
				typeData.m_Target = rootDecl.Target;
				return typeData;
			}

			return this;
		}

		public virtual void UpdateBlock(ICoreObject block, LibBlockRef libRef)
		{
			ThrowSupportedOnlyForExternals();
		}

		/// <summary>
		/// Splits off the array or reference prefix, replaces every occurrence of the old name in
		/// the base name, joins the parts again, and returns false when the new name is too long. A
		/// missing referenced type leaves a null base, and only the prefix remains.
		/// </summary>
		public virtual bool OnBlockRenamed(string oldTypeName, string typeName, ICoreObject block = null)
		{
			string baseName = DisplayName;
			string arrayPart = null;
			if (IsArray)
			{
				ParseArray(ref baseName, out arrayPart);
			}
			else if (IsReference)
			{
				ParseReference(out baseName, out arrayPart);
			}

			DisplayName = arrayPart + baseName?.Replace(oldTypeName, typeName);
			return CheckTypeNameLength();
		}

		/// <summary>
		/// An overlong name makes the type NotValid and records the error on the member of the
		/// stored line, which must be set.
		/// </summary>
		public bool CheckTypeNameLength()
		{
			if (!IsTypeNameTooLong())
			{
				return true;
			}

			SetToInvalid("MsgTypeNameLength", TypeErrorCategory.Medium);
			Context.Declaration.SetError(m_LineContext.MemberID, MemberProperty.Type, TypeError);
			return false;
		}

		/// <summary>
		/// The limit applies to the name with its double quotes removed, and the method returns
		/// false without a declaration or for an empty name.
		/// </summary>
		public bool IsTypeNameTooLong()
		{
			IDeclaration declaration = Context?.Declaration;
			if (declaration == null || DisplayName.IsEmpty())
			{
				return false;
			}

			string unquotedName = DisplayName.RemoveDoubleQuotes();
			return unquotedName.Length > 2048;
		}

		private void ThrowSupportedOnlyForExternals()
		{
			string declarationName = Context?.Declaration?.ToString() ?? "??";
			throw new BlockInterfaceException(declarationName + ": operation only supported for TypeDataExternal: " + this);
		}

		/// <summary>
		/// Only a struct that is not a reference gets a struct RId. PlusPLC and system-library
		/// creation draw a slot index, otherwise the index is 1. When slots run out, the type
		/// becomes NotValid, keeps a RId built with byte.MaxValue as the index, and the method
		/// returns false.
		/// </summary>
		public virtual bool UpdateStructRId(IXmlStructuralPartBase part)
		{
			if (Kind != TypeDataKind.Struct)
			{
				return true;
			}

			if (RefTo != 0)
			{
				return true;
			}

			byte b = 1;
			IDeclaration declaration = part.StorageManager.Declaration;
			bool drawsSlot = declaration.IsPlusPLC || BlockInterfaceContext.IsCreateSysLibActive;
			if (drawsSlot)
			{
				RIdSlots rIdSlots = part.GetRIdSlots(true);
				b = rIdSlots.TryRequestSlot();
				if (b == 0)
				{
					CompilerMessage iNortaVelErrorInfo = CompilerErrorFactory.CreateTypeError("MsgNoOfStructsExceedsLimit", DisplayName);
					SetToInvalid(iNortaVelErrorInfo, TypeErrorCategory.Medium);
					RId = new RId2(declaration.BlockType, byte.MaxValue, 0, IsArray, false, RefToKind.NoRef);
					return false;
				}
			}

			RId = new RId2(declaration.BlockType, b, 0, IsArray, false, RefToKind.NoRef);
			return true;
		}

		public virtual bool UpdateSimplifiedArrayRId(IXmlStructuralPartBase part)
		{
			return false;
		}

		public virtual RId2 MergeBlock(ICoreObject externalType)
		{
			ThrowSupportedOnlyForExternals();
			return RId2.Undef;
		}

		/// <summary>
		/// Carries the struct RId from a previous type. When neither type is a struct, only a
		/// library-struct array RId passes over from a non-array to an array, and any other pair
		/// throws.
		/// </summary>
		public void UpdateStructRId(ITypeDataPrivate oldTypeData)
		{
			if (Kind != TypeDataKind.Struct && oldTypeData.Kind != TypeDataKind.Struct)
			{
				RId2 rIdRaw = oldTypeData.RIdRaw;
				if (rIdRaw.IsLibStruct && rIdRaw.IsArray && !oldTypeData.IsArray && IsArray)
				{
					RId = oldTypeData.RIdRaw;
					return;
				}

				throw new ArgumentException("wrong argument oldTypeData (TypeData)");
			}

			RId = new RId2(oldTypeData.RIdRaw, IsArray, RefTo);
		}

		/// <summary>
		/// Applies an imported RId and reports the outcome as a code. A RidException thrown along
		/// the way turns into RIdDiffers.
		/// </summary>
		public RidChangeResult ImportRId(IXmlStructuralPartBase part, RId2 rid)
		{
			if (rid == RId)
			{
				return RidChangeResult.Success;
			}

			try
			{
				// For a declaration named CONDITIONS whose high part matches the masked value,
				// only the block number is taken over.
				if ((rid.High & 0xFFFE) == 512 && part.StorageManager.Declaration.Name == "CONDITIONS")
				{
					RId = RId.WithBlockNumber(rid.BlockNumber);
					return RidChangeResult.Success;
				}

				// A library struct moves its slot in the part, which is skipped when part is null,
				// and marks the storage root as having an assigned struct RId.
				if (rid.IsLibStruct)
				{
					if (part != null)
					{
						if (!part.ChangeStructRid(RId, rid))
						{
							return RidChangeResult.StructRidSlotError;
						}

						part.StorageRootPart.VersionData.Context |= InterfaceContext.StructRidAssigned;
					}

					RId = rid;
					return RidChangeResult.Success;
				}

				if (rid.IsArrayOfLibUdt)
				{
					// An array of library UDTs is accepted only when it equals the current RId
					// apart from the bits cleared by the mask.
					if ((uint)RId != ((uint)rid & 0xFFEFFFFFu))
					{
						return RidChangeResult.RIdDiffers;
					}

					RId = rid;
					return RidChangeResult.Success;
				}

				if (rid.Kind != RIdKind.StructureDescriptor)
				{
					return RidChangeResult.RIdDiffers;
				}

				if (!part.ChangeStructRid(RId, rid))
				{
					return RidChangeResult.StructRidSlotError;
				}

				// The read-back below goes through the RId getter, which can insert the containing
				// block number for struct kinds, and is compared with this declaration's block
				// number.
				RId = rid.WithBlockNumber(0);
				if ((ushort)RId.Low != part.StorageManager.Declaration.BlockLogicObject.Number)
				{
					return RidChangeResult.StructRidBlockNumberError;
				}

				return RidChangeResult.Success;
			}
			catch (RidException)
			{
				return RidChangeResult.RIdDiffers;
			}
		}

		/// <summary>
		/// Stores null as given but always returns a non-null string.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return m_DisplayName ?? string.Empty;
			}
			set
			{
				m_DisplayName = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string Siemens.Welrator.PlcLanguages.Public.BlockInterface.ITypeData.DisplayName => DisplayName;

		public TypeDataKind Kind { get; private set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsValid => Kind != TypeDataKind.NotValid;

		/// <summary>
		/// An invalid type without a stored error gets a generic "unknown type" message, which is
		/// created on first read and cached.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public CompilerMessage TypeError
		{
			[DebuggerStepThrough]
			get
			{
				if (m_TypeError == null && !IsValid)
				{
					m_TypeError = CompilerErrorFactory.CreateTypeError("MsgTypeUnknown", DisplayName);
				}

				return m_TypeError;
			}
		}

		/// <summary>
		/// Every assignment also overwrites Kind, so an explicit Kind such as TFB must be set after
		/// the operand type.
		/// </summary>
		public TypeClass OperandType
		{
			[DebuggerStepThrough]
			get { return (TypeClass)m_OperandType; }
			private set
			{
				m_OperandType = (byte)value;
				Kind = TypeClassUtilities.GetTypeDataKind(value);
			}
		}

		public virtual TypeClass BaseOperandType => PredefinedType.GetBaseType(OperandType, true);

		/// <summary>
		/// For arrays whose elements are by value only, complex internal or solely external, 8 bits
		/// are added to the element size before CalcArrayBitSize computes the total.
		/// </summary>
		public uint BitSize
		{
			[DebuggerStepThrough]
			get
			{
				uint totalBitSize = ElementBitSize;
				if (IsArray)
				{
					if (Utilities.Has(TypeFlags, TypeFlags.DE_ByValueOnly | TypeFlags.DE_ComplexInternal | TypeFlags.DE_SolelyExternal))
					{
						totalBitSize += 8;
					}

					totalBitSize = TypeDataUtilities.CalcArrayBitSize(this, totalBitSize);
				}

				return totalBitSize;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public uint ElementBitSize
		{
			[DebuggerStepThrough]
			get
			{
				if (!IsValid)
				{
					return 0u;
				}

				return m_ElementBitSize;
			}
			protected set
			{
				m_ElementBitSize = value;
			}
		}

		/// <summary>
		/// Named value types read the default from the manager of the line's part for this member,
		/// so the line must be set. A value that is not a named value gives an empty string.
		/// </summary>
		public virtual string TypeDefaultValue
		{
			get
			{
				if (!ReferencesNamedValueType)
				{
					return PredefinedType.GetTypeDefaultValue(OperandType) ?? string.Empty;
				}

				INamedValueTypeManager namedValueTypeManager = m_LineContext.ContainingPart.NamedValueTypeManager;
				DefaultValueInfo namedValueTypeDefaultValue = namedValueTypeManager.GetNamedValueTypeDefaultValue(m_LineContext.MemberID);
				if (!namedValueTypeDefaultValue.IsNamedValue)
				{
					return string.Empty;
				}

				return namedValueTypeDefaultValue.NumericValue;
			}
		}

		/// <summary>
		/// Strings under simplified allocation encode their maximum length in the RId. A local
		/// struct descriptor gets its block number from the FB declaration (when that is not an
		/// instance DB) or from the containing type, and falls back to the raw value when the
		/// containing type's RId is invalid.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public virtual RId2 RId
		{
			[DebuggerStepThrough]
			get
			{
				if (m_Context != null)
				{
					switch (Kind)
					{
						case TypeDataKind.Dt:
							if (IsAnyString && m_Context.SimplifiedArrayRIdAllocation)
							{
								return new RId2(OperandType, (ushort)MaxStringLength, m_RId.IsArray, m_RId.RefTo);
							}

							break;
						case TypeDataKind.Struct:
							if (m_RId.Kind == RIdKind.StructureDescriptor && !m_RId.IsLibStruct)
							{
								ushort blockNumber;
								if (m_Context.InsideTypeKind == TypeDataKind.Fb && !m_Context.Declaration.IsInstanceDB)
								{
									blockNumber = (ushort)m_Context.Declaration.BlockLogicObject.Number;
								}
								else
								{
									RId2 rId = m_Context.InsideType.RId;
									if (!rId.IsValid)
									{
										return m_RId;
									}

									blockNumber = m_Context.InsideType.RId.BlockNumber;
								}

								return m_RId.WithBlockNumber(blockNumber);
							}

							break;
					}
				}

				return m_RId;
			}
			set
			{
				m_RId = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public RId2 RIdRaw => m_RId;

		public RId2 GetCurrentRId()
		{
			return GetCurrentRId(IsExternalType ? RId : m_RId, IsArray);
		}

		/// <summary>
		/// Adjusts the RId by Kind. Some cases return early, and the rest get the block number of
		/// their own external block or of the containing type. Kinds up to Udt inside a library
		/// type are then passed through FixSDTStructRId, which depends on the declared order of
		/// TypeDataKind.
		/// </summary>
		private RId2 GetCurrentRId(RId2 rid, bool canBeArray)
		{
			bool keepsOwnBlockNumber = false;
			switch (Kind)
			{
				case TypeDataKind.NotValid:
					return RId2.Undef;
				case TypeDataKind.Dt:
					if (IsAnyString && m_Context.SimplifiedArrayRIdAllocation)
					{
						return new RId2(OperandType, (ushort)MaxStringLength, rid.IsArray, rid.RefTo);
					}

					return rid;
				case TypeDataKind.Elementary:
					return rid;
				case TypeDataKind.TFB:
				case TypeDataKind.FbVat:
					if (IsLibraryType && m_Context.IsPlusPLC)
					{
						return rid;
					}

					break;
				case TypeDataKind.Udt:
					if (IsLibraryType)
					{
						if (rid.IsLibStruct && m_Context.SimplifiedArrayRIdAllocation && GetExternalType() != null)
						{
							rid = RIdCreationHelper.CreateRidFromBlock(GetExternalBlockLogic(), 0, false);
						}

						return rid;
					}

					if (!m_Context.IsClassicPLC)
					{
						// An array of UDTs with a slot, or any array of UDTs under non-simplified
						// allocation, keeps the containing type's block number instead of the
						// UDT's own.
						keepsOwnBlockNumber = canBeArray && (ArrayOfDtStructIndex != 0 || !m_Context.SimplifiedArrayRIdAllocation);
					}

					break;
				case TypeDataKind.Struct:
					if (rid.IsLibStruct)
					{
						return rid;
					}

					break;
				case TypeDataKind.Fb:
					if (IsLibraryType && (Utilities.Has(m_TypeFlags, TypeFlags.DE_LibFB) || OperandType == TypeClass.IecTimer))
					{
						return rid;
					}

					if (rid.Kind == RIdKind.Block)
					{
						return rid;
					}

					break;
			}

			ITypeDataPrivate typeDataPrivate = m_Context?.InsideType;
			IIECPLObject iIECPLObject = null;
			if (IsExternalType && !keepsOwnBlockNumber)
			{
				iIECPLObject = GetExternalBlockLogic();
			}
			else if (typeDataPrivate != null)
			{
				iIECPLObject = typeDataPrivate.GetExternalBlockLogic();
			}

			if (iIECPLObject != null)
			{
				rid = rid.WithBlockNumber((ushort)iIECPLObject.Number);
			}

			if (typeDataPrivate != null && typeDataPrivate.IsLibraryType && Kind <= TypeDataKind.Udt)
			{
				rid = FixSDTStructRId.Fix(rid, !canBeArray);
			}

			return rid;
		}

		/// <summary>
		/// Only external types hold a slot, so the base always reports 0 and its setter throws.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public virtual byte ArrayOfDtStructIndex
		{
			get
			{
				return 0;
			}
			set
			{
				ThrowSupportedOnlyForExternals();
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsAnyString => Utilities.Has(m_TypeFlags, TypeFlags.DE_ComplexInternal);

		public bool IsByteBool()
		{
			if (IsType(TypeClass.Byte))
			{
				return ElementBitSize == 8;
			}

			return false;
		}

		public bool IsAnyChar()
		{
			if (!IsType(TypeClass.Char))
			{
				return IsType(TypeClass.BigChar);
			}

			return true;
		}

		/// <summary>
		/// A regular reference to an array of references goes two levels down, so for Array of
		/// REF_TO X the first step yields REF_TO X and the second yields X.
		/// </summary>
		public ITypeDataPrivate GetReferencedType()
		{
			switch (RefTo)
			{
				case RefToKind.Regular:
					if (!IsArray)
					{
						return ElementTypePrivate;
					}

					return ElementTypePrivate.ElementTypePrivate;
				case RefToKind.Any:
					return ElementTypePrivate;
				default:
					return null;
			}
		}

		public int CalcElementPosition(int[] currentIndices)
		{
			return Utilities.CalcElementPosition(ArrayDimensions, currentIndices, IsType(TypeClass.Byte));
		}

		public bool IsMultiInstance
		{
			get
			{
				if (Kind != TypeDataKind.FbVat)
				{
					return Kind == TypeDataKind.TFB;
				}

				return true;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsOddStringArray => Utilities.Has(m_TypeFlags, TypeFlags.DE_OddStringArray);

		/// <summary>
		/// Reverses SetMaxStringLength, so 2048 bits of String give 2048 / 8 - 2 = 254. Non-string
		/// types return -1, and an invalid string reads 0 bits and gives -2.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int MaxStringLength
		{
			get
			{
				switch (OperandType)
				{
					case TypeClass.String:
						return (int)(ElementBitSize / 8) - 2;
					case TypeClass.BigStr:
						return (int)(ElementBitSize / 16) - 2;
					default:
						return -1;
				}
			}
		}

		/// <summary>
		/// Relies on the declared order of TypeDataKind, where every kind after Struct is external.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsExternalType => Kind > TypeDataKind.Struct;

		public virtual ICoreObject GetExternalType()
		{
			return null;
		}

		public virtual ICoreObject GetExternalTypeFromLibrary()
		{
			return null;
		}

		public virtual ICoreObject GetExternalTypeInsideLibrary()
		{
			return null;
		}

		public virtual IIECPLObject GetExternalBlockLogicInsideLibrary()
		{
			return null;
		}

		/// <summary>
		/// Returns a clone whose name uses the operand type instead of the named value type, and
		/// which no longer references a named value type.
		/// </summary>
		public ITypeData TryGetNamedValueTypeBaseTypeData()
		{
			if (!ReferencesNamedValueType)
			{
				return null;
			}

			string typeNameWithResolvedSymbols = GetTypeNameWithResolvedSymbols(false, false, true);
			ITypeDataPrivate typeDataPrivate = Clone();
			typeDataPrivate.DisplayName = typeNameWithResolvedSymbols;
			typeDataPrivate.ReferencesNamedValueType = false;
			return typeDataPrivate;
		}

		/// <summary>
		/// In the base class GetExternalType returns null, so the result depends on how
		/// GetIECPLObject treats a null object.
		/// </summary>
		public IIECPLObject GetExternalBlockLogic()
		{
			ICoreObject externalType = GetExternalType();
			return externalType.GetIECPLObject();
		}

		public virtual ExtBlockRef ExtBlockRef => null;

		public virtual ICoreObject GetDirectLinkedExternalTypeForFailsafeCompile()
		{
			return null;
		}

		public IDeclaration GetExternalDeclaration()
		{
			ICoreObject externalType = GetExternalType();
			if (externalType == null)
			{
				return null;
			}

			return Utilities.GetDeclaration(externalType);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public virtual bool IsSymbolicAccessBlock => false;

		public virtual void UpdateSymbolicAccessFlag(bool newState)
		{
		}

		public virtual void SetLineContext(ILine line, ICoreObject relatedBlock = null)
		{
			if (ReferencesNamedValueType || m_ArrayDimensions != null || m_StringLength != null)
			{
				m_LineContext = line;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public virtual bool IsLibraryType => false;

		public virtual LibBlockRef LibBlockRef => null;

		public virtual Guid InstrTypeGuid => Guid.Empty;

		public bool ReferencesNamedValueType { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool PadArrayOfUdtToWord
		{
			get
			{
				if (IsArray && Kind == TypeDataKind.Udt)
				{
					return Context.GenerateOffsets1200V3;
				}

				return false;
			}
		}

		public bool IsReference => m_RId.IsReference;

		public RefToKind RefTo => m_RId.RefTo;

		public ReferenceKind ReferenceKind { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public TypeFlags TypeFlags => m_TypeFlags;

		/// <summary>
		/// True when the type is by copy, an array, a reference or a named-value-type reference.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool RequiresValidation => Utilities.Has(m_TypeFlags, TypeFlags.DE_ByCopy) || m_ArrayDimensions != null || IsReference || ReferencesNamedValueType;

		/// <summary>
		/// Returns null until a line is attached, because the lookup is keyed by the line's member
		/// ID and the target.
		/// </summary>
		public INamedValueType TryGetNamedValueType()
		{
			if (!ReferencesNamedValueType || m_LineContext == null)
			{
				return null;
			}

			INamedValueTypeManager namedValueTypeManager = m_LineContext.ContainingPart.NamedValueTypeManager;
			return namedValueTypeManager.GetNamedValueType(m_LineContext.MemberID, m_Target);
		}

		/// <summary>
		/// Always false for an invalid type, even when the stored operand type matches.
		/// </summary>
		[DebuggerStepThrough]
		public bool IsType(TypeClass operandType)
		{
			if (OperandType == operandType)
			{
				return Kind != TypeDataKind.NotValid;
			}

			return false;
		}

		void ITypeDataInitializer.AssignKind(TypeDataKind kind)
		{
			Kind = kind;
		}

		RId2 ITypeDataInitializer.GetRawRid()
		{
			return m_RId;
		}

		void ITypeDataInitializer.AssignTypeFlags(TypeFlags typeFlags)
		{
			m_TypeFlags = typeFlags;
		}

		void ITypeDataInitializer.SetTypeFlag(TypeFlags flagToSet)
		{
			m_TypeFlags |= flagToSet;
		}

		void ITypeDataInitializer.AssignContext(MemberContext context)
		{
			Context = context;
		}

		/// <summary>
		/// Stores the sentinel, so the dimensions are parsed from the display name on first use.
		/// </summary>
		void ITypeDataInitializer.AssignIsArray(bool isArray)
		{
			IsArray = isArray;
		}

		void ITypeDataInitializer.AssignStringLength(_TypeDataImpl.Boundary stringLength)
		{
			m_StringLength = stringLength;
		}

		void ITypeDataInitializer.AssignArrayDimensions(IDimension[] dimensions)
		{
			m_ArrayDimensions = dimensions;
		}

		/// <summary>
		/// Also derives Kind, so AssignKind has to come after it to take effect.
		/// </summary>
		void ITypeDataInitializer.AssignOperandType(TypeClass operandType)
		{
			OperandType = operandType;
		}

		void ITypeDataInitializer.AssignElementBitSize(uint elementBitSize)
		{
			m_ElementBitSize = elementBitSize;
		}

		void ITypeDataInitializer.SetToInvalid(string errorId, TypeErrorCategory typeErrorCategory)
		{
			SetToInvalid(errorId, typeErrorCategory);
		}

		public override string ToString()
		{
			return DisplayName;
		}

		public virtual ITypeDataPrivate Clone()
		{
			return new TypeData(this);
		}

		/// <summary>
		/// Only a Byte whose size differs is changed. A size other than 1, such as 8 (a ByteBool),
		/// sets the shared-struct and name flags, and a size of 1 clears them.
		/// </summary>
		public virtual ITypeDataPrivate UpdateByteBool(uint boolBitSize)
		{
			if (OperandType == TypeClass.Byte && ElementBitSize != boolBitSize)
			{
				ElementBitSize = boolBitSize;
				if (ElementBitSize != 1)
				{
					m_TypeFlags |= TypeFlags.DE_SharedStructHandling | TypeFlags.DE_Name;
				}
				else
				{
					m_TypeFlags &= ~(TypeFlags.DE_SharedStructHandling | TypeFlags.DE_Name);
				}
			}

			return this;
		}

		/// <summary>
		/// Keeps the display name, turning null into empty, and clears everything else to the
		/// invalid defaults. Subclasses extend it to drop their library data.
		/// </summary>
		public virtual void ResetDataType()
		{
			if (m_DisplayName == null)
			{
				m_DisplayName = string.Empty;
			}

			OperandType = TypeClass.NotValid;
			ElementBitSize = 0u;
			m_TypeFlags = TypeFlags.DE_RankTooHigh | TypeFlags.DE_ByCopy;
			RId = RId2.Undef;
			ReferenceKind = ReferenceKind.None;
			ReferencesNamedValueType = false;
		}

		/// <summary>
		/// The prefix is always "REF_TO ", and the base name is null when there is no referenced
		/// type.
		/// </summary>
		private void ParseReference(out string input, out string arrayPart)
		{
			arrayPart = Reference;
			input = GetReferencedType()?.ElementName;
		}

		[ExcludeFromCodeCoverage]
		public string ToDebugString()
		{
			string debugText = "type=" + DisplayName + " rid=" + RId.ToDebugString();
			if (m_TypeError != null)
			{
				debugText = debugText + " error=" + m_TypeError;
			}

			return debugText;
		}

		/// <summary>
		/// Recreates the type with slot index 0, keeping the display name, library reference,
		/// symbolic-access flag and line of this instance.
		/// </summary>
		private ITypeDataPrivate RecreateFromRId(MemberContext context)
		{
			return TypeDataFactory.Instance.CreateFromRid(context, m_DisplayName, m_RId, 0, LibBlockRef, IsSymbolicAccessBlock, m_LineContext);
		}
	}
}
