using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Common;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements
{
    /// <summary>
    /// The most base class of every element in the model of a cause-effect-matrix (CEM).
    /// </summary>
    public interface IModelElement : IModelVisitable, IIdentifiable<ICemModelId>, IEquatable<IModelElement>, IConnected
    {
        /// <summary>
        /// Gets the type of the model element: <see cref="CemModelElementType"/>.
        /// </summary>
        CemModelElementType ElementType { get; }

        /// <summary>
        /// Gets the parent element of the model element.
        /// </summary>
        IModelElement Parent { get; }

        /// <summary>
        /// Deletes the model element.
        /// </summary>
        /// <comparison>
        /// This corresponds to an operation like <see cref="Siemens.Welrator.Lang.KnowHow.DOLExternal.Context.IEditContext.DeleteIfPossible"/>.
        /// </comparison>
        void Delete();

        /// <summary>
        /// Checks if the model element can be deleted.
        /// </summary>
        /// <returns><c>true</c> if the model element can be deleted, otherwise <c>false</c>.</returns>
        /// <comparison>
        /// This corresponds to an operation like <see cref="Siemens.Welrator.Lang.KnowHow.DOLExternal.Context.IEditContext.CanDelete"/>
        /// </comparison>
        bool CanDelete();
    }

    /// <summary>
    /// Used to provide the same interface to all derived model list types.
    /// </summary>
    public interface IModelList : IModelElement
    {
        /// <summary>
        /// Gets the number items/elements in the derived list.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Deletes the item/element at the position <paramref name="idx"/>. (0-based index)
        /// </summary>
        /// <param name="idx">The index of the item to delete. (0-based index)</param>
        void Delete(int idx);

        /// <summary>
        /// Checks if the item/element at the position <paramref name="idx"/> can be deleted. (0-based index)
        /// </summary>
        /// <param name="idx">The index of the item to check. (0-based index)</param>
        /// <returns>The validity of the validation.</returns>
        ValidationResult CanDelete(int idx);
    }

    /// <summary>
    /// Used to provide a derived types items/elements.
    /// </summary>
    /// <typeparam name="T">The type of the derived list.</typeparam>
    public interface IModelList<out T> : IModelList where T : IModelElement
    {
        /// <summary>
        /// Gets a (snapshot of the) list of items/elements in the derived model element.
        /// </summary>
        IReadOnlyList<T> Items { get; }
    }

    /// <summary>
    /// Allows the provided visitor to visit itself.
    /// </summary>
    /// <remarks>
    /// Necessary for supporting "visitor" pattern.
    /// </remarks>
    public interface IModelVisitable
    {
        /// <summary>
        /// Accepts/enables the visitor to visit the implementing model element.
        /// </summary>
        /// <param name="visitor">The visitor to visit the implementing model element.</param>
        void Accept(IModelVisitor visitor);

        /// <summary>
        /// Accepts/enables the visitor to visit the implementing model element with the additional argument <paramref name="arg"/> from type TArg.
        /// </summary>
        /// <param name="visitor">The visitor to visit the implementing model element.</param>
        /// <param name="arg">The additional argument of type TArg to visit the implementing model element.</param>
        void Accept<TArg>(IModelVisitor<TArg> visitor, TArg arg = default);
    }

    /// <summary>
    /// Provides all necessary Visit-methods for easily extending/implementing visitors.
    /// </summary>
    public interface IModelVisitor
    {
        /// <summary>
        /// The root of the model.
        /// </summary>
        /// <param name="modelRoot">The model root.</param>
        void Visit(IModelRoot modelRoot);

        /// <summary>
        /// The group list for causes.
        /// </summary>
        /// <param name="groupList">The cause group list.</param>
        void Visit(IGroupList<ICause> groupList);

        /// <summary>
        /// The group list for effects.
        /// </summary>
        /// <param name="groupList">The effect group list.</param>
        void Visit(IGroupList<IEffect> groupList);

        /// <summary>
        /// A cause group.
        /// </summary>
        /// <param name="causeGroup">The cause group.</param>
        void Visit(IGroup<ICause> causeGroup);

        /// <summary>
        /// A effect group.
        /// </summary>
        /// <param name="effectGroup">The effect group.</param>
        void Visit(IGroup<IEffect> effectGroup);

        /// <summary>
        /// A cause.
        /// </summary>
        /// <param name="cause">The cause.</param>
        void Visit(ICause cause);

        /// <summary>
        /// A effect.
        /// </summary>
        /// <param name="effect">The effect.</param>
        void Visit(IEffect effect);

        /// <summary>
        /// A cause or effect function.
        /// </summary>
        /// <param name="function">The cause or effect function.</param>
        void Visit(ICauseOrEffectFunction function);

        /// <summary>
        /// An additional function.
        /// </summary>
        /// <param name="additionalFunction">The additional function</param>
        void Visit(IAdditionalFunction additionalFunction);

        /// <summary>
        /// A pinlist for inputs (or outputs).
        /// </summary>
        /// <param name="pinList">The pinlist.</param>
        void Visit(IPinList pinList);

        /// <summary>
        /// A pin.
        /// </summary>
        /// <param name="pin">The pin.</param>
        void Visit(IPin pin);

        /// <summary>
        /// A operand usage.
        /// </summary>
        /// <param name="operandUsage">The operand usage.</param>
        void Visit(IOperandUsage operandUsage);

        /// <summary>
        /// A intersection/cell.
        /// </summary>
        /// <param name="intersection">The intersection/cell.</param>
        void Visit(IIntersection intersection);
    }

    /// <summary>
    /// Provides all necessary Visit-methods for easily extending/implementing visitors with additional arguments.
    /// </summary>
    /// <typeparam name="TArg">The type of the additional argument.</typeparam>
    public interface IModelVisitor<in TArg>
    {
        /// <summary>
        /// The root of the model.
        /// </summary>
        /// <param name="modelRoot">The model root.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IModelRoot modelRoot, TArg arg);

        /// <summary>
        /// The group list for causes.
        /// </summary>
        /// <param name="groupList">The cause group list.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IGroupList<ICause> groupList, TArg arg);

        /// <summary>
        /// The group list for effects.
        /// </summary>
        /// <param name="groupList">The effect group list.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IGroupList<IEffect> groupList, TArg arg);

        /// <summary>
        /// A cause group.
        /// </summary>
        /// <param name="causeGroup">The cause group.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IGroup<ICause> causeGroup, TArg arg);

        /// <summary>
        /// A effect group.
        /// </summary>
        /// <param name="effectGroup">The effect group.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IGroup<IEffect> effectGroup, TArg arg);

        /// <summary>
        /// A cause.
        /// </summary>
        /// <param name="cause">The cause.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(ICause cause, TArg arg);

        /// <summary>
        /// A effect.
        /// </summary>
        /// <param name="effect">The effect.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IEffect effect, TArg arg);

        /// <summary>
        /// A cause or effect function.
        /// </summary>
        /// <param name="function">The cause or effect function.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(ICauseOrEffectFunction function, TArg arg);

        /// <summary>
        /// An additional function.
        /// </summary>
        /// <param name="additionalFunction">The additional function</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IAdditionalFunction additionalFunction, TArg arg);

        /// <summary>
        /// A pinlist for inputs (or outputs).
        /// </summary>
        /// <param name="pinList">The pinlist.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IPinList pinList, TArg arg);

        /// <summary>
        /// A pin.
        /// </summary>
        /// <param name="pin">The pin.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IPin pin, TArg arg);

        /// <summary>
        /// A operand usage.
        /// </summary>
        /// <param name="operandUsage">The operand usage.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IOperandUsage operandUsage, TArg arg);

        /// <summary>
        /// A intersection/cell.
        /// </summary>
        /// <param name="intersection">The intersection/cell.</param>
        /// <param name="arg">The additional argument.</param>
        void Visit(IIntersection intersection, TArg arg);
    }


    /// <summary>
    /// Represents the root of the model. Provides access to the cause and effect group-lists.
    /// </summary>
    /// <remarks> 
    /// The only model element that can be acquired without any "logical dependency". Is the starting point into the model.<backslash/>
    /// Provides access to both group-lists and "derived/aggregated lists"
    /// </remarks>
    public interface IModelRoot : IModelElement
    {
        /// <summary>
        /// Gets the cause group-list, holding all cause groups.
        /// </summary>
        IGroupList<ICause> CauseGroups { get; }

        /// <summary>
        /// Gets the effect group-list, holding all effect groups.
        /// </summary>
        IGroupList<IEffect> EffectGroups { get; }

        /// <summary>
        /// Gets the list of all causes. Concatenates all causes from all cause groups.
        /// </summary>
        /// <remarks>
        /// Though this is not a group-list, this list is nonetheless provided for convenience.
        /// </remarks>
        IReadOnlyList<ICause> Causes { get; }

        /// <summary>
        /// Gets the list of all effects. Concatenates all effects from all effect groups.
        /// </summary>
        /// <remarks>
        /// Though this is not a group-list, this list is nonetheless provided for convenience.
        /// </remarks>
        IReadOnlyList<IEffect> Effects { get; }

        /// <summary>
        /// Tries to acquire an "X-out-of-N" intersection, given the cause, effect and column indexes.
        /// </summary>
        /// <param name="causeIdx">The cause index.</param>
        /// <param name="effectIdx">The effect index.</param>
        /// <param name="columnIdx">The column index.</param>
        /// <returns>Returns a intersection model element, or <c>null</c> if none could be acquired.</returns>
        IIntersection TryGetIntersection(int causeIdx, int effectIdx, int columnIdx);
    }

    /// <summary>
    /// Represents a group (of either causes or effects). Provides access to the cause or effect list, which is logically necessary.
    /// </summary>
    /// <typeparam name="T">The type of the group (either <see cref="ICause"/>)or <see cref="IEffect"/>)</typeparam>
    public interface IGroup<out T> : IGroup, IModelList<T> where T : ICauseOrEffect
    {
        /// <summary>
        /// Gets the parent (type-safe) group-list (of either causes or effect).
        /// </summary>
        new IGroupList<T> ParentList { get; }

        /// <summary>
        /// Adds a new "cause or effect" to the group at the index <paramref name="idx"/>, with the specified <paramref name="name"/> and the specified function <paramref name="function"/>
        /// </summary>
        /// <param name="idx">The index (0-based) to add the new cause or effect at.</param>
        /// <param name="name">The name for the new cause or effect or <c>null</c> if the name should be automatically generated or acquired. (e.g. from a generic function)</param>
        /// <param name="function">The function (name) for the new cause or effect or <c>null</c> if the name should be automatically generated or acquired. (e.g. from a generic function)</param>
        /// <returns>The newly created cause or effect.</returns>
        new T AddNewCauseOrEffect(int? idx = null, string name = null, string function = null);
    }

    /// <summary>
    /// Represents a group (of either causes or effects). Provides access to the cause or effect list, which is logically necessary.
    /// </summary>
    public interface IGroup : IModelList
    {
        /// <summary>
        /// Gets the parent group-list (of either cause groups or effect groups).
        /// </summary>
        new IGroupList<ICauseOrEffect> ParentList { get; }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the comment of the group.
        /// </summary>
        string Comment { get; }

        /// <summary>
        /// Changes the name of the group to <paramref name="newName"/>.
        /// </summary>
        /// <comparison>
        /// This corresponds to a property-set method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void ChangeName(string newName);

        /// <summary>
        /// Changes the comment of the group to <paramref name="newComment"/>.
        /// </summary>
        /// <comparison>
        /// This corresponds to a property-set method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void ChangeComment(string newComment);

        /// <summary>
        /// Moves the cause or effect from <paramref name="fromIdx"/> to <paramref name="toIdx"/>.
        /// </summary>
        /// <comparison>
        /// This corresponds to a property-set method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void MoveCauseOrEffect(int fromIdx, int toIdx);

        /// <summary>
        /// Adds a new "cause or effect" to the group at the index <paramref name="idx"/>, with the specified <paramref name="name"/> and the specified function <paramref name="function"/>
        /// </summary>
        /// <param name="idx">The index (0-based) to add the new cause or effect at.</param>
        /// <param name="name">The name for the new cause or effect or <c>null</c> if the name should be automatically generated or acquired. (e.g. from a generic function)</param>
        /// <param name="function">The function (name) for the new cause or effect or <c>null</c> if the name should be automatically generated or acquired. (e.g. from a generic function)</param>
        /// <returns>The newly created cause or effect.</returns>
        ICauseOrEffect AddNewCauseOrEffect(int? idx = null, string name = null, string function = null);

        /// <summary>
        /// Checks if a new "cause or effect" to the group at the index <paramref name="idx"/>, with the specified function <paramref name="function"/> can be created.
        /// </summary>
        /// <param name="idx">The index (0-based) to check.</param>
        /// <param name="function">The function/function-name for a potential new cause or effect.</param>
        /// <returns>Returns the validity of the validation.</returns>
        ValidationResult CanAddNewCauseOrEffect(int? idx = null, string function = null);

        /// <summary>
        /// Creates a new unique Name for a cause or effect. Checks existing names within the module.
        /// </summary>
        /// <param name="name">The name for a  new cause or effect.</param>
        /// <returns>The new unique name.</returns>
        string CreateNewUniqueNameForCauseOrEffect(string name);
    }

    /// <summary>
    /// A list of fulfilled model elements to be used as basis for group-lists.
    /// </summary>
    /// <typeparam name="TItem">The type of the contained items/elements within the model list.</typeparam>
    public interface IGroupList<out TItem> : IGroupList, IModelList<IGroup<TItem>> where TItem : ICauseOrEffect
    {
        /// <summary>
        /// Gets a (snapshot) list of the type-safe "derived-list" (being either a list of just causes or effects).
        /// </summary>
        new IReadOnlyList<TItem> CauseOrEffects { get; }

        /// <summary>
        /// Adds a new "group" to the group list, at the index <paramref name="idx"/> with the provided group name <paramref name="name"/>.
        /// </summary>
        /// <param name="idx">The index (0-based) to add the new group at.</param>
        /// <param name="name">The name for the new group. Or <c>null</c> if the name should be automatically generated or acquired.</param>
        /// <returns>The newly added group.</returns>
        new IGroup<TItem> AddNewGroup(int? idx = null, string name = null);
    }

    /// <summary>
    /// A list of fulfilled model elements to be used as basis for group-lists.
    /// </summary>
    public interface IGroupList : IModelList
    {
        /// <summary>
        /// Gets a (snapshot) list of the (model-type agnostic) "derived-list" (being either a list of just causes or effects).
        /// </summary>
        IReadOnlyList<ICauseOrEffect> CauseOrEffects { get; }

        /// <summary>
        /// Moves an existing group from <paramref name="fromIdx"/> to <paramref name="toIdx"/> within the same model-list.
        /// </summary>
        /// <param name="fromIdx">The source index of the group to move.</param>
        /// <param name="toIdx">The target index of the group to move.</param>
        /// <comparison>
        /// This corresponds to a property-set method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void MoveGroup(int fromIdx, int toIdx);

        /// <summary>
        /// Moves an existing "cause or effect" from <paramref name="fromGroupIdx"/>/<paramref name="fromIdx"/> to <paramref name="toGroupIdx"/>/<paramref name="toIdx"/> across model-list boundaries.
        /// </summary>
        /// <param name="fromGroupIdx">The source group index of the cause or effect to move.</param>
        /// <param name="fromIdx">The source index of the cause or effect to move.</param>
        /// <param name="toGroupIdx">The target group index of the cause or effect to move.</param>
        /// <param name="toIdx">The target index of the cause or effect to move.</param>
        /// <comparison>
        /// This corresponds to a property-set method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void MoveCauseOrEffect(int fromGroupIdx, int fromIdx, int toGroupIdx, int toIdx);

        /// <summary>
        /// Adds a new "group" to the group list, at the index <paramref name="idx"/> with the provided group name <paramref name="name"/>.
        /// </summary>
        /// <param name="idx">The index (0-based) to add the new group at.</param>
        /// <param name="name">The name for the new group. Or <c>null</c> if the name should be automatically generated or acquired.</param>
        /// <returns>The newly added group.</returns>
        IGroup<ICauseOrEffect> AddNewGroup(int? idx = null, string name = null);

        /// <summary>
        /// Checks if a new "group" to the group list can be created.
        /// </summary>
        /// <returns>The validity of the validation.</returns>
        ValidationResult CanAddNewGroup();
    }

    /// <summary>
    /// Represents either a "logical" cause or effect within the CEM.
    /// </summary>
    /// <seealso cref="ICause"/>
    /// <seealso cref="IEffect"/>
    public interface ICauseOrEffect : IRelatedToCauseOrEffect
    {
        /// <summary>
        /// Gets the index (0-based) of the cause or effect in its <see cref="ParentGroup"/> (the group holding the cause or effect).
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Gets the parent group.
        /// </summary>
        new IGroup<ICauseOrEffect> ParentGroup { get; }

        /// <summary>
        /// Gets the name of the cause or effect.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the comment of the cause or effect.
        /// </summary>
        string Comment { get; }

        /// <summary>
        /// Gets the cause or effect function element.
        /// </summary>
        ICauseOrEffectFunction Function { get; }

        /// <summary>
        /// Gets a list of all intersections concerned with this cause or effect.
        /// </summary>
        IReadOnlyList<IIntersection> Intersections { get; }

        /// <summary>
        /// Changes the name of the cause or effect to <paramref name="newName"/>.
        /// </summary>
        /// <comparison>
        /// This corresponds to a property-set method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void ChangeName(string newName);

        /// <summary>
        /// Changes the comment of the cause or effect to <paramref name="newComment"/>.
        /// </summary>
        /// <comparison>
        /// This corresponds to a property-set method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void ChangeComment(string newComment);

        /// <summary>
        /// Checks if the <see cref="ChangeName"/> method can be applied to this cause or effect.
        /// </summary>
        ValidationResult CanChangeName(string newName);
    }

    /// <summary>
    /// Represents a "cause" within the CEM.
    /// </summary>
    public interface ICause : ICauseOrEffect
    {
        /// <summary>
        /// Gets the parent (type-safe) group (of causes).
        /// </summary>
        new IGroup<ICause> ParentGroup { get; }

        /// <summary>
        /// Returns an expected "X-out-of-N" intersections, given the effect and the column index.
        /// </summary>
        /// <param name="effect">The effect (containing the pins) to search in.</param>
        /// <param name="columnIndex">The column index within the pins of the effect (the hierarchical column index).</param>
        /// <returns>Returns the intersection for the cause, effect and the given column index. Otherwise <c>null</c>.</returns>
        IIntersection GetIntersectionWith(IEffect effect, int columnIndex);

        /// <summary>
        /// Creates, sets and returns an "X-out-of-N" intersections, given the effect and the column index.
        /// </summary>
        /// <param name="effect">The effect (containing the pins) to search in.</param>
        /// <param name="columnIndex">The column index within the pins of the effect (the hierarchical column index).</param>
        /// <param name="operation">The intersection operation.</param>
        /// <param name="xoon">The xoon argument / number.</param>
        /// <returns>Returns the new intersection for the cause, effect and the given column index.</returns>
        IIntersection SetIntersectionWith(IEffect effect, int columnIndex, IntersectionOperation operation, int xoon);

        /// <summary>
        /// Checks if an "X-out-of-N" intersections can be created and set, given the effect, the column index, operation and the xoon argument.
        /// </summary>
        /// <param name="effect">The effect (containing the pins) to search in.</param>
        /// <param name="columnIndex">The column index within the pins of the effect (the hierarchical column index).</param>
        /// <param name="operation">The intersection operation.</param>
        /// <param name="xoon">The xoon argument / number.</param>
        /// <returns>Returns the validity of the validation.</returns>
        ValidationResult CanSetIntersectionWith(IEffect effect, int columnIndex, IntersectionOperation operation,
            int xoon);
    }

    /// <summary>
    /// Represents an "effect" within the CEM.
    /// </summary>
    public interface IEffect : ICauseOrEffect
    {
        /// <summary>
        /// Gets the parent (type-safe) group (of effects).
        /// </summary>
        new IGroup<IEffect> ParentGroup { get; }

        /// <summary>
        /// Gets the number of intersection columns of the effect.
        /// </summary>
        int IntersectionColumnCount { get; }

        /// <summary>
        /// Adds a new intersection column to the effect, at the desired index <paramref name="columnIndex"/>.
        /// </summary>
        /// <param name="columnIndex">The index to add the new intersection column at.</param>
        /// <comparison>
        /// This corresponds to a method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void AddIntersectionColumn(int? columnIndex = null);

        /// <summary>
        /// Deletes the intersection column with the index <paramref name="columnIndex"/>.
        /// </summary>
        /// <param name="columnIndex">The index of the intersection column to delete.</param>
        /// <comparison>
        /// This corresponds to a method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void DeleteIntersectionColumn(int columnIndex);

        /// <summary>
        /// Checks if a new intersection column to the effect can be added, at the desired index <paramref name="columnIndex"/>.
        /// </summary>
        /// <param name="columnIndex">The index to check.</param>
        /// <returns>The validity of the validation.</returns>
        ValidationResult CanAddIntersectionColumn(int? columnIndex);

        /// <summary>
        /// Checks if an intersection column to the effect can be deleted, at the desired index <paramref name="columnIndex"/>.
        /// </summary>
        /// <param name="columnIndex">The index to check.</param>
        /// <returns>Returns the validity of the validation.</returns>
        ValidationResult CanDeleteIntersectionColumn(int columnIndex);
    }

    /// <summary>
    /// Represents an intersection of a cause and an effect within the CEM.
    /// </summary>
    public interface IIntersection : IRelatedToCauseOrEffect
    {
        /// <summary>
        /// Gets the cause of the intersection.
        /// </summary>
        ICause Cause { get; }

        /// <summary>
        /// Gets the effect of the intersection.
        /// </summary>
        IEffect Effect { get; }

        /// <summary>
        /// Gets the intersection column index within the effect.
        /// </summary>
        int ColumnIndex { get; }

        /// <summary>
        /// Gets the "X-out-of-N" number of the intersection.
        /// </summary>
        int XooN { get; }

        /// <summary>
        /// Gets the intersection operation.
        /// </summary>
        IntersectionOperation Operation { get; }

        /// <summary>
        /// Changes the "X-out-of-N" number of the intersection to <paramref name="newXooN"/>.
        /// </summary>
        /// <param name="newXooN">The new "X-out-of-N" number.</param>
        void ChangeXooN(int newXooN);

        /// <summary>
        /// Changes the operation of the intersection to <paramref name="newOperation"/>.
        /// </summary>
        /// <param name="newOperation">The new intersection operation.</param>
        void ChangeOperation(IntersectionOperation newOperation);

        /// <summary>
        /// Checks if the "X-out-of-N" number of the intersection can be changed to <paramref name="newXooN"/>.
        /// </summary>
        /// <param name="newXooN">The new "X-out-of-N" number.</param>
        /// <returns>The validity of the validation.</returns>
        ValidationResult CanChangeXooN(int newXooN);
    }

    /// <summary>
    /// The operation of an intersection.
    /// </summary>
    public enum IntersectionOperation
    {
        /// <summary>
        /// No operation.
        /// </summary>
        None,

        /// <summary>
        /// N operation.
        /// </summary>
        N,

        /// <summary>
        /// Reset operation.
        /// </summary>
        Reset,

        /// <summary>
        /// Set operation.
        /// </summary>
        Set
    }

    /// <summary>
    /// Represents a relationship to a cause or effect within the CEM. Is an implicitly inherited relationship for most model elements.
    /// </summary>
    public interface IRelatedToCauseOrEffect : IModelElement
    {
        /// <summary>
        /// Gets a cause or effect that is related to this model element.
        /// </summary>
        ICauseOrEffect RelatedCauseOrEffect { get; }
    }

    /// <summary>
    /// Represents an "cause or effect" function.
    /// </summary>
    /// <seealso cref="ICause"/>
    /// <seealso cref="IEffect"/>
    public interface ICauseOrEffectFunction : ICemFunction
    {
        /// <summary>
        /// Gets the timer function.
        /// </summary>
        new IAdditionalFunction TimerFunction { get; }

        /// <summary>
        /// Adds a new timer function.
        /// </summary>
        /// <param name="name">The name of the timer function.</param>
        IAdditionalFunction AddTimerFunction(string name);

        /// <summary>
        /// Deletes the timer function.
        /// </summary>
        void DeleteTimerFunction();

        /// <summary>
        /// Checks if timer function can be added.
        /// </summary>
        /// <returns>The validity of the validation.</returns>
        ValidationResult CanAddTimerFunction();

        /// <summary>
        /// Checks if timer function can be deleted.
        /// </summary>
        /// <returns>The validity of the validation.</returns>
        ValidationResult CanDeleteTimerFunction();
    }

    /// <summary>
    /// Represents an "additional/timer" function.
    /// </summary>
    public interface IAdditionalFunction : ICemFunction
    {
        /// <summary>
        /// Gets the parent cause or effect function.
        /// </summary>
        ICauseOrEffectFunction ParentFunction { get; }
    }

    /// <summary>
    /// Represents a cem function.
    /// </summary>
    public interface ICemFunction : IRelatedToCauseOrEffect
    {
        /// <summary>
        /// Gets the function name of the cem function.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the input-pin-list.
        /// </summary>
        IPinList Inputs { get; }

        /// <summary>
        /// Gets the output-pin-list.
        /// </summary>
        IPinList Outputs { get; }

        /// <summary>
        /// Gets the type-parameters/template parameters for easier addressing.
        /// </summary>
        IReadOnlyList<ITypeParameter> TypeParameters { get; }

        /// <summary>
        /// Gets a value indicating whether this is a failsafe function.
        /// </summary>
        bool IsFailsafe { get; }

        /// <summary>
        /// Changes the function to an <paramref name="newName"/> function.
        /// </summary>
        /// <param name="newName">The name for the new function.</param>
        /// <comparison>
        /// This corresponds to a property-set method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void ChangeFunction(string newName);

        /// <summary>
        /// Changes the data-type of the type-parameter <paramref name="name"/> into a new data-type <paramref name="type"/>.
        /// </summary>
        /// <param name="name">The name of the type-parameter to change.</param>
        /// <param name="type">The new data-type/<see cref="TypeClass"/>.</param>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void ChangeTypeParameter(string name, TypeClass type);

        /// <summary>
        /// Provides a collection of all functions, to replace the current function.
        /// </summary>
        IReadOnlyList<string> GetReplaceFunctions();
    }

    /// <summary>
    /// Represents a list of pins.
    /// </summary>
    public interface IPinList : IModelList<IPin>, IRelatedToCauseOrEffect
    {
        /// <summary>
        /// Gets the parent cem function.
        /// </summary>
        ICemFunction ParentFunction { get; }

        /// <summary>
        /// Gets the direction of the pin list.
        /// </summary>
        PinListDirection Direction { get; }

        /// <summary>
        /// Inserts a new pin after an existing pin (idx). If no pin (idx) is specified pin is appended.
        /// </summary>
        /// <param name="pin">An (optional) pin of the list to add the new pin after. If <c>null</c> the new pin is appended at the end.</param>
        IPin InsertNewAfter(IPin pin = null);

        /// <summary>
        /// Inserts a new pin before an existing pin (idx). If no pin (idx) is specified pin is prepended.
        /// </summary>
        /// <param name="pin">An (optional) pin of the list to add the new pin before. If <c>null</c> the new pin is prepended.</param>
        IPin InsertNewBefore(IPin pin = null);

        /// <summary>
        /// Checks if a new pin can be inserted after the existing pin (idx). If no pin (idx) is specified pin is appended.
        /// </summary>
        /// <param name="pin">The pin of the list to check the new pin after. If <c>null</c> the new pin is appended at the end.</param>
        ValidationResult CanInsertNewAfter(IPin pin);

        /// <summary>
        /// Checks if a new pin can be inserted before the existing pin (idx). If no pin (idx) is specified pin is prepended.
        /// </summary>
        /// <param name="pin">The pin of the list to check the new pin before. If <c>null</c> the new pin is prepended.</param>
        ValidationResult CanInsertNewBefore(IPin pin);
    }

    /// <summary>
    /// The direction of a list of pins.
    /// </summary>
    public enum PinListDirection
    {
        /// <summary>
        /// Invalid.
        /// </summary>
        Invalid,

        /// <summary>
        /// For input pins.
        /// </summary>
        Inputs,

        /// <summary>
        /// For output pins.
        /// </summary>
        Outputs
    }

    /// <summary>
    /// The direction of a single pin.
    /// </summary>
    public enum PinDirection
    {
        /// <summary>
        /// Invalid.
        /// </summary>
        Invalid,

        /// <summary>
        /// Input pin.
        /// </summary>
        In,

        /// <summary>
        /// Output pin.
        /// </summary>
        Out,

        /// <summary>
        /// In-/output pin.
        /// </summary>
        InOut
    }


    /// <summary>
    /// Type category of elements (used in CEM functions).
    /// </summary>
    public enum TemplateParameterPosition
    {
        /// <summary>
        /// No 'signature style'.
        /// </summary>
        None,

        /// <summary>
        /// The parameter can be assigned to the source of IN-INOUT pins.
        /// </summary>
        Source,

        /// <summary>
        /// The parameter can be assigned to the destination of OUT-INOUT pins.
        /// </summary>
        Destination
    }


    /// <summary>
    /// Represents a type-parameter used within a cem functions.
    /// </summary>
    public interface ITypeParameter
    {
        /// <summary>
        /// Gets the selected type class.
        /// </summary>
        TypeClass Value { get; }

        /// <summary>
        /// Gets the template of the type-parameter.
        /// </summary>
        TypeParameterTemplate Template { get; }
    }

    /// <summary>
    /// Represents a cardinality-parameter of a base pin.
    /// </summary>
    public interface ICardinalityParameter
    {
        /// <summary>
        /// Gets the cardinality value.
        /// </summary>
        int Value { get; }

        /// <summary>
        /// Gets the template of the cardinality-parameter.
        /// </summary>
        CardinalityParameterTemplate Template { get; }
    }

    /// <summary>
    /// Represents a base pin (the definition of a pin within a cem function).
    /// </summary>
    public interface IBasePin
    {
        /// <summary>
        /// Gets the name of the base pin.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether the name of the pin is visible.
        /// </summary>
        bool IsNameVisible { get; }

        /// <summary>
        /// Gets the direction of the base pin.
        /// </summary>
        PinDirection Direction { get; }

        /// <summary>
        /// Gets the type-parameter of the base pin.
        /// </summary>
        ITypeParameter Type { get; }

        /// <summary>
        /// Gets the cardinality-parameter of the base pin.
        /// </summary>
        ICardinalityParameter Cardinality { get; }
    }

    /// <summary>
    /// Represents a pin.
    /// </summary>
    public interface IPin : IRelatedToCauseOrEffect
    {
        /// <summary>
        /// Gets the parent pin-list.
        /// </summary>
        IPinList ParentList { get; }

        /// <summary>
        /// Gets the name of the pin.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the base pin (the base element for this pins, represents the models database element).
        /// </summary>
        IBasePin BasePin { get; }

        /// <summary>
        /// The actual (0-based) index of the pin within the pin list given by the model.
        /// </summary>
        int Number { get; }

        /// <summary>
        /// Gets a value indicating if the pin is negated.
        /// </summary>
        bool IsNegated { get; }

        /// <summary>
        /// Gets the type of the pin.
        /// </summary>
        TypeClass Type { get; }

        /// <summary>
        /// Gets the operand (if there is one) used for this pin.
        /// </summary>
        IOperandUsage Operand { get; }

        /// <summary>
        /// Changes a value indicating if the pin should be negated or un-negated.
        /// </summary>
        /// <param name="newIsNegated">A value indicating if the pin should be negated or un-negated.</param>
        /// <comparison>
        /// This corresponds to a property-set method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        IPin ChangeIsNegated(bool newIsNegated);

        /// <summary>
        /// Changes the operand to an new operand <paramref name="newOperand"/>.
        /// </summary>
        /// <param name="newOperand">A string represenatation of the new operand for this pin.</param>
        /// <comparison>
        /// This corresponds to a property-set method here.
        /// </comparison>
        /// <remarks>
        /// The changed / diff memo has to be updated manually.
        /// </remarks>
        void ChangeOperand(string newOperand);

        /// <summary>
        /// Checks if the <see cref="ChangeIsNegated(bool)"/> method can be applied to this pin.
        /// </summary>
        ValidationResult CanChangeIsNegated();
    }

    /// <summary>
    /// Represents a operand used for a pin.
    /// </summary>
    public interface IOperandUsage : IRelatedToCauseOrEffect
    {
        /// <summary>
        /// Gets the parent pin.
        /// </summary>
        IPin ParentPin { get; }

        /// <summary>
        /// Gets the string representation of the operand. Shown as "in front" of a pin.
        /// </summary>
        string Display { get; }

        /// <summary>
        /// Gets a fallback name of the operand, if no ident is assigned. E.g. just a number for IO module access.
        /// </summary>
        string DisplayIfNoIdent { get; }

        /// <summary>
        /// Gets the 'symbol path' of the operand, if the operand represents a symbol.
        /// </summary>
        string AbsoluteText { get; }

        /// <summary>
        /// Gets the constant value, if operand is a literal.
        /// </summary>
        string ConstantValue { get; }

        /// <summary>
        /// Gets the ident for the operand/symbol, when associated with a symbol. Or the <c>null</c> value if no ident is assigned. E.g. if the operand is a literal.
        /// </summary>
        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent Ident { get; }
    }
}
