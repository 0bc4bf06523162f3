/*
 * Keeps the ITracerBSignature sequence passed to the constructor and exposes it read-only. The
 * reference is stored as given, so each enumeration sees whatever the source yields at that time.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class TracerSettings : ITracerSettings
    {
        #region Constructors

        public TracerSettings(IEnumerable<ITracerBSignature> tracerBSignatures)
        {
            TracerBSignatures = tracerBSignatures;
        }

        #endregion

        #region Members

        public IEnumerable<ITracerBSignature> TracerBSignatures { get; }

        #endregion
    }
}
