/*
 * Tracer settings are a sequence of B-signature strings, each tagged with a SelectorTypeEnum type.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface ITracerBSignature
    {
        SelectorTypeEnum Type { get; }
        string BSignature { get; }
    }

    public interface ITracerSettings
    {
        IEnumerable<ITracerBSignature> TracerBSignatures { get; }
    }
}
