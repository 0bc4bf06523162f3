/*
 * Collects string data piece by piece and then yields a signature; each builder is disposable.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

internal interface ISignatureBuilder : IDisposable
{
    void AddData(string data);

    string GetSignature();
}
