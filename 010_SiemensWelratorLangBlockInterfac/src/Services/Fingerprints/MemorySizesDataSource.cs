/*
 * Writes a block's memory sizes into a fingerprint sink and picks what to write by block type:
 * function slot counts for FB and FC, data type sizes for TYPED, and area sizes for the listed DB
 * kinds and DRIVEDATA_TYPE. The layout comes from the declaration's IMemberStructuralView service
 * and is used only once it has offsets; otherwise the result is invalid and nothing is written.
 * Each group of integers sits between its own begin and end markers. The structure signature
 * source runs this first, and its whole result is invalid if this one is.
 */
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints
{
	// Provides the memory sizes of a block (function slots, data type sizes or block area sizes)
	// as fingerprint data.
	//
	// This implementation reflects the essential nature of interfaces for interface lifecycle, like function call layout & 
	// function call compile time. This means the fingerprint data is used to decide if a spot can be linked or not.
	//
	internal class MemorySizesDataSource : IFingerprintDataSource
	{
		/// <summary>
		/// Marker pairs that bracket each kind of size group, so slot, area and data-type groups
		/// are set apart in the stream even when their numbers are equal.
		/// </summary>
		private readonly Byte[] s_SlotMemoryLayoutBegin = Guid.Parse("{B99E41D4-A86B-48F7-9DDD-A6D37E426A29}").ToByteArray();
		private readonly Byte[] s_SlotMemoryLayoutEnd = Guid.Parse("{A95AC5C2-6CFD-4AF8-8D9C-4CABAB0165EC}").ToByteArray();
		private readonly Byte[] s_AreaMemoryLayoutBegin = Guid.Parse("{4D7FA920-B8F2-4998-8CAE-E54DB560C0A0}").ToByteArray();
		private readonly Byte[] s_AreaMemoryLayoutEnd = Guid.Parse("{22DE02DE-00E0-452E-B14F-71B81E24D020}").ToByteArray();
		private readonly Byte[] s_DataTypeMemoryLayoutBegin = Guid.Parse("{BC285AAD-DD33-4A17-8C1E-2321653DE06F}").ToByteArray();
		private readonly Byte[] s_DataTypeMemoryLayoutEnd = Guid.Parse("{D1D4CF4D-1C59-4F75-9E9C-1E360978F568}").ToByteArray();

		private readonly IDeclaration m_Declaration;

		public MemorySizesDataSource(IDeclaration declaration)
		{
			if (declaration == null)
			{
				throw new ArgumentNullException("declaration");
			}

			m_Declaration = declaration;
		}

		/// <summary>
		/// Any block type not listed throws NotSupportedException rather than returning an invalid
		/// result.
		/// </summary>
		public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
		{
			IBlockMemoryLayout memoryLayout = GetMemoryLayout(m_Declaration);
			if (memoryLayout == null)
			{
				return ToFingerprintDataProviderResult(dataIsValid: false);
			}

			// The switch is reached only when a layout exists, so an unsupported block type
			// without offsets returns invalid instead of throwing.
			switch (m_Declaration.BlockType)
			{
				case Types.DOLExternal.TypeSystem.BlockClass.FB:
				case Types.DOLExternal.TypeSystem.BlockClass.FC:
					return ToFingerprintDataProviderResult(WalkMemorySlots(memoryLayout.FunctionSlots, dataSink));

				case Types.DOLExternal.TypeSystem.BlockClass.TYPED:
					return ToFingerprintDataProviderResult(WalkDataType(memoryLayout.Datatype, dataSink));

				case Types.DOLExternal.TypeSystem.BlockClass.DB_PLC_NON_SHARED_VERSION_STATION:
				case Types.DOLExternal.TypeSystem.BlockClass.DB_PLC_LINK_ONLY:
				// DRIVEDATA_TYPE: type of block attribute "DriveData" 
				case Types.DOLExternal.TypeSystem.BlockClass.DRIVEDATA_TYPE:
					return ToFingerprintDataProviderResult(WalkBlockMemorySizes(memoryLayout.Block, dataSink));

				default:
					throw new NotSupportedException(String.Format("The block-type {0} is not supported!", m_Declaration.BlockType));
			}
		}

		private FingerprintDataProviderResult ToFingerprintDataProviderResult(Boolean dataIsValid)
		{
			return new FingerprintDataProviderResult(
				dataIsValid ? DataProviderReturnCode.DataProviderValid : DataProviderReturnCode.DataProviderInvalid);
		}

		/// <summary>
		/// Writes eight counts in this fixed order; reordering them changes the bytes, and with
		/// them the fingerprint, of every FB and FC.
		/// </summary>
		private Boolean WalkMemorySlots(IFunctionSlotInformation functionSlots, IFingerprintDataSink dataSink)
		{
			if (functionSlots == null)
			{
				return false;
			}

			dataSink.AddData(s_SlotMemoryLayoutBegin);

			dataSink.AddInt(functionSlots.SlotPointerCount);
			dataSink.AddInt(functionSlots.SlotBitCount);
			dataSink.AddInt(functionSlots.Slot8Count);
			dataSink.AddInt(functionSlots.Slot16Count);
			dataSink.AddInt(functionSlots.Slot32Count);
			dataSink.AddInt(functionSlots.Slot64Count);
			dataSink.AddInt(functionSlots.SlotRealCount);
			dataSink.AddInt(functionSlots.NativeLocalSlotPointerCount);

			dataSink.AddData(s_SlotMemoryLayoutEnd);
			return true;
		}

		/// <summary>
		/// Writes five integers between the markers: the unoptimized size and then the optimized
		/// size, each as bit size and padded bit size, followed by the widest member's bit size.
		/// </summary>
		private Boolean WalkDataType(IDatatypeLayout dataTypeLayout, IFingerprintDataSink dataSink)
		{
			if (dataTypeLayout == null)
			{
				return false;
			}

			dataSink.AddData(s_DataTypeMemoryLayoutBegin);

			AddStructSize(dataTypeLayout.GetSize(MemoryLayoutKind.Unoptimized), dataSink);
			AddStructSize(dataTypeLayout.GetSize(MemoryLayoutKind.Optimized), dataSink);
			dataSink.AddInt(dataTypeLayout.WidestMemberBitSize);

			dataSink.AddData(s_DataTypeMemoryLayoutEnd);
			return true;
		}

		/// <summary>
		/// Writes the volatile, retain and classic area sizes, in that order.
		/// </summary>
		private Boolean WalkBlockMemorySizes(IBlockLayout blockLayout, IFingerprintDataSink dataSink)
		{
			if (blockLayout == null)
			{
				return false;
			}

			dataSink.AddData(s_AreaMemoryLayoutBegin);

			dataSink.AddInt(blockLayout.VolatileAreaSize);
			dataSink.AddInt(blockLayout.RetainAreaSize);
			dataSink.AddInt(blockLayout.ClassicAreaSize);

			dataSink.AddData(s_AreaMemoryLayoutEnd);
			return true;
		}

		/// <summary>
		/// A missing service, a missing layout or a layout without offsets each give null, which
		/// ProvideData turns into an invalid result.
		/// </summary>
		private IBlockMemoryLayout GetMemoryLayout(IDeclaration declaration)
		{
			IMemberStructuralView structure = (IMemberStructuralView)declaration.GetService(typeof(IMemberStructuralView));
			IBlockMemoryLayout memoryLayout = structure?.BlockMemoryLayout;
			if (memoryLayout == null || !memoryLayout.HasOffsets)
			{
				return null;
			}

			return memoryLayout;
		}

		private void AddStructSize(StructSize structSize, IFingerprintDataSink dataSink)
		{
			dataSink.AddInt(structSize.BitSize);
			dataSink.AddInt(structSize.PaddedBitSize);
		}
	}
}
