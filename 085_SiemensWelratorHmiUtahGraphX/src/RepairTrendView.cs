/*
 * Renumbers the curves of every trend view during project repair. Repair gets the manager host
 * from the context and loads the trend view screen items from the screen item manager. It then
 * walks each item's Curves handle list in order and gives each resolved curve a SortIndex of 0, 1,
 * 2 and so on. Numbering restarts at 0 for each trend view.
 */
using System.Collections;
using System.Collections.Generic;

using Siemens.Welrator.Hmi.Utah.Common.Base;

using Siemens.Welrator.Hmi.Utah.Curve;
using Siemens.Welrator.Hmi.Utah.Project;


namespace Siemens.Welrator.Hmi.Utah.GraphX
{
    public class RepairTrendView : IProjectRepairService
    {
        #region IProjectRepairService Members
        public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
        {
            IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
            // Without a manager host service in the context, the repair changes nothing.
            if (managerHost != null)
            {
                IHmiObjectManagerDataAccess ida = managerHost[TypeResolver.ScreenItem] as IHmiObjectManagerDataAccess;

                // The string filter limits the load to screen items whose HmiSubType is TrendView.
                MemberSelector ms = new MemberSelector(new ExcludeFilter(true, false, true), new StringFilter("HmiSubType='TrendView'"), null);
                IList lhmiobjects = DAHelper.LoadObjects(ida, ms, true);
                if (lhmiobjects != null)
                {
                    for (int j = 0; j < lhmiobjects.Count; j++)
                    {
                        IPropertyTable cu = lhmiobjects[j] as IPropertyTable;
                        if (cu != null)
                        {
                            HmiObjectHandleList hl = cu["Curves"] as HmiObjectHandleList;
                            if (hl != null)
                            {
                                // Only handles that resolve to a curve advance the counter, so
                                // skipped entries leave no gaps: handles [curve A, unresolved,
                                // curve B] give A 0 and B 1.
                                int sortIdx = 0;
                                for (int i = 0; i < hl.Count; i++)
                                {
                                    IHmiObject hmiobjToFill = ((HmiObjectHandle)hl[i]).GetHmiObject(managerHost);
                                    if (hmiobjToFill != null)
                                    {
                                        IHmiCurve hmiCurve = hmiobjToFill.BaseHmiObject as IHmiCurve;
                                        if (hmiCurve != null)
                                        {
                                            hmiCurve.SortIndex = sortIdx;
                                            sortIdx++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chain does nothing and leaves actTypes untouched.
        /// </summary>
        public void Chain(IContext context, IList actTypes)
        {
        }
        #endregion

    }
}
