/*
 * Resolves PLC type names to ISplSwType objects for a given VELVOTROInfo. ResolveType first parses
 * the name as an elementary operand type class, then looks it up as an entry in the PLC's library,
 * and falls back to the Unknown operand type when neither works. GetTypeConverter wraps a PLC in a
 * private ITypeConverter whose only method forwards to ResolveType, so both routes give the same
 * results.
 */
using System;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.API.CrossReference;
using Siemens.Welrator.Lang.Cache;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CommonUtilities;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using libTypeSystem = Siemens.Welrator.Lang.API.TypeSystem;

namespace Siemens.Welrator.Lang.TypeSystem.DOLInternal
{
	public static class TypeConverterExtensions
	{
		public static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType ResolveType(this Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROInfo plc, string typeName)
		{
			if (plc == null)
			{
				throw new System.ArgumentNullException("plc");
			}

			// Null or empty names return Unknown without consulting the library.
			if (string.IsNullOrEmpty(typeName))
			{
				return Types.DOLInternal.TypeSystem.TypeSystemUtilities.ToOperandSoftwareType(TypeClass.Unknown, false);
			}

			if (OperandTypeUtilites.TryParse(typeName, out TypeClass typeClass, true))
			{
				return Types.DOLInternal.TypeSystem.TypeSystemUtilities.ToOperandSoftwareType(typeClass, false);
			}

			// A null library result, for example on an online PLC or an unknown name, becomes the
			// Unknown operand type.
			return ResolveLibType(plc, typeName) ?? Types.DOLInternal.TypeSystem.TypeSystemUtilities.ToOperandSoftwareType(TypeClass.Unknown, false);
		}

		private static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType ResolveLibType(Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROInfo plc, string typeName)
		{
			// Library lookup is skipped for online PLCs.
			if (plc.IsOnline)
			{
				return null;
			}

			// A missing library gives a null element through the null-conditional chain, which
			// then ends in the null return below.
			var libElement = plc.PlcLibrary?.LookupInLibrary(typeName);
			var blockFcBody = libElement?.ConcretePart as IIECPLObject;

			// Only library elements whose concrete part is an IEC object are turned into
			// types; missing entries give null.
			if (blockFcBody == null)
			{
				return null;
			}

			TypeClass typeClass;
			// FC maps to FC_ANY, FB to FB_ANY and DB to UDT_ANY; any other block type throws
			// instead of returning null, so it does not reach the Unknown fallback.
			switch (blockFcBody.Blocktype)
			{
				case BlockClass.FC:
					typeClass = TypeClass.FC_ANY;
					break;

				case BlockClass.FB:
					typeClass = TypeClass.FB_ANY;
					break;

				case BlockClass.DB:
					typeClass = TypeClass.UDT_ANY;
					break;

				default:
					throw new System.InvalidOperationException("BlockType=" + blockFcBody.Blocktype);
			}

			// The runtime id is built from the block type and the element's part number, narrowed
			// to ushort.
			var runtimeId = new RId2(
				blockFcBody.Blocktype,
				(ushort)libElement.OriginalPartNumber,
				true);

			var compatibilityWrapperFactory = libTypeSystem.SplTypes.GetCompatibilityWrapperFactory();

			var externalType = InterfaceModelHelper.GetExternalTypeName(blockFcBody.CoreObject);

			return compatibilityWrapperFactory.CreateType(typeClass, (uint)runtimeId, externalType);
		}

		public static Siemens.Welrator.PlcLanguages.BlockLogic.ITypeConverter GetTypeConverter(this Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROInfo plc)
		{
			if (plc == null)
			{
				throw new System.ArgumentNullException("plc");
			}

			// Each call creates a new converter bound to the given PLC.
			return new TypeConverter(plc);
		}

		private sealed class TypeConverter : Siemens.Welrator.PlcLanguages.BlockLogic.ITypeConverter
		{
			private readonly VELVOTROInfo m_PLC;

			public TypeConverter(VELVOTROInfo plc)
			{
				this.m_PLC = plc;
			}

			/// <summary>
			/// Explicit interface implementation, reachable only through ITypeConverter.
			/// </summary>
			Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType Siemens.Welrator.PlcLanguages.BlockLogic.ITypeConverter.ConvertToOperandSoftwareType(string typeString)
			{
				return this.m_PLC.ResolveType(typeString);
			}
		}
	}
}
