/*
 * Builds and runs the EOM-facing side of an FLD exchange. Create takes an existing exchange object
 * and wraps it in a fixed chain of check, update and logging decorators, then wraps that chain in
 * FLDFromEOM, then in an outer EOM logger, and returns the outermost object. The constructor is
 * private, so every instance comes from Create with the full chain in place. AddNet hands out a
 * NetFromEOM tied to the decorated chain's own AddNet. Done finishes the exchange and packs the
 * outcome, the logged errors and any UId remappings from the dependency's MappedUIdLogger into a
 * DoneResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Search.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.CrossCuttingConcern.EventBroker.Instance.Interface;
using Siemens.Welrator.Lang.FLDiagram.Internal.Interface.FLDEvents.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Search.Escher.Query.Interface.Links.Part;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.Model.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.EventBroker.Events.FLDEOM.Exchange.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckBuildInInstruction.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedReferences.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Dep;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateTemplateVariableCasing.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.CheckAutomode;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.EscherPart;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartSymbolToAssignmentAttempt.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScale_XToScale.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Current;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckInstructionOnlyUsableAsPart.Current;
using Siemens.Welrator.Lang.Platform.VirtualLinks.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.LogicalName.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog;
using Siemens.Welrator.Lang.IdentManager.DOLDiagram.LogicalName.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.Current;
using Siemens.Welrator.Lang.Platform.Constants.FLD;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM
{
	internal class FLDFromEOM : FLDBaseCurrent, IExchangeFLDContentEOM
	{
		/// <summary>
		/// Set once in the constructor and never null afterwards, because the constructor throws
		/// first; Parent, AddNet and Done all read it.
		/// </summary>
		private IDependencyFromEOM m_Dependency;

		/// <summary>
		/// The base constructor runs before the null check in the body, so its arguments use
		/// null-conditional access and fall back to SerializationSzenario.EOM; a null dependency
		/// therefore reaches the ArgumentNullException below instead of failing inside the base
		/// call.
		/// </summary>
		private FLDFromEOM(IExchangeFLDContentCurrent fldExchangeToDecorate, IDependencyFromEOM dependency)
			: base(dependency?.ErrorFeedback, fldExchangeToDecorate, dependency != null ? dependency.Szenario : SerializationSzenario.EOM)
		{
			if (dependency == null)
			{
				throw new ArgumentNullException("dependency");
			}
			m_Dependency = dependency;
		}

		public IDependencyFromEOM Dependency
		{
			get
			{
				return m_Dependency;
			}
		}

		public IFLDEOMNet Parent
		{
			get
			{
				return this.Dependency.Parent;
			}
		}

		public static IExchangeFLDContentEOM Create(IExchangeFLDContentCurrent fldExchangeToDecorate, IDependencyFromEOM dependency)
		{
			// This check must come before the decorator chain is built, because every wrapper
			// below reads members of the dependency.
			if (dependency == null)
			{
				throw new ArgumentNullException("dependency");
			}
			// Each assignment wraps the previous result, so the wrapper built last encloses all
			// earlier ones; reordering these lines changes which wrapper encloses which.
			fldExchangeToDecorate = new FLDCheckInstructionOnlyUsableAsPartCurrent(fldExchangeToDecorate, dependency.ErrorFeedback, dependency.Szenario, dependency.IdentManager, dependency.GateLib, dependency.IsFailsafeBlock);
			fldExchangeToDecorate = new FLDCheckBuildInInstructionCurrent(fldExchangeToDecorate, dependency.ErrorFeedback, dependency.Szenario, dependency.IdentManager);
			fldExchangeToDecorate = new FLDSortTemplateVariablesCurrent(dependency.ErrorFeedback, fldExchangeToDecorate, dependency.Szenario, dependency.IdentManager, dependency.GateLib);
			fldExchangeToDecorate = new FLDCompareTextToSymbolCurrent(dependency.ErrorFeedback, fldExchangeToDecorate, dependency.Szenario);
			fldExchangeToDecorate = new FLDCheckUnconnectedReferencesCurrent(dependency.ErrorFeedback, fldExchangeToDecorate, dependency.Szenario);
			// This wrapper gets CompileUnitRefId, while the casing and logging wrappers below
			// derive the id from CompileUnit and use 0 when CompileUnit is null.
			fldExchangeToDecorate = new FLDCheckTemplateVariableValuesCurrent(dependency.ErrorFeedback, fldExchangeToDecorate, dependency.Szenario, dependency.IdentManager, dependency.CompileUnitRefId);
			fldExchangeToDecorate = new FLDCheckTemplateVariableNamesCurrent(fldExchangeToDecorate, dependency.ErrorFeedback, dependency.IdentManager, dependency.GateLib, dependency.CompileUnit, dependency.Szenario);
			fldExchangeToDecorate = new FLDUpdateTemplateVariableCasingCurrent(dependency.ErrorFeedback, fldExchangeToDecorate, dependency.Szenario, dependency.IdentManager, dependency.GateLib, dependency.CompileUnit?.RefID ?? 0);
			fldExchangeToDecorate = new FLDCheckAutomode(fldExchangeToDecorate, dependency.ErrorFeedback, dependency.GetGateSupportsAutomodeCache(), dependency.Szenario);
			fldExchangeToDecorate = new FLDUpdateEnEnoVisibleFlagCurrent(fldExchangeToDecorate, dependency.ErrorFeedback, dependency.Szenario, dependency.IdentManager);
			fldExchangeToDecorate = new FLDPartSymbolToAssignmentAttempt(dependency.ErrorFeedback, fldExchangeToDecorate, dependency.Szenario);
			fldExchangeToDecorate = new FLDPartScale_XToScaleCurrent(dependency.ErrorFeedback, fldExchangeToDecorate, dependency.Szenario);
			fldExchangeToDecorate = new FLDMoveTempValuesFromPartToIInstrCurrent(dependency.ErrorFeedback, fldExchangeToDecorate, dependency.IdentManager, dependency.CompileUnit, dependency.Szenario);
			// This logger encloses the whole inner chain, sitting just beneath FLDFromEOM; with
			// the external logger added below, one is logged on each side of FLDFromEOM under the
			// names FLDFromEOMInternal and FLDFromEOMExternal.
			fldExchangeToDecorate = FLDLoggerCurrent.Create(dependency.ErrorFeedback, fldExchangeToDecorate, dependency.Szenario, "FLDFromEOMInternal", dependency.IdentManager, dependency.CompileUnit?.RefID ?? 0);
			IExchangeFLDContentEOM iExchangeFLDContentEOM = new FLDFromEOM(fldExchangeToDecorate, dependency);
			// The returned object is this outer logger, not the FLDFromEOM instance, so callers
			// always go through the external logging.
			iExchangeFLDContentEOM = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.EOM.FLDLoggerEOM.Create(dependency.Parent, dependency.ErrorFeedback, iExchangeFLDContentEOM, dependency.Szenario, "FLDFromEOMExternal", dependency.IdentManager, dependency.CompileUnitRefId);
			return iExchangeFLDContentEOM;
		}

		IExchangeNetEOM IExchangeFLDContentEOM.AddNet()
		{
			// The inner AddNet is passed as a delegate instead of being called here, so it runs
			// only when NetFromEOM invokes it; the net also gets this object, a fresh
			// FactoryFromEOM, the shared error feedback and the dependency's IdentInfo.
			Implementation.NetFromEOM netFromEOM = new Implementation.NetFromEOM(this, () => base.FldExchangeToDecorate.AddNet(), new Implementation.FactoryFromEOM(), ErrorFeedback, m_Dependency.IdentInfo);
			// Each call replaces the net held in ExchangeNet, so only the most recently added net
			// stays referenced there.
			ExchangeNet = netFromEOM;
			return netFromEOM;
		}

		IDoneResultEOM IExchangeFLDContentEOM.Done()
		{
			// The base Done gives true on success; the result type below stores an error flag,
			// which is why the value is negated when the result is built.
			bool succeeded = Done();
			// ErrorFeedback may be null; Convert then yields nothing and the list is empty. ToList
			// runs the lazy conversion now, so an unmapped element type throws here inside Done.
			IList<IErrorInfoEOM> loggedErrors = Result.ErrorInfoCurrentToErrorInfoEOM.Convert(base.ErrorFeedback?.GetLoggedErrors()).ToList();
			IMappedUIdLogger changeLog = m_Dependency.MappedUIdLogger;
			Result.ChangeLog changeLogEOM = null;
			// The change log is built only when at least one mapping exists; with no logger, no
			// mapping list or an empty list, the result carries a null change log.
			if (changeLog != null && changeLog.MappedUIds != null && changeLog.MappedUIds.Count() > 0)
			{
				IList<Interfaces.ExchangeInterface.Logger.IMappedUIdEOM> mappedUIdsEOM = new List<Interfaces.ExchangeInterface.Logger.IMappedUIdEOM>();
				// Each mapping is copied into a new MappedUIdEOM, so the result does not hold the
				// logger's own mapping objects.
				foreach (IMappedUId mappedUId in changeLog.MappedUIds)
				{
					mappedUIdsEOM.Add(new Result.MappedUIdEOM
					{
						OldUId = mappedUId.OldUId,
						NewUId = mappedUId.NewUId
					});
				}
				changeLogEOM = new Result.ChangeLog
				{
					MappedUIds = mappedUIdsEOM
				};
			}
			return new Result.DoneResult(!succeeded, loggedErrors, changeLogEOM);
		}
	}
}
