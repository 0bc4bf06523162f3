using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Is the base interface of the value supply source which contains basic data about the value supply,
    /// like the name of the failsafe library block parameter and the type of it.
    /// </summary>
    public interface IValueSupplySource : ISourceBase<FailsafeLibraryPlusBlockParamType>
    {
        /// <summary>
        /// Gets if there is a target member for this source.
        /// </summary>
        bool HasTarget { get; }
        /// <summary>
        /// Target is a member of block interface of the instance (F_INTRINSICS). The entry has implicite source and 
        /// can be linked by IProdecureStates interface.
        /// </summary>
        IValueSupplyTarget Target { get; }
        /// <summary>
        /// Attribute about the failsafe element method which can handle by supply functionality.
        /// When this function is set there is no IsArrayElementAttribute any more.
        /// </summary>
        List<IAlgorithmAttribute> AlgorithmAttributes { get; }
    }
}
