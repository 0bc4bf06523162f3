/*
 * Represents a card reader as a programmable device whose fail-safe CPU model is built from its
 * program folder. The model is created on the first read of CpuModel and reused after that.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  internal class CardReader : ProgrammableDevice, ICardReader
  {
    #region Properties

    private IFCpuModel FCpuModel { get; set; }

    #endregion // Properties
    #region Constructors

    public CardReader(ICoreObject coreObject, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IFailsafeObjectFactory failsafeObjectFactory)
        : base(coreObject, fomTechnicalCoreObjectsBlFactory, failsafeObjectFactory)
    { if (coreObject == null) { throw new ArgumentNullException("coreObject"); } if(fomTechnicalCoreObjectsBlFactory == null) { throw new ArgumentNullException("fomTechnicalCoreObjectsBlFactory"); } if(failsafeObjectFactory == null) { throw new ArgumentNullException("failsafeObjectFactory"); } }

    #endregion // Constructors

    #region ICardReader

    /// <summary>
    /// The null-coalescing assignment runs the factory once; if the factory returns null, it runs
    /// again on the next read.
    /// </summary>
    public IFCpuModel CpuModel => FCpuModel ?? (FCpuModel = FomTechnicalCoreObjectsBlFactory.CreateFSdCardModel(TryGetProgramFolder));
    #endregion // ICardReader
  }
}
