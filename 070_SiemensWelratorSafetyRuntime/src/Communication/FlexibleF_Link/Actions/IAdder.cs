/*
 * Contract for creating an F-communication on a CPU from a name, timeout, GUID and direction, and
 * for attaching a UDT to one.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions
{
    internal interface IAdder
    {
        void Add(IFCommunication fCommunication, IUdt udt);
        IFCommunication Create(IFCpu fCpu, string communicationName, int timeout, Guid communicationGuid, Direction direction);
    }
}
