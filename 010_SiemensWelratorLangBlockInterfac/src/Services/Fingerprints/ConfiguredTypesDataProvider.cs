/*
 * Feeds a fingerprint sink with two block timestamps of a declaration: when its structure was
 * modified and when its OMSp type was modified. Classic PLC declarations get NotSupported and
 * write nothing. Each timestamp is written as a label string, then its text and its tick count.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;

internal class ConfiguredTypesDataProvider : DataProviderBase
{
	internal ConfiguredTypesDataProvider(IDeclaration decl)
		: base(decl)
	{
	}

	protected override FingerprintDataProviderResult ProvideData()
	{
		if (base.Declaration.IsClassicPLC)
		{
			return new FingerprintDataProviderResult(DataProviderReturnCode.NotSupported);
		}
		return ProvideConfiguredTypeData();
	}

	private FingerprintDataProviderResult ProvideConfiguredTypeData()
	{
		IIECPLTimeStamps blockTimestamps = base.Declaration.BlockTimestamps;
		base.DataSink.AddString("StructureModified");
		AddTimestamp(blockTimestamps.StructureModified);
		base.DataSink.AddString("OMSpTypeModified");
		AddTimestamp(blockTimestamps.OMSpTypeModified);
		return new FingerprintDataProviderResult(DataProviderReturnCode.ValidData);
	}

	private void AddTimestamp(DateTime timestamp)
	{
		// Invariant culture keeps the text the same on every machine locale, so one timestamp
		// always yields the same sink input; the ticks that follow keep sub-second precision that
		// the text form drops.
		base.DataSink.AddString(timestamp.ToString(System.Globalization.CultureInfo.InvariantCulture));
		base.DataSink.AddLong(timestamp.Ticks);
	}
}
