/*
 * Revalidates the tags associated with a failsafe module as the module is added, updated or
 * removed, always with updateTimestamp set. An update is handled in two calls: PreUpdate stores
 * the current tag set, and PostUpdate compares the new set against it. OnPreDetach drops the
 * stored set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.Tag
{
    internal class RevalidateFTagOnModuleInfoChanges : AbstractDlc, IRevalidateFTagOnModuleInfoChanges
    {
        /// <summary>
        /// Snapshot taken at PreUpdate and read at PostUpdate, so a module's PreUpdate must come
        /// before its PostUpdate.
        /// </summary>
        private HashSet<ITag> m_PreviousModuleTags;

        private RevalidateFTagOnModuleInfoChanges() { }

        protected override void OnPreDetach()
        {
            m_PreviousModuleTags = null;
        }

        public void OnModuleInfoUpdate(IFModule fModule, ModuleChangeState moduleChangeState)
        {
            if(fModule==null)
            {
                throw new ArgumentNullException(nameof(fModule));
            }

            var fTags = fModule.GetAssociatedTags();

            if (moduleChangeState == ModuleChangeState.Adding)
            {
                fTags.ForEach(tag => tag.RevalidateState(updateTimestamp: true));
                return;
            }

            if (moduleChangeState == ModuleChangeState.PreUpdate)
            {
                //PreUpdate
                m_PreviousModuleTags = fTags;
                return;
            }

            if (moduleChangeState == ModuleChangeState.PostUpdate)
            {
                // Example: tags {A, B} before and {B, C} after differ, so A, B and C are each
                // revalidated once. Equal sets with no UDT-typed tag revalidate nothing and keep
                // the snapshot.
                if (!fTags.SetEquals(m_PreviousModuleTags)
                    || fTags.Any(tag => tag.IsTagOfTypeUdt(true)))
                {
                    //If there are changes in the module and the UDT tag is available in the module then revalidate
                    // all the tags associated with the module.
                    fTags.Concat(m_PreviousModuleTags).Distinct().ForEach(tag => tag.RevalidateState(updateTimestamp: true));
                    m_PreviousModuleTags = null;
                }
            }
            else if (moduleChangeState == ModuleChangeState.Removing)
            {
                // On removal the module itself is passed along with each tag.
                fTags.ForEach(tag => tag.RevalidateState(
                    updateTimestamp: true, fModule));
            }
        }
    }
}
