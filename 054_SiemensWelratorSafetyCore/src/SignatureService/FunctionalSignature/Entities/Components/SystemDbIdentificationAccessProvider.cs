/*
 * Decides whether an offline block is a system instance data block that needs a generated
 * identity, and builds that identity string. The constructor registers six rules, and each rule
 * pairs a predicate with an id function. IsRelevant finds the first predicate that matches a block
 * and records the block's state in a cache. GetIdentityForType then runs the matching id function
 * once and stores the result in that same state. Cover driver instance blocks get a coded start
 * value of their module, and the control and frame logic blocks get a string built from their
 * runtime group number. GetIdentityForType calls IsRelevant itself, so no call order is needed,
 * but it throws for a block that is not relevant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
	class SystemDbIdentificationAccessProvider : IDbIdentificationAccessProvider
	{
		/// <summary>
		/// Computes the numeric start value that becomes the identity of cover instance blocks.
		/// </summary>
		readonly ICodedIdentificationStartValues m_codedIdentificationStartValues;
		/// <summary>
		/// Turns the cover's module into its diverse form before the start value is computed from
		/// it.
		/// </summary>
		readonly Func<IFModule, IDiverseFModule> m_ModuleDiversification;
		/// <summary>
		/// Tells GetRtgNumber which slot of a runtime group holds each kind of system block, so the
		/// group that owns a block can be found by comparing that slot with the block.
		/// </summary>
		private static readonly IDictionary<SystemBlockInstanceIdentityTypeNames, Func<IFRuntimegroup, IFBlock>> s_RuntimegroupToBlockModelMap = new Dictionary<SystemBlockInstanceIdentityTypeNames, Func<IFRuntimegroup, IFBlock>>()
		{
			{ SystemBlockInstanceIdentityTypeNames.Control1, runtimegroup => runtimegroup.ControlBlocks.Control1Instance },
			{ SystemBlockInstanceIdentityTypeNames.Control2, runtimegroup => runtimegroup.ControlBlocks.Control2Instance },
			{ SystemBlockInstanceIdentityTypeNames.ControlD, runtimegroup => runtimegroup.ControlBlocks.ControlDInstance },
			{ SystemBlockInstanceIdentityTypeNames.ControlRt,runtimegroup => runtimegroup.FrameLogicBlocks.CtrlRtInstance },
			{ SystemBlockInstanceIdentityTypeNames.FetLi, runtimegroup => runtimegroup.FrameLogicBlocks.FEtLIInstance}
		};
		/// <summary>
		/// Holds one state for every block ever passed to IsRelevant, relevant or not. Entries are
		/// never removed or replaced, so a block's relevance is decided only once per provider.
		/// </summary>
		readonly IDictionary<IOfflineBlockBase, BlockRelevanceSignatureState> m_Cache;
		/// <summary>
		/// The most recently added cache entry, a default pair with a null key until the first
		/// block is inspected. Its Value is the same object as the cache entry, so a value set
		/// through either one is seen by both.
		/// </summary>
		KeyValuePair<IOfflineBlockBase, BlockRelevanceSignatureState> m_LastChecked;
		/// <summary>
		/// Per-block record of relevance, of the rule predicate that matched and of the identity
		/// once it is computed. Not-relevant states carry no predicate, and CalculatedValue stays
		/// empty until SetValue is called.
		/// </summary>
		internal class BlockRelevanceSignatureState
		{
			public bool IsRelevant { get; }
			public string CalculatedValue { get; private set; }
			public Predicate<IFInstanceDataBlock> Predicate { get; }
			public bool IsCalculated { get; private set; }
			private BlockRelevanceSignatureState(bool isRelevant, string calculatedValues, Predicate<IFInstanceDataBlock> predicate)
			{
				IsRelevant = isRelevant;
				CalculatedValue = calculatedValues;
				Predicate = predicate;
			}
			public static BlockRelevanceSignatureState GetNewNotRelevantBlockState()
			{
				return new BlockRelevanceSignatureState(false, string.Empty, null);
			}
			public static BlockRelevanceSignatureState GetNewRelevantBlockState(Predicate<IFInstanceDataBlock> predicate)
			{
				return new BlockRelevanceSignatureState(true, string.Empty, predicate);
			}
			/// <summary>
			/// Rejects null or empty values, so a stored identity is never empty. IsCalculated is
			/// set only here, and the lookups in GetIdentityForType test it.
			/// </summary>
			public void SetValue(string value)
			{
				if (string.IsNullOrEmpty(value))
					throw new System.InvalidOperationException();
				CalculatedValue = value;
				IsCalculated = true;
			}
		}
		/// <summary>
		/// Each rule maps a predicate for identifying a dbBlock to a function that calculates the id string. 
		/// </summary>
		private readonly IDictionary<Predicate<IFInstanceDataBlock>, Func<IFInstanceDataBlock, string>> m_DbBlockAccessRulesDictionary;

		/// <summary>
		/// Both arguments are checked up front, although only the cover rule uses them. Each
		/// AddRule call creates a new delegate that becomes a dictionary key, and
		/// TryFindAccessRulePredicate hands back that same key, which is how CalculateValue later
		/// finds the matching id function.
		/// </summary>
		public SystemDbIdentificationAccessProvider(ICodedIdentificationStartValues codedIdentificationStartValues, Func<IFModule, IDiverseFModule> moduleDiversification)
		{
			if (null == codedIdentificationStartValues)
				throw new System.ArgumentNullException("codedIdentificationStartValues");
			if (null == moduleDiversification)
				throw new System.ArgumentNullException("moduleDiversification");

			m_codedIdentificationStartValues = codedIdentificationStartValues;
			m_ModuleDiversification = moduleDiversification;
			m_Cache = new Dictionary<IOfflineBlockBase, BlockRelevanceSignatureState>();
			m_DbBlockAccessRulesDictionary = new Dictionary<Predicate<IFInstanceDataBlock>, Func<IFInstanceDataBlock, string>>();

			AddRule(IsCoverIdb, GetIdForCoverIdb);
			AddRule(IsControl1Idb, GetIdForControl1Idb);
			AddRule(IsControl2Idb, GetIdForControl2Idb);
			AddRule(IsControlRtIdb, GetIdForControlRtIdb);
			AddRule(IsControlDIdb, GetIdForControlDIdb);
			AddRule(IsFetLiDb, GetIdForFetLiDb);
		}

		/// <summary>
		/// Answers from the cache when the block was seen before; otherwise it tests the rules and
		/// caches the answer. Only instance data blocks that carry a block extension can match a
		/// rule, and any other block is cached as not relevant.
		/// </summary>
		public bool IsRelevant(IOfflineBlockBase dataBlockBase)
		{
			if (m_Cache.ContainsKey(dataBlockBase))
			{
				return m_Cache[dataBlockBase].IsRelevant;
			}

			// compare name vs extension, we need a concrete type implementing the extension
			var dataBlock = dataBlockBase as IFInstanceDataBlock;
			if (null != dataBlock && dataBlock.HasBlockExtension)
			{
				Predicate<IFInstanceDataBlock> matchingPredicate;
				if (TryFindAccessRulePredicate(dataBlock, out matchingPredicate))
				{
					AddInspectedBlock(dataBlock, true, matchingPredicate);
					return true;
				}
			}
			// Reached both for blocks without a usable extension and for extension blocks that no
			// rule matches.
			AddInspectedBlock(dataBlockBase, isRelevant: false, accessRulePredicate: null);
			return false;
		}

		/// <summary>
		/// Example: for a Control1 block in runtime group 3, the first call runs IsRelevant, finds
		/// no calculated value and calls CalculateValue, which stores and returns
		/// Control1IDB_RTG3_1461. A later call returns the stored string.
		/// </summary>
		public string GetIdentityForType(IOfflineBlockBase dataBlockBase)
		{
			// check singleton cache, check multi cache, check rules dictionary
			// multi cache is really not important as we usually ask only once for the identity
			if (!IsRelevant(dataBlockBase))
				throw new System.InvalidOperationException(Message(dataBlockBase));
			// The last-checked shortcut and the cache hold the same state object, so both checks
			// see a value that was set earlier.
			if (dataBlockBase == m_LastChecked.Key && m_LastChecked.Value.IsCalculated)
				return m_LastChecked.Value.CalculatedValue;
			if (m_Cache[dataBlockBase].IsCalculated)
				return m_Cache[dataBlockBase].CalculatedValue;
			return CalculateValue(dataBlockBase);
		}
		/// <summary>
		/// Matches only system driver instance blocks of the cover group whose block name is the
		/// cover driver or the cover connector driver. Matching extensions that are not driver
		/// instances are left out.
		/// </summary>
		private static bool IsCoverIdb(IFInstanceDataBlock fBlock)
		{
			bool isCoverExtensionIdb = fBlock.FBlockExtension.Role == BlockMainRole.Idb
									&& fBlock.FBlockExtension.Origin == BlockOrigin.SystemDriver
									&& fBlock.FBlockExtension.Group == BlockGroup.Cover;
			if (isCoverExtensionIdb &&
			    (fBlock.FBlockExtension.BlockName == BlockName.DriverCover ||
			     fBlock.FBlockExtension.BlockName == BlockName.DriverCoverConnector))
			{
				// consider only instance dbs to allow IS loads
				return fBlock.FBlockExtension is IDriverInstance;
			}
			return false;
		}

		/// <summary>
		/// Each of these predicates searches all runtime groups of the block's failsafe program and
		/// matches when the block is the instance held in the given slot. The Has check keeps an
		/// empty slot from being read.
		/// </summary>
		private static bool IsControl1Idb(IFInstanceDataBlock fBlock)
		{
			return GetRtgControlBlocks(fBlock).Any(t => t.HasControl1Instance && t.Control1Instance.Equals(fBlock));
		}

		private static bool IsControl2Idb(IFInstanceDataBlock fBlock)
		{
			return GetRtgControlBlocks(fBlock).Any(t => t.HasControl2Instance && t.Control2Instance.Equals(fBlock));
		}

		private static bool IsControlRtIdb(IFInstanceDataBlock fBlock)
		{
			return GetRtgFrameLogicBlocks(fBlock).Any(t => t.HasCtrlRtInstance && t.CtrlRtInstance.Equals(fBlock));
		}

		private static bool IsControlDIdb(IFInstanceDataBlock fBlock)
		{
			return GetRtgControlBlocks(fBlock).Any(t => t.HasControlDInstance && t.ControlDInstance.Equals(fBlock));
		}

		private static bool IsFetLiDb(IFInstanceDataBlock fBlock)
		{
			return GetRtgFrameLogicBlocks(fBlock).Any(t => t.HasFEtLIInstance && t.FEtLIInstance.Equals(fBlock));
		}

		private static string GetIdForControl1Idb(IFInstanceDataBlock fBlock)
		{
			return GetIdStringFor(SystemBlockInstanceIdentityTypeNames.Control1, fBlock);
		}

		private static string GetIdForControl2Idb(IFInstanceDataBlock fBlock)
		{
			return GetIdStringFor(SystemBlockInstanceIdentityTypeNames.Control2, fBlock);
		}

		private static string GetIdForControlDIdb(IFInstanceDataBlock fBlock)
		{
			return GetIdStringFor(SystemBlockInstanceIdentityTypeNames.ControlD, fBlock);
		}

		private static string GetIdForControlRtIdb(IFInstanceDataBlock fBlock)
		{
			return GetIdStringFor(SystemBlockInstanceIdentityTypeNames.ControlRt, fBlock);
		}

		private static string GetIdForFetLiDb(IFInstanceDataBlock fBlock)
		{
			return GetIdStringFor(SystemBlockInstanceIdentityTypeNames.FetLi, fBlock);
		}

		/// <summary>
		/// The cover db for inst id n is assigned to coded ident value in the same way as one page of the corresponding cover module.
		/// </summary>
		private string GetIdForCoverIdb(IFInstanceDataBlock fBlock)
		{
			var driverInstance = fBlock.FBlockExtension as IDriverInstance;
			if (null == driverInstance)
				throw new System.ArgumentNullException("The given block " + fBlock.Name + " is not a driver instance block.");
			var module = driverInstance.GetDriverConceptInstance<IDriverCoverInstance>().Module.Module;
			var startValue = m_codedIdentificationStartValues.CalculateStartValue(m_ModuleDiversification(module));
			return startValue.ToString();
		}

		/// <summary>
		/// Returns the first registered predicate that accepts the block, or null together with
		/// false. Predicates are evaluated until one matches.
		/// </summary>
		private bool TryFindAccessRulePredicate(IFInstanceDataBlock fBlock, out Predicate<IFInstanceDataBlock> predicate)
		{
			predicate = m_DbBlockAccessRulesDictionary.Keys.FirstOrDefault(p => p(fBlock));
			return predicate != null;
		}

		/// <summary>
		/// Every runtime group lookup starts from the CPU that owns the block, so the block must
		/// have an FCpu with a failsafe program.
		/// </summary>
		private static IFProgram GetFailsafeProgram(IFBlock obj)
		{
			return obj.FCpu.FailsafeProgram;
		}

		/// <summary>
		/// Single requires that exactly one runtime group holds the block in the slot picked by the
		/// navigation function; it throws when no group or several groups do.
		/// </summary>
		private static int GetRtgNumber(IFInstanceDataBlock fBlock, System.Func<IFRuntimegroup, IFBlock> blockavigation)
		{
			// the runtime group number is integrity information and no diversity, is does not require extra data diversification
			return GetFailsafeProgram(fBlock).Runtimegroups.Single(t => object.Equals(blockavigation(t), fBlock)).RuntimegroupID;
		}

		private static IEnumerable<IFRuntimegroupControlBlocks> GetRtgControlBlocks(IFInstanceDataBlock fBlock)
		{
			return GetFailsafeProgram(fBlock).Runtimegroups.Select(t => t.ControlBlocks);
		}

		private static IEnumerable<IFRuntimegroupFrameLogicBlocks> GetRtgFrameLogicBlocks(IFInstanceDataBlock fBlock)
		{
			return GetFailsafeProgram(fBlock).Runtimegroups.Select(t => t.FrameLogicBlocks);
		}

		/// <summary>
		/// Joins the type name, the runtime group number and that number times 487. Example:
		/// ControlRt in runtime group 2 gives ControlRtIDB_RTG2_974.
		/// </summary>
		private static string GetIdStringFor(SystemBlockInstanceIdentityTypeNames identityTypeName, IFInstanceDataBlock dataBlock)
		{
			var rtgNumber = GetRtgNumber(dataBlock, s_RuntimegroupToBlockModelMap[identityTypeName]);
			return string.Format("{0}IDB_RTG{1}_{2}", identityTypeName.ToString(), rtgNumber, (rtgNumber * 487));
		}

		/// <summary>
		/// Called at most once per block, because IsRelevant returns early on a cache hit and
		/// Dictionary.Add would throw on a repeated key.
		/// </summary>
		private void AddInspectedBlock(IOfflineBlockBase fBlock, bool isRelevant, Predicate<IFInstanceDataBlock> accessRulePredicate)
		{
			var state = isRelevant ? BlockRelevanceSignatureState.GetNewRelevantBlockState(accessRulePredicate): BlockRelevanceSignatureState.GetNewNotRelevantBlockState();
			m_LastChecked = new KeyValuePair<IOfflineBlockBase, BlockRelevanceSignatureState>(fBlock, state);
			m_Cache.Add(m_LastChecked);
		}

		/// <summary>
		/// Reached only for relevant blocks, so the state has a predicate and the block is an
		/// instance data block. The predicate looks up the id function that was registered with it,
		/// and the result is stored so later calls skip the calculation.
		/// </summary>
		private string CalculateValue(IOfflineBlockBase dataBlockBase)
		{
			BlockRelevanceSignatureState state;
			if (m_LastChecked.Key == dataBlockBase)
			{
				state = m_LastChecked.Value;
			}
			else
			{
				state = m_Cache[dataBlockBase];
			}
			var dbBlock = dataBlockBase as IFInstanceDataBlock;
			// ReSharper disable once PossibleNullReferenceException
			var value = m_DbBlockAccessRulesDictionary[state.Predicate].Invoke(dbBlock);
			state.SetValue(value);
			return value;
		}

		/// <summary>
		/// Used when GetIdentityForType is given a block that no rule matches.
		/// </summary>
		private static string Message(IOfflineBlockBase dataBlockBase)
		{
			return "No identity provider rule available for " + dataBlockBase.Name + ". Please ask IsRelevant before!";
		}
		/// <summary>
		/// Dictionary.Add rejects a second rule whose predicate delegate is equal to an existing
		/// one.
		/// </summary>
		private void AddRule(Predicate<IFInstanceDataBlock> predicate, Func<IFInstanceDataBlock, string> rule)
		{
			m_DbBlockAccessRulesDictionary.Add(predicate, rule);
		}
	}
}
