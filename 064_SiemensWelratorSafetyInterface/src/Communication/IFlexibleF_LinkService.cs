/*
 * Declares the flexible F-link communication service. It creates an IFCommunication on an F-CPU
 * from a name, timeout, direction and Guid, and adds it with a UDT or removes it. It synchronizes
 * all communications of a CPU, optionally verifying UDT capability. It also changes the name, UDT,
 * direction or Guid of an existing communication.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using System;

namespace Siemens.Welrator.Safety.Interface.Communication
{
	public interface IFlexibleF_LinkService
	{
		IFCommunication CreateFCommunication(IFCpu fCpu, string communicationName, int timeout,
			Direction direction, Guid uuid);
		void Add(IFCommunication communication, IUdt udt);
        void Remove(IFCommunication communication);
		void Synchronize(IFCpu fCpu, bool verifyUdtCommunicationCapability);
		void UpdateCommunicationName(IFCommunication fCommunication, string name);
		void ChangeCommunicationUdt(IFCommunication fCommunication, IUdt udt);
		void ChangeCommunicationDiretion(IFCommunication fCommunication, Direction direction);
		/// <summary>
		/// Takes no Guid argument, unlike ChangeCommunicationGuid below, which sets the Guid the
		/// caller passes.
		/// </summary>
		void CreateNewCommunicationGuid(IFCommunication fCommunication);
		void ChangeCommunicationGuid(IFCommunication fCommunication, Guid guid);
	}
}
