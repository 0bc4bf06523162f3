/*
 * Resolves a structure path to a failsafe data member. The path is looked up in the structure
 * target, the item found is asked for its IMember service, and the block interface factory wraps
 * that member together with the syntax checker.
 */
using System;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  class DataMembersFinder : IDataMembersFinder
  {
    private readonly Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck m_SyntaxCheck;
    private readonly IBlockInterfaceFactory m_BlockInterfaceFactory;
    private readonly IStructureTarget m_StructureTarget;

    /// <summary>
    /// All three dependencies are required, so TryFindDataMember never has to check its fields for
    /// null.
    /// </summary>
    public DataMembersFinder(IBlockInterfaceFactory blockInterfaceFactory,
      Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck syntaxCheck,
      IStructureTarget structureTarget)
    {
      if(blockInterfaceFactory == null)
        throw new ArgumentNullException(nameof(blockInterfaceFactory));
      if(syntaxCheck == null)
        throw new ArgumentNullException(nameof(syntaxCheck));
      if(structureTarget == null)
        throw new ArgumentNullException(nameof(structureTarget));

      m_BlockInterfaceFactory = blockInterfaceFactory;
      m_SyntaxCheck = syntaxCheck;
      m_StructureTarget = structureTarget;
    }

    public bool TryFindDataMember(string path, out IFDataMember fDataMember)
    {
      // Several cases all leave member null: the path is not found, the item is not an
      // IServiceProvider, or the item offers no IMember service.
      var structureItem = m_StructureTarget.TryFindStructureItem(path) as IServiceProvider;
      var member = structureItem?.GetService(typeof(IMember)) as IMember;

      fDataMember = member != null
        ? m_BlockInterfaceFactory.CreateFDataMember(member, m_SyntaxCheck)
        : null;

      // Returns false exactly when fDataMember is null, which also covers a factory that returns
      // null.
      return fDataMember != null;
    }
  }
}
