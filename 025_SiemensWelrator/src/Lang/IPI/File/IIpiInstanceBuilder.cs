/*
 * Declares a fluent builder for an IPI instance; each setter returns the builder, so values are
 * chained before IFileCoreObjectFactory.CreateIpiInstance takes it.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IPI.File
{
    /// <summary>
    /// The ipi instance builder, as its users call it.
    /// </summary>
    public interface IIpiInstanceBuilder
    {
        IIpiInstanceBuilder SetName(string name);
        IIpiInstanceBuilder SetNumber(int number);
        IIpiInstanceBuilder SetRId(uint rid);
        /// <summary>
        /// IpiTypeProxy.IsMuxable parses an instance's stored InstanceType as a Guid and compares
        /// it with the type's IPI id, so a string that is not a Guid never marks a type muxable.
        /// </summary>
        IIpiInstanceBuilder SetInstanceType(string instanceType);
        IIpiInstanceBuilder SetIpiInstanceId(Guid ipiInstanceId);
        IIpiInstanceBuilder SetIsOptimized(Boolean isOptimized);
        IIpiInstanceBuilder SetBlockType(String blockType);
        IIpiInstanceBuilder SetComment(IDictionary<System.Globalization.CultureInfo, string> comment);
        IIpiInstanceBuilder SetBlockInterfaceComments(IDictionary<string, IDictionary<System.Globalization.CultureInfo, string>> comments);
        IIpiInstanceBuilder SetOriginInfo(Guid originatorId, UInt64 detailsId);
    }
}
