namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	using System;

	/// <summary>
	/// Provides the type IDs for the common types used in this Editor
	/// </summary>
	public interface ITypeIdProvider
	{
		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="getTypeId">The fuinction used to retrieve the Type ids</param>
		void Initialize(Func<string, int> getTypeId);

		/// <summary>
		/// Type ID of the EmptyBoxType
		/// </summary>
		int EmptyBoxTypeId
		{
			// All type IDs are meaningful only after Initialize has been called with the lookup
			// function.
			get;
		}

		/// <summary>
		/// Type ID of the BlockTemplateType
		/// </summary>
		int BlockTemplateTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the AssignCoilType
		/// </summary>
		int AssignCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the BranchWireType
		/// </summary>
		int BranchWireTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the DecType
		/// </summary>
		int DecTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the ExptType
		/// </summary>
		int ExptTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the IlCoilType
		/// </summary>
		int IlCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the IncType
		/// </summary>
		int IncTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the JmpListType
		/// </summary>
		int JmpListTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the JmpNType
		/// </summary>
		int JmpNTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the JmpType
		/// </summary>
		int JmpTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the LabelType
		/// </summary>
		int LabelTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the LogicAndType
		/// </summary>
		int LogicAndTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the LogicOrType
		/// </summary>
		int LogicOrTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the NCoilType
		/// </summary>
		int NCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the NContactType
		/// </summary>
		int NContactTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the NegAssignCoilType
		/// </summary>
		int NegAssignCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the NotOkType
		/// </summary>
		int NotOkTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the OkType
		/// </summary>
		int OkTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the PCoilType
		/// </summary>
		int PCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the PContactType
		/// </summary>
		int PContactTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the ResetIECTimerCoilType
		/// </summary>
		int ResetIECTimerCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the RetFalseType
		/// </summary>
		int RetFalseTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the RetTrueType
		/// </summary>
		int RetTrueTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the RetType
		/// </summary>
		int RetTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the RetValueType
		/// </summary>
		int RetValueTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the SvCoilType
		/// </summary>
		int SvCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the SwitchType
		/// </summary>
		int SwitchTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the TrCoilType
		/// </summary>
		int TrCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the LADContactType
		/// </summary>
		int LADContactTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the LADNotContactType
		/// </summary>
		int LADNotContactTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the TPCoilType
		/// </summary>
		int TPCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the TONCoilType
		/// </summary>
		int TONCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the TONRCoilType
		/// </summary>
		int TONRCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the TOFCoilType
		/// </summary>
		int TOFCoilTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the InRangeType
		/// </summary>
		int InRangeTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the OutRangeType
		/// </summary>
		int OutRangeTypeId
		{
			get;
		}

		/// <summary>
		/// Type ID of the WCoilType
		/// </summary>
		int WCoilTypeId
		{
			get;
		}
	}
}
