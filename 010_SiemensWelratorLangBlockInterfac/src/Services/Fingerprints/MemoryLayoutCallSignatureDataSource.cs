using System;
using System.Runtime.CompilerServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;

/// <summary>
/// Call-signature layout source; DB blocks are rejected because data blocks have no call signature.
/// </summary>
internal sealed class MemoryLayoutCallSignatureDataSource : MemoryLayoutDataSource
{
	public MemoryLayoutCallSignatureDataSource(IDeclaration decl)
		: base(decl)
	{
	}

	protected override FingerprintDataProviderResult SignatureDataProvider(IDeclaration decl, IFingerprintDataSink dataSink)
	{
		if (decl.BlockType == BlockClass.DB)
		{
			throw new NotSupportedException("The fingerprint is not supported by any data-type!");
		}
		ILineContainer rootPart = decl.RootPart;
		bool isValid = WalkData(rootPart, dataSink, CallerSignatureLineProcessingDataGenerator);
		return new FingerprintDataProviderResult(isValid ? DataProviderReturnCode.ValidData : DataProviderReturnCode.InvalidData);
	}

	private MemoryLayoutDataSource.LineProcessingData CallerSignatureLineProcessingDataGenerator(BlockInterface.ILine line)
	{
		if (!line.IsSection)
		{
			return CommonLineProcessingGenerator(line);
		}
		Section section = line.Section;
		// Only the parameter sections (Input, Output, InOut, Ret) shape the call signature: each
		// writes its section line through WriteSectionLineData and has its members walked. Every
		// other section is skipped together with everything under it.
		if (section == Section.InOut || section == Section.Output || section == Section.Ret || section == Section.Input)
		{
			return new MemoryLayoutDataSource.LineProcessingData(WriteSectionLineData, line);
		}
		return new MemoryLayoutDataSource.LineProcessingData(null, null);
	}
}
