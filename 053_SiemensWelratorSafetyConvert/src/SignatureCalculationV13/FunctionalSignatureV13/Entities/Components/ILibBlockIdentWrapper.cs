/*
 * Ident wrapper for a library block that adds the block's name and its version GUID.
 */
using System;
using Siemens.Welrator.Safety.Interface.Common.Idents;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface ILibBlockIdentWrapper : IIdentWrapper
    {
        string BlockName { get; }

        Guid VersionGuid { get; }
    }
}
