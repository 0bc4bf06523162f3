using System;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Produces base IDs; Version identifies the generation scheme so stored IDs can be tied to it.
    /// </summary>
    public interface IBaseIdCalculator
    {
        uint Version { get; }

        Guid CalculateNewBaseId();
    }
}
