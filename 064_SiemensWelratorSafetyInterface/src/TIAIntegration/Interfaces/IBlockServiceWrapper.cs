using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces
{
  /// <summary>
  /// Extract of block service interface needed for handling F-Blocks.
  /// If other usages show up this should be moved into own separate assemblies.
  /// </summary>

  public interface IBlockServiceWrapper
  {
    /// <summary>
    /// The number is given for function blocks only; init values are applied on creation.
    /// </summary>
    IFFunctionBlock CreateFunctionBlock(IFCpu fCpu, string blockName, int blockNumber,NameObjectCollection initValues);
    /// <summary>
    /// Creates an F-organisation block described by the creation information.
    /// </summary>
    IFOrganisationBlock CreateFailsafeOrganisationBlock(FobCreationInformation fobCreationInformation,NameObjectCollection initValues);

    IFFunction CreateFFunction( IFCpu fCpu, string instanceName, NameObjectCollection initValues);

    /// <summary>
    /// The block class, language and name postfix define the kind of global FIO status block.
    /// </summary>
    IGlobalFIOStatusBlock CreateGlobalFIOBlock( IFCpu fCpu, string blockName, BlockClass blockType,
                                               ProgrammingLanguage programmingLanugage, string blockTypePostfix, NameObjectCollection initValues);

		/// <summary>
		/// Moves an existing block into another folder.
		/// </summary>
		void MoveBlockTo(IOfflineBlockBase block, IFolder destination);
  }
}
