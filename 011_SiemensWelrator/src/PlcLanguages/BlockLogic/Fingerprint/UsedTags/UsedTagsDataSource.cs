/*
 * Feeds a block's used-tag data into a fingerprint sink in three steps. It writes sorted simple
 * accesses, then sorted global constants that have a location with a nonzero NetId, then the raw
 * bytes of the block's own UsedTagsOnlyBlockInterface fingerprint. ProvideData keeps the ident
 * manager registered in forward mode while the steps run. It reports Ok if any step wrote
 * something and NotSupported otherwise. Ident lists are sorted by their legacy display string, so
 * the write order, and with it the fingerprint, does not depend on enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;
using IdentManagerRegisterMode = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.UsedTags
{
	internal class UsedTagsDataSource : IFingerprintDataSource
	{
		private readonly IIdentManagerExternal m_IdentManager;
		private readonly ICoreObject m_CoreObject;
		/// <summary>
		/// Id under which the block's fingerprint container is asked for the interface-only
		/// used-tags fingerprint that is embedded here.
		/// </summary>
		private readonly FingerprintId m_FingerprintIdUsedTagsOnlyBlockInterface = new FingerprintId("UsedTagsOnlyBlockInterface");

		public UsedTagsDataSource(IIdentManagerExternal identManager, ICoreObject coreObject)
		{
			m_IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
			m_CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));
		}

		public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
		{
			bool dataProvided = false;

			// The registration is disposed when the using block ends, so all ident queries below
			// must stay inside it.
			using (m_IdentManager.Register(IdentManagerRegisterMode.Forward))
			{
				// The non-short-circuiting |= runs all three providers even after one has already
				// returned true.
				dataProvided |= ProvideDataForSimpleAccesses(dataSink);
				dataProvided |= ProvideDataForGlobalConstants(dataSink);
				dataProvided |= ProvideDataForTagUsagesInBlockInterface(dataSink);
			}

			return dataProvided
				? new FingerprintDataProviderResult(DataProviderReturnCode.Ok)
				: new FingerprintDataProviderResult(DataProviderReturnCode.NotSupported);
		}

		private bool ProvideDataForSimpleAccesses(IFingerprintDataSink dataSink)
		{
			bool dataProvided = false;

			// Each valid access writes its legacy display key, absolute display, type name and
			// range, in this fixed order. Changing the order or the fields changes every resulting
			// fingerprint.
			foreach ((string sSimpleAccessIdentKey, ISimpleAccess simpleAccessIdent) in GetSimpleAccessIdents())
			{
				if (simpleAccessIdent.IsValid())
				{
					dataProvided = true;

					dataSink.AddString(sSimpleAccessIdentKey);
					dataSink.AddString(simpleAccessIdent.AbsDispString);
					dataSink.AddString(simpleAccessIdent.Type.Name);
					dataSink.AddString(simpleAccessIdent.Range.ToString());

					// In case we are dealing with a structured access, we need to add other data as well in order to obtain correct fingerprint values or deltas.
					if (simpleAccessIdent is IStructuredTagAccess tagAccess)
					{
						// Structured accesses also contribute their data type block's legacy
						// display and number, but only when that block exists and is valid.
						IDataTypeBlock dataTypeBlock = tagAccess.GetDataTypeBlock();
						if (dataTypeBlock != null && dataTypeBlock.IsValid())
						{
							dataSink.AddString(GetLegacyDisplay(dataTypeBlock));
							dataSink.AddInt(dataTypeBlock.Number);
						}
					}
				}
			}
			return dataProvided;
		}

		private static string GetLegacyDisplay(IIdent ident)
		{
			// Returns null for idents that do not implement IIdentDisplay. The invariant culture
			// comparer sorts such null keys before all strings.
			return (ident as IIdentDisplay)?.GetLegacyDisplay();
		}

		private IEnumerable<(string, ISimpleAccess)> GetSimpleAccessIdents() // string: sLegacyDisplay
		{
			return m_IdentManager
				.GetIdentsByType(typeof(ISimpleAccess), true).OfType<ISimpleAccess>()
				.Select(ident => (GetLegacyDisplay(ident), ident))
				.OrderBy(tuple => tuple.Item1, StringComparer.InvariantCulture);
		}

		private bool ProvideDataForGlobalConstants(IFingerprintDataSink dataSink)
		{
			bool dataProvided = false;

			foreach ((string sGlobalConstantIdentKey, IGlobalConstant globalConstantIdent) in GetGlobalConstantIdents())
			{
				if (globalConstantIdent.IsValid() && CheckLocations(globalConstantIdent))
				{
					dataProvided = true;

					dataSink.AddString(sGlobalConstantIdentKey);
					dataSink.AddString(globalConstantIdent.StringValue);
					dataSink.AddString(globalConstantIdent.Type.Name);
				}
			}
			return dataProvided;
		}
		private IEnumerable<(string, IGlobalConstant)> GetGlobalConstantIdents() // string: sLegacyDisplay
		{
			return m_IdentManager
				.GetIdentsByType(typeof(IGlobalConstant), true).OfType<IGlobalConstant>()
				.Select(ident => (GetLegacyDisplay(ident), ident))
				.OrderBy(tuple => tuple.Item1, StringComparer.InvariantCulture);
		}
		private bool CheckLocations(IIdent ident)
		{
			foreach (Lang.CrossReference.DOLExternal.CrossRefLocation location in ident.Locations)
			{
				// A constant counts when any of its locations has a nonzero NetId. An ident with
				// no locations yields false and is skipped.
				if (location.NetId != 0)
				{
					return true;
				}
			}
			return false;
		}

		private bool ProvideDataForTagUsagesInBlockInterface(IFingerprintDataSink dataSink)
		{
			IFingerprintContainer fpContainer = m_CoreObject.GetService<IFingerprintContainer>();
			if (fpContainer == null)
			{
				return false;
			}

			// Appends the raw bytes of the interface-only fingerprint that this block's own
			// container computes. A missing container, or a null, invalid or disabled fingerprint,
			// contributes nothing.
			IFingerprint fpUsedTagBlockInterface = fpContainer.ComputeFingerprint(m_FingerprintIdUsedTagsOnlyBlockInterface);
			if (fpUsedTagBlockInterface is null || !fpUsedTagBlockInterface.IsValid || !fpUsedTagBlockInterface.IsEnabled)
			{
				return false;
			}

			dataSink.AddData(fpUsedTagBlockInterface.RawData);

			return true;
		}
	}
}
