using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints
{
	// Extends the IFingerprintDataSource interface with class specific 
	// do methods that are needed to process the data correctly (e.g. Add flags, replace array-id against array-dim).
	//
	// This implementation reflects the essential nature of interfaces for interface lifecycle, like function call layout & 
	// function call compile time. This means the fingerprint data is used to decide if a spot can be linked or not.
	//
	internal sealed class MemoryLayoutStructureSignatureDataSource : MemoryLayoutDataSource
	{
		private readonly IFingerprintDataSource m_MemorySizesDataSource;

		public MemoryLayoutStructureSignatureDataSource(
			IDeclaration decl,
			IFingerprintDataSource memorySizesDataSource)
			: base(decl)
		{
			// A memory sizes source is required because its data always precedes the structure
			// walk.
			m_MemorySizesDataSource = memorySizesDataSource ?? throw new ArgumentNullException("memorySizesDataSource");
		}

		protected override FingerprintDataProviderResult SignatureDataProvider(IDeclaration decl, IFingerprintDataSink dataSink)
		{
			// The memory sizes come first in the stream. If they fail, the line walk is skipped
			// and the result is invalid.
			Boolean createdTheData = m_MemorySizesDataSource.ProvideData(dataSink).IsDataValid;
			createdTheData = createdTheData &&
				WalkData(
					decl.RootPart,
					dataSink,
					StructureSignatureLineProcessingDataGenerator);

			return new FingerprintDataProviderResult(
				createdTheData ? DataProviderReturnCode.DataProviderValid : DataProviderReturnCode.DataProviderInvalid);
		}

		private LineProcessingData StructureSignatureLineProcessingDataGenerator(ILine line)
		{
			// Lines with slot access are neither written nor expanded, so they never affect this
			// fingerprint.
			if (IsAccessedBySlotInInOutSection(line))
			{
				return new LineProcessingData(null, null);
			}

			if (!line.IsSection)
			{
				return CommonLineProcessingGenerator(line);
			}

			switch (line.Section)
			{
				// Return, Retain and None sections are skipped together with everything under
				// them. Other sections write their marker and then have their lines expanded.
				case Section.Return:
				case Section.Retain:
				case Section.None:
					return new LineProcessingData(null, null);
				default:
					return new LineProcessingData(WriteSectionLineData, line);
			}
		}

		private static Boolean IsAccessedBySlotInInOutSection(ILine line)
		{
			return line.ParameterAccess == ParameterAccess.Slot;
		}
	}
}
