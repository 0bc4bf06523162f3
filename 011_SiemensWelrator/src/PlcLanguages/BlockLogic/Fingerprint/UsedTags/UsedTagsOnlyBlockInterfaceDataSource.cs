/*
 * Writes the part of a block's used-tag data that concerns its interface to a fingerprint sink.
 * While the ident manager is registered in forward mode, ProvideData first writes sorted global
 * constants that have a location with NetId zero. For an instance DB it then appends the source
 * block's fingerprint, followed by the fingerprints of blocks or UDTs referenced by the interface,
 * in name order. Each referenced block contributes, as raw bytes, the fingerprint its own
 * container computes under the same UsedTagsOnlyBlockInterface id. The result is Ok when any step
 * wrote data and NotSupported otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DataProviderReturnCode = Siemens.Welrator.PlcLanguages.Fingerprints.DataProviderReturnCode;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;
using IdentManagerRegisterMode = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.UsedTags
{
	internal class UsedTagsOnlyBlockInterfaceDataSource : IFingerprintDataSource
	{
		private readonly FingerprintId m_FingerprintIdUsedTagsOnlyBlockInterface = new FingerprintId("UsedTagsOnlyBlockInterface");

		private readonly IIdentManagerExternal m_IdentManager;
		private readonly ICoreObject m_CoreObject;

		public UsedTagsOnlyBlockInterfaceDataSource(IIdentManagerExternal identManager, ICoreObject coreObject)
		{
			m_IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
			m_CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));
		}

		public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
		{
			bool dataProvided = false;

			using (m_IdentManager.Register(IdentManagerRegisterMode.Forward))
			{
				// The three steps run in a fixed order, and all of them run because |= does not
				// short-circuit. Reordering them changes the fingerprint bytes.
				dataProvided |= ProvideDataForGlobalConstants(dataSink);
				dataProvided |= ProvideDataForSourceBlockOfIDB(dataSink);
				dataProvided |= ProvideDataForBlocksOrUdtsUsedInBlockInterface(dataSink);
			}

			return dataProvided
				? new FingerprintDataProviderResult(DataProviderReturnCode.Ok)
				: new FingerprintDataProviderResult(DataProviderReturnCode.NotSupported);
		}

		private static string GetLegacyDisplay(IIdent ident)
		{
			return (ident as IIdentDisplay)?.GetLegacyDisplay();
		}

		private bool ProvideDataForGlobalConstants(IFingerprintDataSink dataSink)
		{
			bool dataProvided = false;

			// Each qualifying constant writes its legacy display key, string value and type name,
			// in that order.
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

		private IEnumerable<(string, IGlobalConstant)> GetGlobalConstantIdents()
		{
			// Sorting by legacy display with the invariant culture keeps the write order
			// independent of how the ident manager enumerates constants.
			return m_IdentManager
				.GetIdentsByType(typeof(IGlobalConstant), true).OfType<IGlobalConstant>()
				.Select(ident => (GetLegacyDisplay(ident), ident))
				.OrderBy(tuple => tuple.Item1, StringComparer.InvariantCulture);
		}

		private bool CheckLocations(IIdent ident)
		{
			foreach (Lang.CrossReference.DOLExternal.CrossRefLocation location in ident.Locations)
			{
				// Here a constant qualifies when at least one location has NetId zero, the
				// opposite of the test in UsedTagsDataSource. Constants without locations are
				// skipped.
				if (location.NetId == 0)
				{
					return true;
				}
			}
			return false;
		}

		// Document: "4.9 IF TSC belongs to a SourceBlockOfIDB"
		private bool ProvideDataForSourceBlockOfIDB(IFingerprintDataSink dataSink)
		{
			// Only instance DBs have a source block, so any other object contributes nothing in
			// this step.
			if (!m_CoreObject.IsInstanceDB())
			{
				return false;
			}

			ICoreObject sourceBlockCoreObject = m_CoreObject.GetSourceBlockOfIDB(true);
			return AddUsedTagsFingerprintToData(dataSink, sourceBlockCoreObject);
		}

		// Possible call flow:
		//		4.9  IF TSC belongs to a SourceBlockOfIDB
		//		4.12 Blocks or UDTs that are used in Block_Interface
		private bool AddUsedTagsFingerprintToData(IFingerprintDataSink dataSink, ICoreObject block)
		{
			// Returns false without writing when the block is missing, has no fingerprint
			// container, or yields a null, invalid or disabled fingerprint. This lets callers
			// combine the results with OR.
			if (block == null)
			{
				return false;
			}

			IFingerprintContainer fingerprintContainer = block.GetService<IFingerprintContainer>();
			if (fingerprintContainer == null)
			{
				return false;
			}

			IFingerprint usedTagBlockInterface = fingerprintContainer.ComputeFingerprint(m_FingerprintIdUsedTagsOnlyBlockInterface);
			if (usedTagBlockInterface is null || !usedTagBlockInterface.IsValid || !usedTagBlockInterface.IsEnabled)
			{
				return false;
			}

			dataSink.AddData(usedTagBlockInterface.RawData);

			return true;
		}
		
		#region "PPJ 4.11|4.12 Blocks or UDTs that are used in Block_Interface"
		// Document: "4.12 Blocks or UDTs that are used in Block_Interface"
		private bool ProvideDataForBlocksOrUdtsUsedInBlockInterface(IFingerprintDataSink dataSink)
		{
			bool dataProvided = false;
			foreach (ICoreObject block in GetBlocksOrUdtsUsedInBlockInterface())
			{
				dataProvided |= AddUsedTagsFingerprintToData(dataSink, block);
			}
			return dataProvided;
		}

		private IEnumerable<ICoreObject> GetBlocksOrUdtsUsedInBlockInterface()
		{
			// Ordering the referenced blocks by name with the invariant culture fixes the sequence
			// in which their fingerprints are appended.
			return InterfaceModelHelper.EnumerateBlocksUsedInBlockInterface(m_CoreObject, false, true, true)
				.OrderBy(GetBlockName, StringComparer.InvariantCulture);
		}

		private string GetBlockName(ICoreObject block)
		{
			return block.GetName();
		}
		#endregion
	}
}
