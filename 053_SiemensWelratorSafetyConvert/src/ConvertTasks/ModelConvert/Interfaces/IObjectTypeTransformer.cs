using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Transforms expandos into another equal type
    /// </summary>
    internal interface IObjectTypeTransformer
    {
        /// <summary>
        /// Applies every descriptor to the objects of the given CPU.
        /// </summary>
        void Transform(IUnspecificCpu cpu, IEnumerable<IObjectTypeTransformDesc> objectTypeTransformDescs);
    }
}
