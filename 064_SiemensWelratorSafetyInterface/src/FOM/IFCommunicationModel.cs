/*
 * Declares the operations for creating failsafe communications on an F-CPU and for linking or
 * unlinking them to a UDT, a cover schema and a cover instance. Name handling is split between
 * verifying a given name and producing a unique one. Create takes a verifyUniqueName flag that
 * defaults to true and can be turned off by the caller.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM.Communication;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// represents a Model for creating Failsafe Communications
  /// </summary>
  public interface IFCommunicationModel
  {
    void AddLinkToUdt(IFCommunication fCommunication, IUdt udt);

    void AddLinkToCommunicationCoverSchema(IFCommunication fCommunication, ICommunicationCoverSchema communicationCoverSchema);

    void AddLinkToCommunicationCoverInstance(IFCommunication fCommunication, ICommunicationCoverInstance communicationCoverInstance);

    string GetUniqueComminicationName(IFCpu fCpu, string communicationName);

    NameVerificationResult VerifyCommunicationName(IFCpu fCpu, string name);

    void RemoveLinkToCoverInstance(IFCommunication fCommunication);

    void RemoveLinkToCoverSchema(IFCommunication fCommunication);

    bool LinkedInstanceIsAValidCoverInstance(IFCommunication fCommunication);

    IFCommunication Create(IFCpu fCpu, string communicationName, int timeout, Guid communicationGuid, Direction direction, bool verifyUniqueName = true);
  }
}
