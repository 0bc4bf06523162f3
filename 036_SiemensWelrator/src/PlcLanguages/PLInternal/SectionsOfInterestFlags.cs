using Siemens.Welrator.PlcLanguages.PlcMigration.Services;
using System;

namespace Siemens.Welrator.PlcLanguages.PLInternal {
    /// <summary>
    /// Flags for defining the kind of access that should be returned inside <see cref="IAccessModifier.GetAccessesOfInterest(SectionsOfInterestFlags, IAccessScope)"/>
    /// </summary>
    [Flags]
    public enum SectionsOfInterestFlags {
        /// <summary>
        /// input operand access
        /// </summary>
        Input              =  1,

        /// <summary>
        /// return access
        /// </summary>
        Return             =  2,
        
        /// <summary>
        /// output operand access
        /// </summary>
        Output             =  4,

        /// <summary>
        /// in-out operand access
        /// </summary>
        InOut              =  8,
        
        /// <summary>
        /// other access (e.g. t rigger)
        /// </summary>
        NotSectionRelatedOperations = 16,

        /// <summary>
        /// combined flags 
        /// </summary>
        All = Input | Return | Output | InOut | NotSectionRelatedOperations,
    }
}
