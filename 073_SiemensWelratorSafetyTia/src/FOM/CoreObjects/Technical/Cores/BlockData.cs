/*
 * Bundles the three services a block object needs (failsafe object factory, technical core objects
 * factory and the IECPL info facade) into one holder whose setters are private. Instances come
 * from CreateBlockData, which stores the arguments without checking them, so a consumer calls
 * CheckRequired to reject a missing service before use.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using System;


namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  internal class BlockData
  {
    private BlockData() { }

    public IFailsafeObjectFactory FailsafeObjectFactory { get; private set; }

    public IFomTechnicalCoreObjectsBlFactory FomTechnicalCoreObjectsBlFactory { get; private set; }

    public IIecplInfoPublicFacade IecplFacade { get; private set; }

    /// <summary>
    /// Checks the services in declaration order and throws on the first null one, with that
    /// property's name as the message.
    /// </summary>
    public void CheckRequired()
    {
      if (FailsafeObjectFactory == null)
      {
        throw new ArgumentException("FailsafeObjectFactory");
      }

      if (FomTechnicalCoreObjectsBlFactory == null)
      {
        throw new ArgumentException("FomTechnicalCoreObjectsBlFactory");
      }

      if (IecplFacade == null)
      {
        throw new ArgumentException("IecplFacade");
      }
    }

    public static BlockData CreateBlockData(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory coreObjectsBlFactory, IIecplInfoPublicFacade iecplFacade)
    {
      return new BlockData()
                 {
                   FailsafeObjectFactory = failsafeObjectFactory,
                   FomTechnicalCoreObjectsBlFactory = coreObjectsBlFactory,
                   IecplFacade = iecplFacade
                 };
    }
  }
}
