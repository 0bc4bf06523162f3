/*
 * Serves as a base user control for the cross-reference views: derived controls set the protected
 * working context, the icon manager is loaded through that context's DLC manager on first read and
 * then cached, and a helper tests whether the first object of a grid selection can still be used.
 * The working context must be assigned before IconManager is first read.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Infrastructure.Impl;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal class ControlBase : UserControl 
    {
        protected IWorkingContext m_WorkingContext;

        private IIconManager m_IconManager;
        protected IIconManager IconManager
        {
            get
            {
                if (null == m_IconManager)
                {
                    m_IconManager =
                        m_WorkingContext.DlcManager.LoadByDlcId(new DlcId<IIconManager>("Siemens.Welrator.PlcLanguages.PLCrossRef.IconManager"), ThrowOnError.Yes);
                }
                return m_IconManager;
            }
        }
        public bool IsFirstSelectedDomainGridObjectValid(ICoreObjectCollection selectedDomainGridObject)
        {
            // Only element 0 is checked; a null or empty collection gives false, as does a first
            // object that is deleted, being deleted or a TRef.
            return (null != selectedDomainGridObject) &&
                (selectedDomainGridObject.Count > 0) &&
                (null != selectedDomainGridObject[0]) &&
                (!selectedDomainGridObject[0].IsDeleted &&
                    !selectedDomainGridObject[0].IsDeleting &&
                    !selectedDomainGridObject[0].IsTRef);
        }
    } // end of class
} // end of namespace
