using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// Provides an identifier (Type) for the corresponding CEM model element. Can be used for switch/case.
    /// </summary>
    public enum CemModelElementType
    {
        /// <summary>
        /// Invalid
        /// </summary>
        Invalid,
        /// <summary>
        /// ModelRoot
        /// </summary>
        ModelRoot,
        /// <summary>
        /// Group-list of causes
        /// </summary>
        CauseGroupList,
        /// <summary>
        /// Group-list of effects
        /// </summary>
        EffectGroupList,
        /// <summary>
        /// Cause group
        /// </summary>
        CauseGroup,
        /// <summary>
        /// Effect group
        /// </summary>
        EffectGroup,
        /// <summary>
        /// Cause
        /// </summary>
        Cause,
        /// <summary>
        /// Effect
        /// </summary>
        Effect,
        /// <summary>
        /// Cause or effect function
        /// </summary>
        CauseOrEffectFunction,
        /// <summary>
        /// Additional function (timer function)
        /// </summary>
        AdditionalFunction,
        /// <summary>
        /// List of pins
        /// </summary>
        PinList,
        /// <summary>
        /// Pin
        /// </summary>
        Pin,
        /// <summary>
        /// Operand usage assigned to a pin
        /// </summary>
        OperandUsage,
        /// <summary>
        /// Intersection for a cause and effect
        /// </summary>
        Intersection,
    }
}
