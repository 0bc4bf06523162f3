/*
 * Manages XY curves under a parent object: it caps how many curves a parent may hold, keeps each
 * parent's curves numbered by a contiguous SortIndex starting at 0, and checks the texts used as
 * axis display names. A copy reserves the next free index before the base copy runs, then moves
 * the new curve to the slot just after its source. A deletion renumbers the remaining siblings.
 * Change events record the last changed curve and property name so that GetChangedPropertyString
 * can return a localized name for it. Copy, delete and rename events clear that property name.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using Siemens.Welrator.Hmi.Utah.Text;
using System.Runtime.InteropServices;
using Siemens.Welrator.Hmi.Utah.Text.Localization;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    /// <summary>
    /// Its constructor passes TypeResolver.XYCurve to the base manager, and CopyHmiObject applies
    /// its curve rules only when the source has that type.
    /// </summary>
    [UtahManager]
    [UtahLocal]
    public class XYCurveManager : HmiObjectManager, IXYCurveManager, ITextObjectTextContentCallback, ITextObjectValidateTextCallback
    {
        /// <summary>
        /// Curve which has been changed 
        /// </summary>        
        private IHmiXYCurve changedCurve;
        /// <summary>
        /// String of changed curve property
        /// </summary>
        private string strChangeLog = string.Empty;

        /// <summary>
        /// Construgtor of XYCurveManager 
        /// </summary>
        public XYCurveManager() : base(TypeResolver.XYCurve)
        {
        }

        /// <summary>
        /// Overrided CopyHmiObject to move XYCurves and set sorted indexs
        /// </summary>        
        public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier)
        {
            // Stays -1 unless the source brings a SortIndex that allows the copy to be placed
            // right after it. Then the base copy keeps the index that SetIndex reserved.
            int newIndex = -1;

            // Sources of any other type, and null sources, go straight to the base copy.
            if (source != null && source.HmiType == TypeResolver.XYCurve)
            {
                CopyScenarios copyScenario = GetCopyScenario(source, copier);
                //When copy a curve, get the indexs
                MemberSelector pSelector = ParentSelector.Create(parent, null);
                // The parent's existing child count serves both as the limit check and as the
                // bound for the "place after source" index.
                int objectNum = GetObjectCount(pSelector);

                IHmiObject parentObj = parent.GetHmiBaseObject(ManagerHost);

                // A parent whose subtype is "ScreenModuleView" has no curve limit, and a null
                // parent object skips the limit check too.
                if ((parentObj != null) && (parentObj.SubType.Name != "ScreenModuleView"))
                {//if the target is not screenmodule

                    // Copies from another device take the device's MaxNrOfCurves limit. Other
                    // copies take the limit from the source curve.
                    int maxNumOfObjects = ((copyScenario & CopyScenarios.FromFTCopy) == CopyScenarios.FromFTCopy) ? GetMaxNumOfObjects(parent, source) : GetMaxNumOfObjects(source);
                    // If the parent is already full, the copy is refused by returning null before
                    // any object is made. A copy named "HmiObjectTemplate" is exempt from this
                    // check.
                    if (objectNum >= maxNumOfObjects && name != "HmiObjectTemplate")
                    {
                        return null;
                    }
                }

                switch (copyScenario)
                {
                    case CopyScenarios.LocalCopyPasteDuplicate:
                    case CopyScenarios.DragDrop:
                    case CopyScenarios.FromFTCopy:
                        // The lowercase "sortIndex" key is what gets written below, so initData
                        // that already carries it is passed through untouched.
                        if (initData == null || (!initData.Contains("sortIndex")))
                        {
                            if (initData == null)
                            {
                                initData = new ListDictionary();
                            }

                            // Example: the siblings have indexes 0, 1 and 2 (objectNum 3) and the
                            // source has SortIndex 0. Then 0 < 2, so newIndex is 1. A source at
                            // the last index (2) keeps the new curve at the end.
                            if (initData.Contains("SortIndex") && (int)initData["SortIndex"] < objectNum - 1)
                            {
                                newIndex = (int)initData["SortIndex"] + 1;
                            }

                            //the latest new added one
                            initData["sortIndex"] = SetIndex(parent);

                        }
                        break;
                    default:
                        break;
                }
            }
            
            // The last recorded property change is cleared before the copy, so
            // GetChangedPropertyString does not report a property from before the copy.
            strChangeLog = string.Empty;
            IHmiObject result = base.CopyHmiObject(source, parent, name, options, initData, id, copier);

            // The copy was first given the top index (max + 1). It is moved to newIndex only after
            // it exists, so ChangeSortIndex can shift the siblings around it. With the example
            // above, it moves from 3 to 1, and the old curves at 1 and 2 become 2 and 3.
            if (result != null && newIndex > -1)
            {
                IHmiXYCurve curve = result.BaseHmiObject as IHmiXYCurve;
                if (curve != null)
                {
                    ChangeSortIndex(curve, newIndex);
                }
            }

            return result;
        }

        /// <summary>
        /// Overrided ObjectDeleted to re-define sort indexs
        /// </summary>       
        public override void ObjectDeleted(IInternalHmiObject o, HmiObjectEventArgsCreator creator, bool sendManagerEvents)
        {            
            // The base removal runs first, so the reload below no longer sees the deleted curve.
            base.ObjectDeleted(o, creator, sendManagerEvents);
            strChangeLog= string.Empty;            

            //re-define the index after removal            
            MemberSelector pSelector = ParentSelector.Create(o.Parent, "SortIndex ASC");
            IList list = DAHelper.LoadObjects(this, pSelector, true);
           
            // Renumbers the survivors in ascending order to close the gap. For example, 0, 1, 3
            // become 0, 1, 2. Each loaded sibling is cast to IHmiXYCurve.
            for (int i = 0; i < list.Count; i++)
            {
                ((IHmiXYCurve)((IHmiObject)list[i]).BaseHmiObject).SortIndex = i;
            }
        }

        /// <summary>
        /// Overrided ObjectRenamed to reover string log
        /// </summary>        
        public override void ObjectRenamed(IInternalHmiObject o, ObjectRenamedEventArgsCreator creator, bool sendManagerEvents)
        {
            base.ObjectRenamed(o, creator, sendManagerEvents);
            // A rename drops the recorded property name, so no change is reported after it.
            strChangeLog = string.Empty;
        }

        /// <summary>
        /// Overrided ObjectChanged to sign the changed property
        /// </summary>        
        public override void ObjectChanged(AffectedCategories affectedCategory, IInternalHmiObject o, ObjectChangedEventArgsCreator creator, bool sendManagerEvents)
        {
            base.ObjectChanged(affectedCategory, o, creator, sendManagerEvents);

            // Only curve objects are recorded. For any other object, BuildChangedPropertyString
            // clears the log.
            if(o != null && creator != null)
            {
                IHmiObject hmiObj= o as IHmiObject; 

                ObjectChangedEventArgs changedCreator = (ObjectChangedEventArgs)creator.EventArgs;

                BuildChangedPropertyString(hmiObj, changedCreator.PropertyName);
            }
        }
        #region PrivateMethod

        /// <summary>
        /// Get the index when create new curve
        /// </summary>        
        private int SetIndex(HmiObjectHandle parent)
        {
            // Returns one more than the highest SortIndex under the parent, or 0 when the parent
            // has no curves. It reads only the first row of the descending load.
            int result = 0;

            MemberSelector pSelector = ParentSelector.Create(parent, "SortIndex DESC");
            IList list = DAHelper.LoadObjects(this, pSelector, true);

            if (list != null && list.Count > 0)
            {
                result = ((IHmiXYCurve)((IHmiObject)list[0]).BaseHmiObject).SortIndex;
                result++;
            }
            return result;
        }

        /// <summary>
        /// Change curve index
        /// </summary>        
        private int ChangeSortIndex(IHmiXYCurve xyCurve, int targetIndex)
        {
            // Returns the curve's resulting index. When there is nothing to move, it returns the
            // current index (or 0 for a null curve).
            int result = 0;
            if (xyCurve == null) return result;
            HmiObjectHandle parent = xyCurve.Parent;
            result = xyCurve.SortIndex;

            // A negative target, or a target equal to the current index, leaves every index as it
            // was.
            if (targetIndex <= -1 || targetIndex == result) return result;
            //temp set current index
            xyCurve.SortIndex = -1;

            MemberSelector pSelector = ParentSelector.Create(parent, "SortIndex DESC");
            IList list = DAHelper.LoadObjects(this, pSelector, true);

            if (list == null || list.Count <= 0) return result;

            // A target past the end is clamped to the last position, Count - 1.
            if (targetIndex >= list.Count) { targetIndex = list.Count - 1; }

            if (targetIndex < result)
            {
                /*
                 *      Move up                                 sortIndex
                 * 
                 * 0   ---------------------------------        4      
                 * 1   ---------------------------------        3      
                 * 2   -------------old-->   new  -----        2
                 *              \\\>>>>>>>>\\\\              
                 *                      Move up
                */
                int i = 0;
                IHmiObject obj = ((IHmiObject)list[i]);

                IHmiXYCurve tx = obj.BaseHmiObject as IHmiXYCurve;
                int s = tx.SortIndex;

                // The list is in descending order, so this walks from the top index down to the
                // target. Only curves between the target and the old position move up by one.
                // Example: moving index 3 to 1 turns the 2 into 3 and the 1 into 2, then stops at
                // 0.
                while (i < list.Count && s >= targetIndex)
                {
                    if (s < result)
                    {
                        tx.SortIndex = s + 1;
                    }
                    i++;
                    if (i < list.Count)
                    {
                        obj = ((IHmiObject)list[i]);

                        tx = obj.BaseHmiObject as IHmiXYCurve;
                        s = tx.SortIndex;
                    }
                }
            }
            else
            {
                /*
                 *      Move down                                 sortIndex
                 * 
                 * 2   ---------------------------------        4      
                 * 1   ---------------------------------        3      
                 * 0   ---------------------------------        2
                 *              //<<<<<<<<////              new <-old
                 *                      Move down
                */
                int i = list.Count - 1;

                IHmiObject obj = ((IHmiObject)list[i]);
                IHmiXYCurve tx = obj.BaseHmiObject as IHmiXYCurve;
                int s = tx.SortIndex;

                // This walks from the end of the descending list (the lowest indexes) up to the
                // target, and moves down by one only the curves above the old position. Example:
                // in 0..4, moving 1 to 3 turns the 2 into 1 and the 3 into 2, then stops at 4.
                while (i >= 0 && s <= targetIndex)
                {
                    if (s > result)
                    {
                        tx.SortIndex = s - 1;
                    }
                    i--;
                    if (i >= 0)
                    {
                        obj = ((IHmiObject)list[i]);
                        tx = obj.BaseHmiObject as IHmiXYCurve;
                        s = tx.SortIndex;
                    }
                }
            }
            // The moved curve takes the freed target slot last, after its siblings have shifted.
            xyCurve.SortIndex = targetIndex;
            result = xyCurve.SortIndex;
            return result;
        }

        /// <summary>
        /// Get MaxNumOfCurves
        /// </summary>
        private static int GetMaxNumOfObjects(IHmiObject hmiObject)
        {
            // The source curve's own MaxNumOfCurves is used. If the source is not a curve or is
            // null, the limit is 16.
            return hmiObject?.BaseHmiObject is IHmiXYCurve xyCurve ? xyCurve.MaxNumOfCurves : 16;
        }

        /// <summary>
        /// Get the maxNumOfCurves to the different devices
        /// </summary>        
        private int GetMaxNumOfObjects(HmiObjectHandle parent, IHmiObject source)
        {
            // get the maximum number of curves for the device from the device manager
            Type deviceType = GetDeviceType(parent);

            // Reads a static MaxNrOfCurves property by reflection from the device's proxy type. If
            // the type or property is missing, the value is null.
            object deviceMaxNrOfCurves = GetDeviceProxyType(deviceType)?.GetProperty("MaxNrOfCurves")?.GetValue(null, null);

            if (deviceMaxNrOfCurves is int nr)
            {
                return nr;
            }

            // If the device value is missing or not an int, the source curve's limit is used
            // instead.
            return GetMaxNumOfObjects(source);
        }

        /// <summary>
        /// Build changed property log
        /// </summary>        
        private void BuildChangedPropertyString(IHmiObject hmiObject, string strValue)
        {
            changedCurve = hmiObject as IHmiXYCurve;
            // The curve reference is kept even when it is null. The name is kept only for a curve.
            strChangeLog = (changedCurve != null) ? strValue : string.Empty;
        }

        #endregion

        #region IXYCurveManager

        /// <summary>
        /// Get the changed property to multi-language
        /// </summary>
        public string GetChangedPropertyString(IHmiXYCurve curve)
        { 
            string result=string.Empty;

            // Matches by Id, so only the curve from the most recent change event gets a name, and
            // every other curve gets an empty string.
            if (changedCurve != null && changedCurve.Id == curve.Id)
            {
                result = curve.GetLocalizedPropertyName(strChangeLog);
            }
            return result;
        }
        #endregion

        #region ITextObject implementation

        /// <summary>
        /// Returns false only for texts that are the X or Y axis display name of the curve that
        /// owns them. Texts whose parent is not a curve, and other texts of a curve, return true.
        /// </summary>
        bool ITextObjectTextContentCallback.EmptyTextContent(IHmiObject textObject, string languageName, string valueToValidate, ref string newValue)
        {
            HmiObjectHandle handle = textObject.Parent;
            IHmiXYCurve curve = this.GetHmiObject(handle.Id, true) as IHmiXYCurve;
            if (curve == null)
            {
                return true;
            }
            if (textObject.Handle == curve.XAxisDisplayName || textObject.Handle == curve.YAxisDisplayName)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        
        /// <summary>
        /// Only axis display names are limited. Blank or whitespace-only names pass, and other
        /// names pass if their trimmed length is within the curve's MaxLenOfDisplayName. Example:
        /// with a limit of 10, "  Pressure  " trims to 8 characters and passes.
        /// </summary>
        bool ITextObjectValidateTextCallback.ValidateTextChange(IHmiObject textObject, string languageName, string textToValidate)
        {
            HmiObjectHandle handle = textObject.Parent;
            HmiXYCurve curve = this.GetHmiObject(handle.Id, true) as HmiXYCurve;
            if (curve != null)
            {
                if (textObject.Handle == curve.XAxisDisplayName || textObject.Handle == curve.YAxisDisplayName)
                {
                    if (string.IsNullOrWhiteSpace(textToValidate))
                    {
                        return true;
                    }

                    int curveNameLenLimit = (int)curve.GetProxyProperty("MaxLenOfDisplayName");
                    return (textToValidate.Trim().Length <= curveNameLenLimit);
                }

                
            }          
            // Texts that are not axis display names of a curve are accepted.
            return true;
        }

        /// <summary>
        /// Always sets invalidReason to null and returns the ValidateTextChange result, even when a
        /// reason is requested.
        /// </summary>
        bool ITextObjectValidateTextCallback.IsValid(IHmiObject textObject, string languageName, string textToValidate, bool bReasonRequested, out MultiLanguageStringData invalidReason)
        {
            invalidReason = null;
            return ((ITextObjectValidateTextCallback)this).ValidateTextChange(textObject, languageName, textToValidate);
        }

        /// <summary>
        /// Axis display names use the curve's proxy limit, which matches the check in
        /// ValidateTextChange. Every other text gets the constant MAX_LEN_OF_CURVEDISPLAYNAME.
        /// </summary>
        int ITextObjectValidateTextCallback.GetMaximumLength(IHmiObject textObject)
        {
            HmiObjectHandle handle = textObject.Parent;
            HmiXYCurve curve = this.GetHmiObject(handle.Id, true) as HmiXYCurve;
            if (curve != null)
            {
                if (textObject.Handle == curve.XAxisDisplayName || textObject.Handle == curve.YAxisDisplayName)
                {
                    return (int)curve.GetProxyProperty("MaxLenOfDisplayName");
                }
            }
            return CurveXAxisDisplayName.MAX_LEN_OF_CURVEDISPLAYNAME;
        }
        #endregion
    }
}
