namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.Lang.BlockHandling.Interfaces;
	using Siemens.Welrator.Lang.Model;
	using Siemens.Welrator.Lang.Platform.Interfaces;
	using Siemens.Welrator.Safety.Interface.Common;
	using Siemens.Welrator.Safety.Interface.DataContracts;
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Tia.Common;
	using Siemens.Welrator.Safety.Tia.Common.Euro4Diac;
	using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

	/// <summary>
	/// Represents an OB for program cycles
	/// </summary>
	class FProgramCycleOrganisationBlock : FOrganisationBlock, IFProgramCycleOrganisationBlock
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FProgramCycleOrganisationBlock"/> class.
		/// </summary>
		/// <param name="iecplBlock">SPL block</param>
		/// <param name="blockData">block data</param>
		/// <param name="converter">The storage converter for the compiler block version.</param>
		/// <param name="commonFactory">Reference to the factory for common features.</param>
		/// <param name="blocknameLookupStorage">Blockname lookup service</param> 
		public FProgramCycleOrganisationBlock(ICoreObject iecplBlock, BlockData blockData, IStorageConverter<ICompilerBlockVersion, CompilerBlockVersionStorageBase> converter, IInterfaceCommonFactory commonFactory, IBlocknameLookupStorage blocknameLookupStorage)
			: base(iecplBlock, blockData, converter, commonFactory, blocknameLookupStorage)
		{
		}
	}
}
