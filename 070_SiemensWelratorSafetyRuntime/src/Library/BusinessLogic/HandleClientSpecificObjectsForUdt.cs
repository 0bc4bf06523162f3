/*
 * Supplies the UDT-specific hooks for type library handling. Release, plc update, instantiation
 * and relink hooks do nothing and return empty sequences or false. Only the usage check and the
 * usage update do real work. A source object counts as having client-specific usage when it can be
 * created as a failsafe-compliant UDT. An update moves every F-communication of the new UDT's CPU
 * that used the old UDT over to the new one, in both its schema and the communication model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
  internal class HandleClientSpecificObjectsForUdt : IHandleClientSpecificObjectsBase
  {
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
    private readonly IFCommunicationModel m_FCommunicationModel;

    public HandleClientSpecificObjectsForUdt(IFailsafeObjectFactory failsafeObjectFactory, IFCommunicationModel fCommunicationModel)
    {
      m_FailsafeObjectFactory = failsafeObjectFactory;
      m_FCommunicationModel = fCommunicationModel;
    }

    public IEnumerable<ICoreObject> GetAdditionalObjectsForRelease(ICoreObject instanceCoreObject)
    {
      return Enumerable.Empty<ICoreObject>();
    }

    public IEnumerable<ICoreObject> GetAdditionalObjectsForPlcUpdate(ICoreObject coreObject)
    {
      return Enumerable.Empty<ICoreObject>();
    }

    public void AfterCreateVersionContent(ICoreObject copyInstanceCoreObject)
    {
      // Do nothing
    }

    public void AfterCreateInstance(ICoreObject instanceCoreObject, IEnumerable<ICoreObject> additionalCoreObjects)
    {
      // Do nothing
    }

    public void RelinkInstanceWithAdditionalObjects(ICoreObject instanceCoreObject, IEnumerable<ICoreObject> additionalCoreObjects)
    {
      // Do nothing
    }

    public bool CanInstantiateAdditionalObject(ICoreObject controllerTarget, ICoreObject additionalObject)
    {
      return false;
    }

    public bool HasTypeLibraryClientSpecificUsage(ICoreObject sourceObject)
    {
      IUdt udt;
      // If TryCreate fails, the && short-circuits and IsFailsafeCompliant is never read.
      return m_FailsafeObjectFactory.TryCreate(sourceObject, out udt) && udt.IsFailsafeCompliant;
    }

    public bool UpdateTypeLibraryClientSpecificUsages(ICoreObject sourceObject, ICoreObject targetObject)
    {
      var oldUdt = m_FailsafeObjectFactory.Create<IUdt>(sourceObject);
      // Communications are found through the updated UDT's CPU and matched by Equals against the
      // old UDT; the cast throws InvalidCastException if Cpu is not an IFCpu.
      var updatedUdt = m_FailsafeObjectFactory.Create<IUdt>(targetObject);

      ((IFCpu)updatedUdt.Cpu).FCommunications
        .Where(t => t.Udt.Equals(oldUdt))
        .ForEach(c => RelinkFCommunicationWithUdt(c, updatedUdt));
      // Returns true whether or not any communication matched.
      return true;
    }

    private void RelinkFCommunicationWithUdt(IFCommunication fCommunication, IUdt updatedUdt)
    {
      // The schema's UDT is replaced only when a cover schema exists, but the link in the
      // communication model is added in every case.
      if (fCommunication.HasCommunicationCoverSchema)
      {
        fCommunication.Schema.Udt = updatedUdt;
      }
      m_FCommunicationModel.AddLinkToUdt(fCommunication, updatedUdt);
    }
  }
}
