/*
 * Declares the two expando transformations that run per CPU. Foreign expandos are described by
 * relocate descriptions and local ones by expando attribute descriptions. Each set is grouped by
 * old host and expando type.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Possibilities To transform expandos
    /// </summary>
    internal interface IExpandoTransformer
    {
        void TransformForeignExpando(IUnspecificCpu cpu, IEnumerable<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>> expandoTransformDescs);
        void TransformLocalExpando(IUnspecificCpu cpu, IEnumerable<IExpandoTransformDesc<IExpandoAttributeTransformDesc>> expandoTransformDescs);
    }
}
