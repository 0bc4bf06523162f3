using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;


namespace Siemens.Welrator.Hmi.Utah.Repair
{
    /// <summary>
    /// This repair class is created only in ProGrade because ShadowCopy 
    /// has never been used there.
    /// To speed up compilation time and to simplify debugging
    /// it has been avoided to create different implementations
    /// for ProSave and ProGrade.
    /// </summary>
    public class RepairTagArrayElements : IProjectRepairService
    {
        #region Constructors

        public RepairTagArrayElements()
        {
        }

        #endregion Constructors

        #region IProjectRepairService Members

        /// <summary>
        /// Only array elements matching the fixed LastModified marker and not yet destroyed are
        /// rebuilt; a null context, missing manager host or missing tag manager makes the repair a
        /// no-op.
        /// </summary>
        public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
        {
            if (null != context)
            {
                IManagerHost mh = context.GetService(typeof(IManagerHost)) as IManagerHost;
                if (null != mh)
                {
                    IHmiObjects tagManager = mh[TypeResolver.Tag] as IHmiObjects;
                    if (null != tagManager)
                    {
                        MemberSelector ms;
                        ms = new MemberSelector(
                            // Mandatory filters
                            new StringFilter("(IsArrayElement = 1 AND Destroyed = 0 AND LastModified='03/30/1952')"),
                            // Optional filters
                            new ExcludeFilter(BoolOrUndefined.False, BoolOrUndefined.True, BoolOrUndefined.True),
                            "ParentId ASC, ObjName ASC");

                        // Sorting by ParentId then ObjName puts duplicate elements with the same
                        // name and parent next to each other, so only the first of each run is
                        // rebuilt.
                        using (IHmiObjectCollection coll = tagManager.GetHmiObjectCollection(null, ms))
                        {
                            if ((null != coll) && (0 < coll.Count))
                            {
                                string act_parent_name = string.Empty;
                                HmiObjectHandle act_parent_handle = HmiObjectHandle.Empty;

                                foreach (IHmiObject tmp in coll)
                                {
                                    // A new name or parent starts a new group; later elements of
                                    // the same group are only destroyed below.
                                    if (tmp.Name != act_parent_name ||
                                        tmp.Parent != act_parent_handle)
                                    {
                                        act_parent_name = tmp.Name;
                                        act_parent_handle = tmp.Parent;

                                        // undelete the found elements
                                        tmp.UnDelete();

                                        // create dummy tag and locally move(del/move/undel)
                                        // the dummy tags to their correct position
                                        HmiObject dummy_tag;
                                        try
                                        {
                                            // The copy needs the element undeleted first; Delete
                                            // in the finally block puts it back into the deleted
                                            // state even when copying throws.
                                            dummy_tag = (HmiObject)tagManager.CopyHmiObject(
                                                tmp,
                                                act_parent_handle,
                                                "__d_u_m_m_y__",
                                                CopyOptions.Local,
                                                null,
                                                Guid.Empty,
                                                null);
                                        }
                                        finally
                                        {
                                            // In B71037 undelete of a controller fails because the deletiondate has changed accordingly to
                                            //  the action time, but the hmi runtime did not detect it. The effect was that the controller tags
                                            //  kept the deletiondate of the moment were the controller where deleted.
                                            // This issue was diagnosed as B104551. It might be that this issue was caused by the issue fixed with
                                            //  B71037; or that it's an additional issue.
                                            // Due to scheduling reasons we have to accept that many changed files would confuse the integration
                                            //  of the B71037 fix, we are not able change the related code in this bugfix (B104551).
                                            tmp.Delete();
                                        }
                                        
                                        // take over original name in dummy tag
                                        dummy_tag.TakeOverOpenReference(act_parent_name, true);
                                        // rename to original name
                                        dummy_tag.Name = act_parent_name;
                                        // update the hmMachine
                                        dummy_tag.Touch();
                                    }

                                    // now destroy the element finally
                                    tmp.Destroy();
                                }// foreach(..)
                            }
                        }
                    }
                }
            }
        }

        public void Chain(IContext context, IList actTypes)
        {
        }

        #endregion
    }
}
