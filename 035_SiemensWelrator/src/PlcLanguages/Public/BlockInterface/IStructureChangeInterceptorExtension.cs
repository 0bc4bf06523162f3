using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Extension interface for block interfaces structure change interception.</summary>
    [PublicUse]
    public interface IStructureChangeInterceptorExtension
    {
        /// <summary>Intercepts the creation of a member.</summary>
        ClientInfo InterceptMemberCreation(IMemberContainer parent, Int32 index, CreationParameters creationParams);
    }
}
