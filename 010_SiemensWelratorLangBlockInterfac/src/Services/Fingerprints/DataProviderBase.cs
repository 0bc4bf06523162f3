/*
 * Base for fingerprint data providers. The explicit interface entry point stores the sink and only
 * then calls the derived ProvideData, so DataSink is null until a caller goes through
 * IFingerprintDataSource.ProvideData. The data view and the structural view of the declaration are
 * each built on first access and then reused for the provider's lifetime.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;

internal abstract class DataProviderBase : IFingerprintDataSource
{
	private MemberView m_DataView;

	private MemberView m_StructuralView;

	protected IDeclaration Declaration { get; }

	protected IFingerprintDataSink DataSink { get; private set; }

	protected MemberView DataView => m_DataView ?? (m_DataView = BlockInterface.Utilities.CreateDataView(Declaration, ViewElements.MemberAndAttributesAndValue | ViewElements.MarkerRules));

	protected MemberView StructuralView
	{
		get
		{
			IDeclaration declaration = Declaration;
			// The structural view comes from the declaration itself, while the data view above
			// comes from the shared utilities; both request the same view elements.
			return m_StructuralView ?? (m_StructuralView = (MemberView)declaration.CreateStructuralView(ViewElements.MemberAndAttributesAndValue | ViewElements.MarkerRules));
		}
	}

	internal DataProviderBase(IDeclaration decl)
	{
		Declaration = decl ?? throw new ArgumentNullException("decl");
	}

	FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
	{
		DataSink = dataSink ?? throw new ArgumentNullException("dataSink");
		return ProvideData();
	}

	protected abstract FingerprintDataProviderResult ProvideData();

	protected static string GetCompleteMemberName(IMember member)
	{
		// The name path segments are joined with a double-quote character, so segments Motor and
		// Speed give Motor"Speed.
		return BlockInterface.Utilities.GetNamePath(member).Join("\"");
	}
}
