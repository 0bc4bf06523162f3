/*
 * Base syntax-check rule that reports an error when an access reaches a not-coded parameter of an
 * F-library block, either through a member access resolved by the subclass or through an InOut pin
 * of a called FB box. Validate first asks the subclass's PreValidate, then
 * HasAccessToNotCodedParameter, and on a hit logs S7FCO_ERR_NON_CODED_PARAM_ACCESS_NOT_ALLOWED
 * with the parameter name. Whether a parameter is coded comes from the library know-how: a classic
 * lookup for classic CPUs, the member-information table otherwise. Blocks that are not library
 * blocks, and a null block, always count as coded.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base
{
	[ConsistencyRule(EddContext.FCCodeEditor | EddContext.FBCodeEditor, SimaticEnvironments.Onboard)]
	internal abstract class SyntaxCheckRuleAccessToNotCodedParameter : SyntaxCheckRuleBase
	{
		/// <summary>
		/// Null when the ident wrapper is not an IInterfaceAccessInfo; Validate then returns a
		/// successful result without checking.
		/// </summary>
		protected IInterfaceAccessInfo? m_InterfaceAccessInfo;
		
		protected SyntaxCheckRuleAccessToNotCodedParameter(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand, IFailsafeObjectFactory failsafeObjectFactory, IIdentManagerExternal identManagerExternal, IFailsafeKnowHowFactory knowHowFactory) : base(feedbackContext)
		{
			m_InterfaceAccessInfo = identWrapper as IInterfaceAccessInfo;
			CheckOperand = checkOperand;
			FailsafeObjectFactory = failsafeObjectFactory;
			IdentManagerExternal = identManagerExternal;
			KnowHowFactory = knowHowFactory;
		}

		public override SyntaxCheckRuleResult Validate()
		{
			var ret = new SyntaxCheckRuleResult();
			// A new result stays successful unless MessageCell is set, so every early return means
			// no finding.
			if (!PreValidate() || m_InterfaceAccessInfo is null)
			{
				return ret;
			}

			if (HasAccessToNotCodedParameter())
			{
				ret.MessageCell = GenerateMessage("S7FCO_ERR_NON_CODED_PARAM_ACCESS_NOT_ALLOWED",
					new object[] {GetNameOfAccessedNotCodedParameter()});
			}
			
			return ret;
		}

		protected abstract bool PreValidate();

		protected ICheckOperand CheckOperand { get; }
		protected IFailsafeObjectFactory FailsafeObjectFactory { get; }
		protected IIdentManagerExternal IdentManagerExternal { get; }
		protected IFailsafeKnowHowFactory KnowHowFactory { get; }
		protected ILibraryKnowHow LibraryKnowHow => KnowHowFactory.LibraryKnowHow;
		protected ILibraryKnowHowPlus LibraryKnowHowPlus => KnowHowFactory.LibraryKnowHowPlus;

		/// <summary>
		/// Helper for subclasses: returns the multi-instance block only when the access has a data
		/// member that is an FUP box whose multi-instance parent has a block. Otherwise it returns
		/// false and leaves calledBlock as the caller passed it.
		/// </summary>
		protected bool TryGetCalledBlockFromMultiInstanceAccess(ref IOfflineBlockBase? calledBlock)
		{
			if (!m_InterfaceAccessInfo!.HasDataMember ||
			    !m_InterfaceAccessInfo.DataMember!.AreYouA(DataMemberContext.FUpBox) ||
			    m_InterfaceAccessInfo.DataMember.MultiInstanceParent?.HasMultiInstanceBlock != true)
			{
				return false;
			}

			calledBlock = m_InterfaceAccessInfo.DataMember.MultiInstanceParent!.MultiInstanceBlock;
			return true;
		}

		protected abstract bool TryGetCalledBlockFromGlobalOrMultiInstanceAccess(out IOfflineBlockBase? calledBlock);

		/// <summary>
		/// The interface-access path is tried first; the pin path is tried only for failsafe
		/// accesses wired to an InOut pin.
		/// </summary>
		private bool HasAccessToNotCodedParameter()
		{
			if (HasNonCodedParameterAccessViaInterfaceAccessInfo())
			{
				return true;
			}
			
			if (m_InterfaceAccessInfo!.IsFailSafe &&
			    CheckOperand?.Operand?.Pin?.Section == Section.InOut)
			{
				return IsConnectedToNotCodedPin();
			}

			return false;
		}

		private bool IsConnectedToNotCodedPin()
		{
			return TryGetCalledBlock(out var calledBlock) &&
			       !HasCodedParameter(calledBlock, CheckOperand.Operand.Pin.FormalName);
		}

		/// <summary>
		/// Finds the block called by the owning FB box. The instance operand's RefId must resolve
		/// to an IDBBlock, its business-logic block is wrapped as a failsafe object, and an
		/// instance DB is replaced by its function block, or by null if it has none.
		/// </summary>
		private bool TryGetCalledBlock(out IFBlock? calledBlock)
		{
			calledBlock = null;

			// Only FB boxes that have an instance operand can name a called block.
			if (CheckOperand.Operand.OwningGate.BaseTypeId != BaseType.FBBox ||
			    CheckOperand.Operand.OwningGate.Instance == null)
			{
				return false;
			}

			if (!(IdentManagerExternal.Get(CheckOperand.Operand.OwningGate.Instance.Operand.RefId) is IDBBlock dbIdent))
			{
				return false;
			}

			var iecplCalledBlock = dbIdent.GetBlockBL();
			if (iecplCalledBlock?.CoreObject != null &&
			    FailsafeObjectFactory.TryCreate(iecplCalledBlock.CoreObject, out calledBlock))
			{
				if (calledBlock is IFInstanceDataBlock idb)
				{
					calledBlock = idb.HasFunctionBlock ? idb.FunctionBlock : null;
				}

				return calledBlock != null;
			}

			return calledBlock != null;
		}

		private string GetNameOfAccessedNotCodedParameter()
		{
			// The pin name is reported whenever a pin exists and is connected to a not-coded pin,
			// even if the interface path matched. Otherwise the accessed variable name is
			// reported.
			return CheckOperand?.Operand?.Pin != null && IsConnectedToNotCodedPin() ? CheckOperand.Operand.Pin.Name : m_InterfaceAccessInfo!.VariableName;
		}

		private bool HasNonCodedParameterAccessViaInterfaceAccessInfo()
		{
			return TryGetCalledBlockFromGlobalOrMultiInstanceAccess(out var calledBlock) &&
			       !HasCodedParameter(calledBlock, m_InterfaceAccessInfo!.MemberName);
		}

		private bool HasCodedParameter(IOfflineBlockBase? calledBlock, string memberName)
		{
			// A non-library or null block counts as coded, so only F-library blocks can produce a
			// finding.
			if (!IsLibraryBlock(calledBlock))
			{
				return true;
			}

			// IsLibraryBlock has already proved calledBlock is an IFBlock with an IFLibraryBlock
			// extension, so the casts below hold.
			if (calledBlock.Cpu.TypeInformation.IsClassic)
			{
				return HasClassicCodedParameter((IFBlock) calledBlock, memberName);
			}

			return HasPlusCodedParameter((IFBlock) calledBlock, memberName);
		}

		private bool HasClassicCodedParameter(IFBlock calledBlock, string memberName)
		{
			return LibraryKnowHow.IsRelevantFLibBlkParam(((IFLibraryBlock) calledBlock.FBlockExtension).VersionGuid.ToString(),
				calledBlock.HeaderAuthor, calledBlock.HeaderName, memberName);
		}

		private static bool IsLibraryBlock(IOfflineBlockBase? calledBlock)
		{
			return calledBlock is IFBlock fBlock && fBlock.HasBlockExtension &&
			       fBlock.FBlockExtension is IFLibraryBlock;
		}

		private bool HasPlusCodedParameter(IFBlock calledBlock, string memberName)
		{
			var memberInfos = LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(calledBlock);
			// A member is not coded only if the table lists it with type NotCoded; members missing
			// from the table count as coded.
			if (memberInfos.HasMemberInfo(memberName) && memberInfos.GetMemberInfo(memberName)
				    .MemberType == MemberTypeEnum.NotCoded)
			{
				return false;
			}

			return true;
		}
	}
}
