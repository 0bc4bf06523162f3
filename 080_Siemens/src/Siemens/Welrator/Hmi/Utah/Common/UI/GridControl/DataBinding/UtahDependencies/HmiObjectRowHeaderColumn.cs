/*
 * Supplies row header cell descriptions for a grid, one per row identifier, built lazily from the
 * view data and cached so each row keeps reusing the same description.
 */
using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
    public class HmiObjectRowHeaderColumn
    {
        private HmiObjectViewData viewData;
        /// <summary>
        /// cache filled with additional cell attributes
        /// </summary>
        private Hashtable cache;

        public HmiObjectRowHeaderColumn(HmiObjectViewData viewData)
        {
            this.viewData = viewData;
            this.cache = new Hashtable();
        }

        public virtual CellDescription this[object rowIdent]
        {
            get
            {
                CellDescription cellDescription = cache[rowIdent] as CellDescription;
                // A Hashtable lookup of an absent key yields null, so a miss builds a description;
                // nothing is cached when the view data or converted object is null, so later
                // lookups retry.
                if (cellDescription == null)
                {
                    if (viewData != null)
                    {
                        Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject hmiObject = viewData.ConvertToIHmiObject(rowIdent);
                        if (hmiObject != null)
                        {
                            // The cell wraps the object's instance proxy; the attribute is
                            // requested under the name Index.
                            cellDescription = new HmiObjectRowHeaderCellDescription(viewData.ObjectAttributeFactory(new HmiObjectRowHeaderCell(viewData, hmiObject.InstanceProxy),"Index"));
                            cache.Add(rowIdent, cellDescription);
                        }
                    }
                }
                return cellDescription;
            }
        }
    }

}
