using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  internal class DataBlockUdtResolver : IDataBlockUdtResolver
  {
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

    public DataBlockUdtResolver(IFailsafeObjectFactory failsafeObjectFactory)
    {
      if (failsafeObjectFactory == null)
      {
        throw new ArgumentNullException(nameof(failsafeObjectFactory));
      }
      m_FailsafeObjectFactory = failsafeObjectFactory;
    }

    public bool IsUdtForDb(IDataBlock dataBlock)
    {

      // Same test as TryGetUdtForDb with the UDT discarded.
      return TryGetUdtForDb(dataBlock, out _);
    }

    public bool TryGetUdtForDb(IDataBlock dataBlock, out IUdt udt)
    {
      udt = null;

      // Dereferences the type chain unguarded; a null data block or type throws here.
      var udtTypeNumber = dataBlock.DatablockType.OfType.Number;
      var udtTypeName = dataBlock.DatablockType.OfType.Name;

      // Check if the DataBlock is an instance data block of a user defined data type block.
      if (dataBlock.IsIDB && dataBlock.SourceObject != null)
      {
        var creatorObject = dataBlock.SourceObject;
        if (creatorObject is IUserDataType udtBlock)
        {
          // There may be UDTs from installed libraries.
          // They are also visible from the project namespace, and may have exactly the same name.
          if (udtTypeNumber == udtBlock.Number && udtTypeName == udtBlock.Name)
          {
            // Returned an UDT for that data block.
            udt = m_FailsafeObjectFactory.Create<IUdt>(creatorObject.CoreObject);
          }
        }
      }

      return udt != null;
    }
  }
}
