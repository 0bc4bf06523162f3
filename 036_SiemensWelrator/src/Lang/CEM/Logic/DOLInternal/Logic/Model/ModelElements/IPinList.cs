using System;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Common;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Meta.ModelElements;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model;

namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements
{
    /// <summary>
    /// Enumerates possible directions of <see cref="IPinList"/>
    /// </summary>
    public enum PinListDirection
    {
        /// <summary>
        /// Initial or currently in deserialization state.
        /// </summary>
        Invalid,
        /// <summary>
        /// Represents declared-<see cref="TypeClassInOfPin.INPUT"/> (variable in) and declared-<see cref="TypeClassInOfPin.INOUT"/> (variable in_out) Operands for a block being attached contextually into Pin-Operands, 
        /// pins of the block without declared direction are not allowed to have a operand, but one instance of a <see cref="IPin"/> with block-Pin without a declared direction must be placed as the last element on this list.
        /// </summary>
        Inputs,
        /// <summary>
        /// Represents declared-<see cref="TypeClassInOfPin.OUTPUT"/> (variable out) and declared-<see cref="TypeClassInOfPin.INOUT"/> (variable in_out) Operands for a block being attached contextually into Pin-Operands,
        /// pins of the block without declared direction are not allowed to have a operand, but one instance of a <see cref="IPin"/> with block-Pin without a declared direction must be placed as the last element on this list.
        /// </summary>
        Outputs,
    }

    /// <summary>
    /// A <see cref="IPinList"/>s is part of every function of the model and represents the inputs or outputs of a block.
    /// Since in F_CAU06 and F_EFF06 inputs are placed at the left, while outputs on the same horizontal line are placed at the right, two instances are needed.
    /// <see cref="IModelList{T}"/> with <see cref="IPin"/> elements, which are contextually located into direction or output of the block being instanciated at the <see cref="ParentFunction"/>.
    /// It has the property <see cref="Direction"/> with value <see cref="PinListDirection.Inputs"/> or <see cref="PinListDirection.Outputs"/>, each function will provide one of both.
    /// The model has the invariant that both pin lists are built the same structure of a instance, i.e. the number of pins declared pins by the block pin are provided in both lists.
    /// For that reason that it is not possible to insert or change single pins on a pin list. Always a whole block can/must be inserted/changed there. 
    /// List is fixed and thus, the editor does not offer any user interaction regarding the reordering or deletion of pins, but the model has to support the access context for each pin for the implementation of the whole editor.
    /// </summary>
    public interface IPinList : IModelList<IPin>, IRelatedToCauseOrEffect
    {
        /// <summary>
        /// <see cref="ICemFunction"/> to which this instance is currently attached.
        /// </summary>
        ICemFunction ParentFunction { get; }

        /// <summary>
        /// <see cref="PinListDirection"/> direction of the declared pins on this list, i.e. the direction of the pins of the attached block.
        /// </summary>
        PinListDirection Direction { get; }

        /// <summary>
        /// Inserts a new <see cref="IPin"/> after the specified <paramref name="pin"/> on the PinList,
        /// if the <paramref name="pin"/> parameter is <c>null</c>, a <see cref="IPin"/> is inserted at the end of the list.
        /// </summary>
        /// <exception cref="ArgumentException">Will be thrown if the element cannot be inserted</exception>
        IPin InsertNewAfter(IPin pin = null);

        /// <summary>
        /// Inserts a new <see cref="IPin"/> before the specified <paramref name="pin"/> on the PinList,
        /// if the <paramref name="pin"/> parameter is <c>null</c>, a <see cref="IPin"/> is inserted at the start of the list.
        /// </summary>
        IPin InsertNewBefore(IPin pin = null);

        /// <summary>
        /// Checks if it is allowed to insert a new <see cref="IPin"/> after the specified <paramref name="pin"/> on the <see cref="IPinList"/>,
        /// if the <paramref name="pin"/> parameter is <c>null</c>, a <see cref="IPin"/> will be inserted at the end of the list.
        /// Such explicit checks are needed because the return type of insert functions is not nullable.
        /// </summary>
        /// <returns>Validation result, <see cref="ValidationResult.IsOk"/> is true if it is possible.</returns>
        ValidationResult CanInsertNewAfter(IPin pin);

        /// <summary>
        /// Checks if it is allowed to insert a new <see cref="IPin"/> before the specified <paramref name="pin"/> on the <see cref="IPinList"/>,
        /// if the <paramref name="pin"/> parameter is <c>null</c>, a <see cref="IPin"/> will be inserted at the start of the list.
        /// Such explicit checks are needed because the return type of insert functions is not nullable.
        /// </summary>
        /// <returns>Validation result, <see cref="ValidationResult.IsOk"/> is true if it is possible.</returns>
        ValidationResult CanInsertNewBefore(IPin pin);
    }
}
