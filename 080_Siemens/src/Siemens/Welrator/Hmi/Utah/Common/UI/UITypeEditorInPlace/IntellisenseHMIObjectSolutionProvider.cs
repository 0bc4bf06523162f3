/*
 * Supplies autocompletion entries made of HMI objects for a property being edited in place. Each
 * filter change resolves the requested HMI type and the object that owns the edited value. It then
 * builds a member selector with a prefix name filter and a device filter, and either retargets the
 * cached collection or disposes it and asks that type's manager for a new one. When
 * SolutionValidCallback is set, counting runs those callbacks over the collection once per filter
 * change and caches the indices that pass, and DoGetSolution translates requested indices through
 * that cache. Each returned entry wraps one object in IntellisenseHMIObjectSolution.
 */
#region Using directives

using System;
using System.Collections;
using ComponentModel = System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Implementations;

#endregion

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace {
#region IntellisenseHMIObjectSolutionProvider

public class IntellisenseHMIObjectSolutionProvider : IntellisenseBaseSolutionProvider {
    #region private members

    /// <summary>
    /// Maximum number of HMI-Objects that are checked by the validation callbacks.
    /// </summary>
    private const Int32 MaxCallbackCheck = 500;

    /// <summary>
    /// Passed as the third DeviceFilter argument when a new collection is requested for an object
    /// that has an owner.
    /// </summary>
    public const string AutoCompletion_SolutionProvider = "AutoCompletion_SolutionProvider";

    /// <summary>
    /// <p>collection of HMI-Objects</p>
    /// </summary>
    private IHmiObjectCollection autoCompletionHMIObjectCollection = null;

    /// <summary>
    /// Maps a visible solution index to an index in the collection when callbacks filter entries.
    /// For example, [1, 3] means solution 1 is collection entry 3. Null means the map is not built
    /// yet or nothing passed, so it is rebuilt on the next count.
    /// </summary>
    private Int32[] indexToObjectCollectionEntryMap = null;
    #endregion

    /// <summary>
    /// Updates the collection of HMI-Objects used for the completion.
    /// </summary>
    /// <param name="managerHost">The manager host.</param>
    /// <param name="context">The context.</param>
    /// <param name="objOnDevice">The object the completion is requested for.</param>
    /// <param name="newFilterString">The new filterstring.</param>
    private void UpdateSolutionCollection(
        IManagerHost managerHost,
        IContext context,
        Object objOnDevice,
        String newFilterString) {
        // Outcomes: the cached collection is kept and given a new selector, or it is replaced by
        // one from the manager for the requested type, or it is left null when that type or
        // manager is missing.
        IHmiObjects hmiObjectsManager = null;
        Type reqCompType = RequestedCompletionType();
        IHmiObjectMemberSelector mapMemberSelector = null;
        IHmiObject refObj = null;

        // object owner
        if (objOnDevice != null) {
            // The owning HMI object is looked up through the animation route first, with the
            // generic conversion as a fallback; a null result means no device restriction is
            // added.
            refObj = IntellisenseBaseSolutionProvider.IHMIObjectFromAnimation(objOnDevice, context);
            if (refObj == null) {
                refObj = HmiObjectHelper.IHmiObjectFromObject(objOnDevice);
            }
        }

        // Works on a clone so that the name and device filters added below do not pile up on
        // AdditionalSelector itself across filter changes; this is null when no additional
        // selector is set.
        mapMemberSelector = ((ICloneable)AdditionalSelector)?.Clone() as IHmiObjectMemberSelector;
        if (!String.IsNullOrEmpty(newFilterString)) {
            IMemberSelectorFilter newNameFilter;
            // Tags can be found by either name. For example, typing "Mot" becomes Name LIKE "Mot%"
            // OR TechnologicalName LIKE "Mot%", which is a prefix match on both.
            if (TypeResolver.IsTag(reqCompType)) {
                newNameFilter = new OrFilter(new NameLikeFilter(newFilterString + "%"),
                    new TechnologicalNameLikeFilter(newFilterString + "%"));
            }
            else {
                newNameFilter = new NameLikeFilter(newFilterString + "%");
            }
            if (null == mapMemberSelector) {
                mapMemberSelector = new MemberSelector(new ExcludeFilter(false, false, true),
                    newNameFilter, null);
            }
            else {
                mapMemberSelector.AddFilter(newNameFilter);
            }
        }
        // Reuse is allowed only while the cached collection holds the same HMI type; swapping its
        // selector avoids disposing it and asking the manager again.
        if ((autoCompletionHMIObjectCollection != null) && (autoCompletionHMIObjectCollection.HmiType == reqCompType)) {
            //Dataset optimization
            if (refObj != null) {
                // Limits candidates to the device of the owning object so that objects from other
                // devices are not offered.
                if (null == mapMemberSelector) {
                    mapMemberSelector = new MemberSelector(new ExcludeFilter(false, false, true),
                        new DeviceFilter(refObj.Device, refObj.HmiType, "autocompletion_solutionprovider"), null);
                }
                else {
                    mapMemberSelector.AddFilter(new DeviceFilter(refObj.Device, refObj.HmiType, "autocompletion_solutionprovider"));
                }
            }
            autoCompletionHMIObjectCollection.MemberSelector = mapMemberSelector;
        }
        else {
            // The cached collection is disposed before it is dropped, whether or not a replacement
            // can be built below.
            autoCompletionHMIObjectCollection?.Dispose();

            autoCompletionHMIObjectCollection = null;

            if (null != reqCompType) {
                hmiObjectsManager = managerHost[reqCompType];
                if (hmiObjectsManager != null) {
                    if (refObj != null) {
                        if (null == mapMemberSelector) {
                            mapMemberSelector = new MemberSelector(new ExcludeFilter(false, false, true),
                                new DeviceFilter(refObj.Device, refObj.HmiType, AutoCompletion_SolutionProvider), null);
                        }
                        else {
                            mapMemberSelector.AddFilter(new DeviceFilter(refObj.Device, refObj.HmiType, AutoCompletion_SolutionProvider));
                        }
                    }

                    // The first argument is null and the selector may also be null when there is
                    // neither a filter string, an additional selector nor an owner.
                    autoCompletionHMIObjectCollection =
                        hmiObjectsManager.GetHmiObjectCollection(null, mapMemberSelector);

                    var hmiObjectHierarchy = autoCompletionHMIObjectCollection as IHmiObjectHierarchy;
                    // Hierarchical use is switched on only when the collection supports it and
                    // actually has a hierarchy.
                    if (hmiObjectHierarchy != null && hmiObjectHierarchy.HasHierarchy) {
                        hmiObjectHierarchy.UseHierarchy = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called if the current filterstring changes.
    /// </summary>
    /// <param name="newFilterString">The new filterstring.</param>
    protected override void OnFilterStringChanged(string newFilterString) {
        // Cleared first so that DoGetSolutionCount recomputes the callback results against the
        // updated collection.
        indexToObjectCollectionEntryMap = null;

        IContext iContext = IContext as IContext;
        if (iContext != null) {
            var managerHost = iContext.GetService(typeof (IManagerHost)) as IManagerHost;
            if (managerHost != null) {
                try {
                    // Any failure while rebuilding leaves no collection, so the count becomes 0
                    // rather than showing stale entries.
                    UpdateSolutionCollection(managerHost, iContext, typeDescriptorContext.Instance, FilterString);
                }
                catch {
                    autoCompletionHMIObjectCollection?.Dispose();

                    autoCompletionHMIObjectCollection = null;
                }

            }
        }
        else {
            autoCompletionHMIObjectCollection?.Dispose();

            autoCompletionHMIObjectCollection = null;
        }

        // Listeners are told that solutions are available even when the collection is now null.
        OnSolutionsAvailable();
    }

    /// <summary>
    /// Resolution order is: an explicitly set completion type first, then the declared property
    /// type, and for an HmiObjectHandle property the type carried by its current value. A handle
    /// property whose value is null yields null, and then no collection is built.
    /// </summary>
    private Type RequestedCompletionType() {
        if (null != autoCompletionType) {
            return autoCompletionType;
        }
        if ((null != typeDescriptorContext) &&
            (null != typeDescriptorContext.PropertyDescriptor)) {
            if (typeof (HmiObjectHandle) ==
                typeDescriptorContext.PropertyDescriptor.PropertyType) {
                if (typeDescriptorContext.Instance != null) {
                    object currentValue =
                        typeDescriptorContext.PropertyDescriptor.GetValue(typeDescriptorContext.Instance);
                    if (currentValue != null) {
                        if (typeof (HmiObjectHandle) == currentValue.GetType()) {
                            return ((HmiObjectHandle) currentValue).HmiType;
                        }
                    }
                }
            }
            else {
                return typeDescriptorContext.PropertyDescriptor.PropertyType;
            }
        }

        return null;
    }

    protected override void OnTypeDescriptorContextChanged(ComponentModel.ITypeDescriptorContext newTypeDescriptorContext) {
        // Dropping the collection here stops the next update from reusing one built for the
        // previous context.
        autoCompletionHMIObjectCollection?.Dispose();

        autoCompletionHMIObjectCollection = null;
    }

    protected override void OnCompletionTypeChanged(Type newType) {
        autoCompletionHMIObjectCollection?.Dispose();

        autoCompletionHMIObjectCollection = null;
    }

    /// <summary>
    /// Abstract method for getting the number of elements in the list of solutions.
    /// </summary>
    protected override Int32 DoGetSolutionCount() {
        // Without callbacks the count is the raw collection count; with callbacks it is the length
        // of the index map, which is 0 when the map is empty.
        Int32 retSolutionCount = 0;

        if ((autoCompletionHMIObjectCollection != null) &&
            (0 < autoCompletionHMIObjectCollection.Count)) {
            try {
                retSolutionCount = autoCompletionHMIObjectCollection.Count;
                if (this.SolutionValidCallback != null) {
                    Int32 objColCnt = autoCompletionHMIObjectCollection.Count;
                    retSolutionCount = 0;

                    // The map is built at most once per filter change and only for fewer than 500
                    // objects. With callbacks set and 500 or more objects, no map exists and the
                    // count stays 0.
                    if ((null == indexToObjectCollectionEntryMap) && (MaxCallbackCheck > objColCnt)) {
                        var indexArray = new ArrayList(objColCnt);
                        IPropertyValid[] propertyValidArray = this.SolutionValidCallback;
                        String propNameString = null;
                        if (typeDescriptorContext != null) {
                            if (typeDescriptorContext.PropertyDescriptor != null) {
                                propNameString = typeDescriptorContext.PropertyDescriptor.Name;
                            }
                        }

                        // Callbacks are checked against the property name, so without a property
                        // descriptor no entry passes.
                        if (null != propNameString) {
                            for (Int32 idx = 0; idx < objColCnt; idx++) {
                                IHmiObject currentHmiObject = autoCompletionHMIObjectCollection[idx];
                                Boolean isVaild = currentHmiObject != null;
                                // An entry passes only if it is non-null and every non-null
                                // callback accepts it; checking stops at the first rejection. For
                                // example, with 5 objects where only indices 1 and 3 pass, the map
                                // becomes [1, 3] and the count is 2.
                                for (Int32 cbIdx = 0; isVaild && (cbIdx < propertyValidArray.Length); cbIdx++) {
                                    IPropertyValid callbackPropValid = propertyValidArray[cbIdx];
                                    if (callbackPropValid != null) {
                                        isVaild = DoEntryValid(callbackPropValid, propNameString,
                                            currentHmiObject.Handle);
                                    }
                                }

                                if (isVaild) {
                                    indexArray.Add(idx);
                                }
                            }
                        }
                        // An empty result leaves the map null, so the next count call runs all the
                        // checks again.
                        if (0 < indexArray.Count) {
                            indexToObjectCollectionEntryMap = new Int32[indexArray.Count];
                            indexArray.CopyTo(indexToObjectCollectionEntryMap);
                        }
                    }
                    if (null != indexToObjectCollectionEntryMap) {
                        retSolutionCount = indexToObjectCollectionEntryMap.Length;
                    }
                }
            }
            catch (SystemException) {
                // A failure while checking gives no solutions and discards any partly built map.
                retSolutionCount = 0;
                indexToObjectCollectionEntryMap = null;
            }
        }

        return retSolutionCount;
    }


    /// <summary>
    /// Methode used to validate the given value.
    /// </summary>
    /// <param name="propValid">property value validater was found</param>
    /// <param name="propertyName">object name property name</param>
    /// <param name="handle">object HMI handle</param>
    /// <returns></returns>
    protected virtual Boolean DoEntryValid(IPropertyValid propValid, string propertyName, HmiObjectHandle handle) {
        // Virtual so that derived providers can change how a single entry is checked against one
        // callback.
        return propValid.IsValid(propertyName, handle);
    }


    /// <summary>
    /// This method returns the solution-string.
    /// </summary>
    /// <returns>The solution.</returns>
    protected override IAutoCompleteSolution DoGetSolution(int index) {
        IAutoCompleteSolution foundSolution = null;

        if ((null != autoCompletionHMIObjectCollection) &&
            (0 < autoCompletionHMIObjectCollection.Count)) {
            if (SolutionValidCallback != null) {
                // Indices go through the map built by DoGetSolutionCount, so that count must have
                // run first; otherwise the map is null and the result is null. A negative index
                // throws on the array access and is caught below, giving null.
                if (indexToObjectCollectionEntryMap != null && index < indexToObjectCollectionEntryMap.Length) {
                    try {
                        Int32 objColIdx = indexToObjectCollectionEntryMap[index];
                        // Guards against a map that refers to more entries than the collection now
                        // holds.
                        if (objColIdx < autoCompletionHMIObjectCollection.Count) {
                            foundSolution =
                                new IntellisenseHMIObjectSolution(autoCompletionHMIObjectCollection[objColIdx]);
                        }
                    }
                    catch (SystemException) {
                        foundSolution = null;
                    }
                }
            }
            else if (index < autoCompletionHMIObjectCollection.Count) {
                try {
                    foundSolution = new IntellisenseHMIObjectSolution(autoCompletionHMIObjectCollection[index]);
                }
                catch (SystemException) {
                    foundSolution = null;
                }
            }
        }

        return foundSolution;
    }

    protected override void DoFreeResources() {
        // Releases the cached collection; the next filter change builds a new one.
        autoCompletionHMIObjectCollection?.Dispose();

        autoCompletionHMIObjectCollection = null;
    }
}

#endregion

}
