/*
 * Manages Y value axis objects and keeps the SortIndex values of siblings under one parent
 * consistent. A copy first checks the per-parent limit. Pasted, runtime and cloned copies get an
 * index after the current highest and may then be moved right after their source. Deleting an axis
 * renumbers the remaining siblings from 0. Change events store the changed axis and property name
 * in two fields, which GetChangedPropertyString reads for the undo/redo log text; copying and
 * renaming clear that text.
 */
#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Siemens.Welrator.Hmi.Utah.Common.Base;

#endregion
namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    /// <summary>
    /// Manager for Y Value Axis.
    /// </summary>
    [UtahManager]
    [UtahLocal]
    public class YValueAxisManager : HmiObjectManager, IYValueAxisManager, IHmiObjects
    {

        /// <summary>
        /// Last value axis reported by ObjectChanged; GetChangedPropertyString matches it by Id.
        /// </summary>
        private IHmiValueAxis changedAxis = null;
        /// <summary>
        /// Property name of the last change on changedAxis; empty after a copy or rename.
        /// </summary>
        private string strChangeLog = String.Empty;

        /// <summary>
        /// ctor
        /// </summary>
        public YValueAxisManager()
            : base(typeof(HmiYValueAxis))
        { }

        /// <summary>
        /// Overrides the Copy Method of HmiObjects to cancel the copy operation.
        /// </summary>
        public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name,
            CopyOptions options, System.Collections.IDictionary initData, Guid id, ICopier copier)
        {
            // Stays -1 unless the copy is to be moved to the slot right after its source.
            int targetIndex = -1;
            if (source != null && TypeResolver.IsYValueAxis(source?.HmiType))
            {
                // Counts all children of the target parent. The limit applies only when the parent
                // exists and is not a screen module view, and a copy named HmiObjectTemplate is
                // exempt. With a limit of 4 and 4 siblings, null is returned and the copy is
                // cancelled.
                MemberSelector memSelector = ParentSelector.Create(parent, null);
                int count = GetObjectCount(memSelector);
                IHmiObject parentObj = parent.GetHmiBaseObject(ManagerHost);
                if (parentObj != null && parentObj.SubType != TypeResolver.ScreenModuleView)
                {
                    // The limit comes from the source axis, or from the static default when the
                    // source is not an HmiYValueAxis.
                    int maxCount = (source?.BaseHmiObject as HmiYValueAxis)?.MaxNumOfYAxes ?? HmiYValueAxis.MaxNrOfYAxes;
                    if (count >= maxCount && name != "HmiObjectTemplate")
                    {
                        return null;
                    }
                }

                CopyScenarios scenario = GetCopyScenario(source, copier);
                switch (scenario)
                {
                    case CopyScenarios.Runtime_ModuleView:
                    case CopyScenarios.Paste_Multi:
                    case CopyScenarios.CtrlClone_ModuleViewScreen:
                        // When initData already holds the lowercase key "sortIndex", it is left as
                        // is and no move target is computed. Otherwise SetIndex supplies the next
                        // free index under that key.
                        if (initData == null || !initData.Contains("sortIndex"))
                        {
                            if (initData == null)
                                initData = new ListDictionary();

                            // A SortIndex below count - 1 means the source is not last, so the
                            // copy is later moved right after it. A source at 1 among 4 siblings
                            // gives targetIndex 2, while a source at 3 leaves the copy at the end.
                            if (initData.Contains("SortIndex")
                                && (int)initData["SortIndex"] < count - 1)
                            {
                                targetIndex = 1 + (int)initData["SortIndex"];
                            }
                            initData["sortIndex"] = SetIndex(parent);
                        }
                        break;
                }
            }

            // Pending change text is cleared, so only changes raised from here on are recorded.
            strChangeLog = string.Empty;
            IHmiObject newAxis = base.CopyHmiObject(source, parent, name, options, initData, id, copier);

            //To change SortIndex after copy based on targetIndex
            if(newAxis != null && targetIndex > -1)
            {
                // The move happens after the base copy because the new axis must already be among
                // the siblings for ChangeSortIndex to shift them.
                HmiYValueAxis axis = newAxis.BaseHmiObject as HmiYValueAxis;
                if (axis != null)
                    ChangeSortIndex(axis, targetIndex);
            }

            return newAxis;
        }

        /// <summary>
        /// Overrides the ObjectDeleted method of HmiObjectManager.
        /// </summary>
        public override void ObjectDeleted(IInternalHmiObject o, HmiObjectEventArgsCreator creator, bool sendManagerEvents)
        {
            base.ObjectDeleted(o, creator, sendManagerEvents);
            // Siblings are reloaded in ascending SortIndex order and renumbered by position,
            // closing gaps: 0, 2, 3 become 0, 1, 2. Children that are not Y axes keep their own
            // value but still use up a position.
            MemberSelector memSelector = ParentSelector.Create(o.Parent, "SortIndex ASC");
            IList objs = DAHelper.LoadObjects(this, memSelector, true);
            if (objs == null || objs.Count == 0)
            {
                return;
            }

            for (int i = 0; i < objs.Count; i++)
            {
                IHmiYValueAxis axis = ((IHmiObject)objs[i]).BaseHmiObject as IHmiYValueAxis;
                if (axis != null)
                {
                    axis.SortIndex = i;
                }
            }

        }

        /// <summary>
        /// Overrides the ObjectRenamed method of HmiObjectManager.
        /// </summary>
        public override void ObjectRenamed(IInternalHmiObject o, ObjectRenamedEventArgsCreator creator, 
            bool sendManagerEvents)
        {
            base.ObjectRenamed(o, creator, sendManagerEvents);
            // After a rename, no property change text is pending.
            strChangeLog = string.Empty;
        }

        /// <summary>
        /// Called to send Object Changed events. Override to control how events are fired.
        /// </summary>
        /// <param name="affectedCategory">HmiObject category that is affected by the Object Changed</param>
        /// <param name="o">HmiObject that have had a child object changed</param>
        /// <param name="creator">Creator class for the ObjectChangedEventArgs</param>
        /// <param name="sendManagerEvents">If true also fires manager events</param>
        public override void ObjectChanged(AffectedCategories affectedCategory, IInternalHmiObject o,
                        ObjectChangedEventArgsCreator creator, bool sendManagerEvents)
        {
            base.ObjectChanged(affectedCategory, o, creator, sendManagerEvents);
            // The unchecked cast requires the creator to carry ObjectChangedEventArgs; any other
            // args type throws.
            if (o != null && creator != null)
            {
                IHmiObject hmiObject = o;
                ObjectChangedEventArgs eventArgs = (ObjectChangedEventArgs)((HmiObjectEventArgsCreator)creator).EventArgs;
                BuildChangedPropertyString(hmiObject, eventArgs.PropertyName);
            }
        }

        /// <summary>
        /// Get the string of the changed property for the log of the undo/redo action.
        /// </summary>
        /// <param name="axis">Y value axis</param>
        /// <returns>The string of the changed property</returns>
        public string GetChangedPropertyString(IHmiYValueAxis axis)
        {
            string strPropertyString = string.Empty;
            // Only the axis last changed, matched by Id, gets the localized name; any other axis
            // gets an empty string. axis must not be null.
            if (changedAxis != null && changedAxis.Id == axis.Id)
            {
                strPropertyString = axis.GetLocalizedPropertyName(strChangeLog);
            }
            return strPropertyString;
        }

        /// <summary>
        /// Gets the Max num of yaxes in a XYTableScreenItem
        /// </summary>
        /// <param name="proxy">The IPropertyAccess of a XYTableScreenItem</param>
        /// <returns>The max num of yaxes</returns>
        public int GetMaxNumOfYAxes(IPropertyAccess proxy)
        {
            PropertyResults result;
            // The proxy's value is used when the read succeeds; otherwise this manager's own
            // MaxNrOfYAxes property is used. A null value falls back to the static default, and
            // anything else is converted to int.
            object maxNrOfYAxes = proxy.GetProperty("MaxNrOfYAxes", out result);
            if (result != PropertyResults.Success)
            {
                maxNrOfYAxes = (this as IPropertyAccess)["MaxNrOfYAxes"];
            }

            if (maxNrOfYAxes == null)
            {
                return HmiYValueAxis.MaxNrOfYAxes;
            }
            return Convert.ToInt32(maxNrOfYAxes);
        }

        /// <summary>
        /// Set the SortIndex of the HmiYValueAxis. 
        /// </summary>
        /// <param name="parent">The parent of the HmiYValueAxis</param>
        /// <returns>The SortIndex which has been set</returns>
        private int SetIndex(HmiObjectHandle parent)
        {
            // Siblings load in descending SortIndex order, so the first one holds the highest
            // index and the result is that plus one. Siblings 0, 1, 2 give 3, and a parent with no
            // children gives 0. Every child is cast to a Y axis.
            int nSortIndex = 0;

            //choose the max sortIndex
            MemberSelector memSelector = ParentSelector.Create(parent, 
                "SortIndex DESC");
            IList objs = DAHelper.LoadObjects(this, memSelector, true);
            if (objs != null && objs.Count > 0)
            {
                nSortIndex 
                    = ((IHmiYValueAxis)(((IHmiObject)objs[0]).BaseHmiObject)).SortIndex + 1;
            }

            return nSortIndex;
        }

        /// <summary>
        /// Moves the axis to targetIndex and shifts the siblings in between by one so indices stay
        /// contiguous. Returns the final index, or the current one when nothing moves.
        /// </summary>
        private int ChangeSortIndex(HmiYValueAxis axis, int targetIndex)
        {
            int currentIndex = 0;
            if (axis == null) 
            {
                return currentIndex;
            }

            HmiObjectHandle parent = axis.Parent;
            currentIndex = axis.SortIndex;
            if (targetIndex <= -1 || targetIndex == currentIndex)
            {
                return currentIndex;
            }

            //calculation of the values
            axis.SortIndex = -1;
            MemberSelector memSelector = ParentSelector.Create(parent, 
                "SortIndex DESC");
            IList objs = DAHelper.LoadObjects(this, memSelector, true);
            if (objs == null || objs.Count <= 0)
            {
                return currentIndex;
            }

            //boundary detection
            if (targetIndex >= objs.Count)
            {
                // A target past the last position is clamped, so with 4 siblings a target of 6
                // becomes 3.
                targetIndex = objs.Count - 1;
            }
            //down
            if (targetIndex < currentIndex)
            {
                // Moving to a lower index walks from the highest index down, and each sibling in
                // [targetIndex, currentIndex) moves up by one. Moving an axis from 3 to 1 turns 2
                // and 1 into 3 and 2.
                int index = 0;
                IHmiObject handle = ((IHmiObject)objs[index]).BaseHmiObject;
                int sortIndex = ((IHmiYValueAxis)handle).SortIndex;
                while (index < objs.Count && sortIndex >= targetIndex)
                {
                    if (sortIndex < currentIndex)
                    {
                        ((IHmiYValueAxis)handle).SortIndex = sortIndex + 1;
                    }
                    index++;

                    if (index < objs.Count)
                    {
                        handle = ((IHmiObject)objs[index]).BaseHmiObject;
                        sortIndex = ((IHmiYValueAxis)handle).SortIndex;
                    }
                }
            }
            //up
            else
            {
                // Moving to a higher index walks from the lowest index up; the parked -1 comes
                // first and is skipped. Each sibling in (currentIndex, targetIndex] moves down by
                // one, so moving from 0 to 2 turns 1 and 2 into 0 and 1.
                int index = objs.Count - 1;
                IHmiObject handle = ((IHmiObject)objs[index]).BaseHmiObject;
                int sortIndex = ((IHmiYValueAxis)handle).SortIndex;
                while (index >= 0 && sortIndex <= targetIndex)
                {
                    if (sortIndex > currentIndex)
                    {
                        ((IHmiYValueAxis)handle).SortIndex = sortIndex - 1;
                    }
                    index--;

                    if (index >= 0)
                    {
                        handle = ((IHmiObject)objs[index]).BaseHmiObject;
                        sortIndex = ((IHmiYValueAxis)handle).SortIndex;
                    }
                }
            }

            // The parked axis takes the slot freed by the shift.
            axis.SortIndex = targetIndex;

            return axis.SortIndex;
        }

        private void BuildChangedPropertyString(IHmiObject hmiObject, string strValue)
        {
            // Only value axes are recorded; any other object clears both the axis and the log
            // text.
            changedAxis = hmiObject as IHmiValueAxis;
            strChangeLog = changedAxis != null ? strValue : string.Empty;
        }
    }
}
