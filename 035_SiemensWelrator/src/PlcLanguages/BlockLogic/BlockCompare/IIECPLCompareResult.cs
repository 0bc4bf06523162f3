using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.BlockCompare.Customization.Interfaces;



namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
	/// <summary> Compare scenario </summary>
	[PublicUse]
	public interface IIECPLCompareResult
	{
		/// <summary>	 The scenario because of which the comparison has taken place. 	 </summary>
		CompareScenarios Scenario
		{ get; 
		}

		/// <summary>	 The details texts for the comparison. Available if the blocks are different.	 </summary>
		IDetailsTexts DetailsTexts
		{ get; 
		}


		/// <summary>	 Comparison results for the properties of each IEC PL block. 	 </summary>
		IPropertyComparisonResults Results
		{ get; 
		}


		/// <summary>	 Core-Object of first block 	 </summary>
		ICoreObject CoreObject1
		{ get; 
		}


		/// <summary>	 Core-Object of second block 	 </summary>
		ICoreObject CoreObject2
		{ get; 
		}

		/// <summary>
		/// Gets core object representing block from offline project.
		/// In case when block expansion download is used, CoreObject from context for this type of download.
		/// </summary>
		ICoreObject OfflineCoreObject
		{
			// When block expansion download is used, this is the core object taken from that
			// download's context rather than the plain offline block.
			get;
		}

		/// <summary>
		/// Gets core object representing block from online plc.
		/// In case when block expansion download is used, CoreObject from context for this type of download.
		/// </summary>
		ICoreObject OnlineCoreObject
		{
			// As with the offline side, block expansion download substitutes the core object from
			// its own context for the block read from the PLC.
			get;
		}

		/// <summary> Result, if both blocks are identical </summary>
		bool IsEqual
		{ get; 
		}

		/// <summary>
		/// Represents the supported state of both PL blocks.<br/>		
		/// </summary>
		bool IsSupported
		{
			// Covers both blocks together, so a single unsupported block makes this false.
			get;
		}

		/// <summary>
		/// Flag indicating how the comparison was performed
		/// </summary>
		OnlineCompareState OnlineCompareState
		{
			get;
		}
	}

}
