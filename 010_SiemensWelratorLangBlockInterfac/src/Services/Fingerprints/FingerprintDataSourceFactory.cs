/*
 * Picks the fingerprint data source for a block interface object. The declaration is read from the
 * raw core object in the configuration data. Only objects in a plus target get a real source, and
 * only for the caller or structure memory-layout fingerprint, each of which also needs the
 * declaration to have offsets. Every other request gets a shared source that reports NotSupported
 * without touching the sink.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;

internal sealed class FingerprintDataSourceFactory : DlcBase, IFingerprintDataSourceFactory
{
	/// <summary>
	/// Source that ignores the sink and returns a fixed return code; the two shared static
	/// instances below cover the InvalidData and NotSupported answers.
	/// </summary>
	private sealed class InvalidFingerprintDataSource : IFingerprintDataSource
	{
		private readonly DataProviderReturnCode returnCode;

		public InvalidFingerprintDataSource(DataProviderReturnCode returnCode)
		{
			this.returnCode = returnCode;
		}

		FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
		{
			return new FingerprintDataProviderResult(returnCode);
		}
	}

	private static readonly IFingerprintDataSource s_InvalidDataSourceInstance = new InvalidFingerprintDataSource(DataProviderReturnCode.InvalidData);

	private static readonly IFingerprintDataSource s_NotSupportedDataSourceInstance = new InvalidFingerprintDataSource(DataProviderReturnCode.NotSupported);

	IFingerprintDataSource IFingerprintDataSourceFactory.CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
	{
		if (computationContext == null)
		{
			throw new ArgumentNullException("computationContext", "The parameter must not be NULL!");
		}
		// A raw object that is not an ICoreObject, or one with no declaration, ends in
		// ArgumentException instead of a NotSupported source.
		ICoreObject blockInterfaceObject = configurationData.RawObject as ICoreObject;
		IDeclaration declaration = ((blockInterfaceObject != null) ? BlockInterface.Utilities.GetDeclaration(blockInterfaceObject) : null);
		if (declaration == null)
		{
			throw new ArgumentException("Failed to retrieve the interface declaration from the configuration data!", "configurationData");
		}
		if (MemoryLayoutSignatureServiceUtil.Instance.IsCoreObjectInPlusTarget(blockInterfaceObject))
		{
			if (computationContext.FingerprintId == FingerprintId.CallerMemoryLayout)
			{
				return FingerprintDataSourceRequiresValidOffsets(declaration, (IDeclaration decl) => MemoryLayoutDataSource.CreateCallSignatureProviderInstanceFrom(decl));
			}
			if (computationContext.FingerprintId == FingerprintId.StructureMemoryLayout)
			{
				return FingerprintDataSourceRequiresValidOffsets(declaration, (IDeclaration decl) => MemoryLayoutDataSource.CreateStructureSignatureProviderInstanceFrom(decl));
			}
		}
		return s_NotSupportedDataSourceInstance;
	}

	/// <summary>
	/// When the declaration has no offsets the generator is never called and the shared InvalidData
	/// source is returned, so callers can tell an unusable declaration from an unsupported
	/// fingerprint request.
	/// </summary>
	private static IFingerprintDataSource FingerprintDataSourceRequiresValidOffsets(IDeclaration declaration, Func<IDeclaration, IFingerprintDataSource> dataSourceGeneratorFunc)
	{
		if (!declaration.HasOffsets)
		{
			return s_InvalidDataSourceInstance;
		}
		return dataSourceGeneratorFunc(declaration);
	}
}
