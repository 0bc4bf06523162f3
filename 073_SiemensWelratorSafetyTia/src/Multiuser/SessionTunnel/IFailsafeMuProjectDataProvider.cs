/*
 * Reads and writes fast commissioning compile kinds as a dictionary keyed by object, so the
 * getter's result has the shape the setter accepts.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.Multiuser.SessionTunnel
{
    internal interface IFailsafeMuProjectDataProvider
    {
        IDictionary<object, FastCommissioningCompileKind> GetFastCommissiongStates();

        void SetFastCommissioningStates(IDictionary<object, FastCommissioningCompileKind> fastCommissioningStates);
    }
}
