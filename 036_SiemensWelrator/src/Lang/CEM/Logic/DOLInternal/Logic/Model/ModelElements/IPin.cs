using System;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Common;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Meta.ModelElements;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Typing;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.WhileFreeBind;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements
{
    /// <summary>
    /// The Pin corresponds to the connector element in F_CAU06 and F_EFF06 and serves together with the Function as a context for the <see cref="IBindContext"/>.
    /// The Pin is part of a List and needs to be contained in one of the PinLists in a Function. 
    /// The Pin is provided by a specific Block instance (<see cref="IBasePin"/>) and the <see cref="Operand"/> serves as the context for the Pin.
    /// Additionally the Pin can be negated (<see cref="IsNegated"/>), f.e. for the NEGATION function.
    /// </summary>
    public interface IPin : IRelatedToCauseOrEffect, IModelElement
    {
        /// <summary>
        /// <see cref="IPinList"/> in which this instance is currently contained.
        /// </summary>
        IPinList ParentList { get; }

        /// <summary>
        /// Name of this pin, only valid for pins which are placed on pin lists with Directions <see cref="PinListDirection.Inputs"/> or <see cref="PinListDirection.Outputs"/>.
        /// Then it is <see cref="IBasePin.Name"/> of the pin definied by <see cref="IPin.BasePin"/>.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// <see cref="IBasePin"/> which is declared by the block pin.
        /// </summary>
        IBasePin BasePin { get; }

        /// <summary>
        /// Index in the <see cref="IModelList{T}"/>.
        /// </summary>
        int Number { get; }

        /// <summary>
        /// Represents the "negated" property in the GUI.
        /// </summary>
        bool IsNegated { get; }

        /// <summary>
        /// <see cref="TypeClass"/> of the declared block pin with inherited type parameter.
        /// </summary>
        TypeClass Type { get; }

        /// <summary>
        /// The operand which is attached to this instance.
        /// </summary>
        IOperandUsage Operand { get; }

       /// <summary>
        /// Change the is negated property, should be used instead of setter.
        /// </summary>
        /// <param name="newIsNegated">The new value</param>
        /// <returns>Changed instance</returns>
        /// <Exception cref="ArgumentException">Will be thrown if the current state of the pin doesn't allow changing the property</Exception>
        IPin ChangeIsNegated(bool newIsNegated);

        /// <summary>
        /// Change the operand context of this pin, should be used instead of setter.
        /// </summary>
        /// <remarks>
        /// May not be called if the operand has a operand source context, only for operand context.
        /// Will implicitly create a new operand.
        /// </remarks>
        /// <param name="newOperand">The new operand value</param>
        /// <Exception cref="ArgumentException">Will be thrown if the current state of the pin doesn't allow changing the property</Exception>
        void ChangeOperand(string newOperand);

        /// <summary>
        /// Can be queried to check if the negation state can be toggled.
        /// For example this is not possible if the pin is a EN/ENO of a block.
        /// </summary>
        /// <returns>Validation result, <see cref="ValidationResult.IsOk"/> is true if it is possible.</returns>
        ValidationResult CanChangeIsNegated();
    }
}
