/*
 * Defines how a location-details check reports to its caller. CheckLocationDetails runs with
 * fixXRef passed in, and its findings appear in CheckResultContainer and RepairResultContainer.
 * Each container counts checked and existing locations and lists faulty locations both by uid and
 * by ident.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck
{
	public interface ILocationDetailsCompareResultElementForCUC
	{
		// Properties
		IIdent Ident { get; }

		IList<CrossRefLocation> ExistingLocations { get; }

		/// <summary>
		/// Typed nullable, unlike ExistingLocations, so an expected location may be absent.
		/// </summary>
		IList<CrossRefLocation?> ExpectedLocations { get; }

		IEnumerable<int> ConcernedUIds { get; }
	}

	public interface IResultContainerForCUC
	{
		// Properties
		int CountCheckedLocations { get; }
		int CountExistingLocations { get; }
		IList<ILocationDetailsCompareResultForCUC> LocationsWithErrorsUIdBased { get; }
		IList<ILocationDetailsCompareResultElementForCUC> LocationsWithErrorsIdentBased { get; }
	}
	public interface ILocationDetailsCompareResultForCUC
	{
		//Functions
		string GetDetailString();
		IList<ILocationDetailsCompareResultElementForCUC> GetElementInfos();
	}

	internal interface IFLDLocationContentCheckForCUC
	{
		// Methods
		void CheckLocationDetails(bool fixXRef);

		// Properties
		IResultContainerForCUC CheckResultContainer { get; }
		IResultContainerForCUC RepairResultContainer { get; }

	}
} // namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck
