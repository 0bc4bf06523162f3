using System;
using Siemens.Welrator.Safety.Hwcn.UI.Interfaces;

using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Entities;


namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.Common
{
    /// <summary>
    /// Base class for all single rows data objects
    /// </summary>
    internal abstract class BaseGridDataItem<T> : BaseGridDataItem
    {
        #region Fields

        /// <summary>
        /// Fixed at construction, so DataItem, which InsertRow uses as the row key, stays the same
        /// for the item's whole lifetime.
        /// </summary>
        protected readonly T m_DataItem;

        #endregion

        #region Propeties

        /// <summary>
        /// Gets underlying data object.
        /// </summary>
        /// <value>The data item.</value>
        public override object DataItem { get { return m_DataItem; } }

        #endregion

        #region Construcotrs

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseGridDataItem"/> class.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        protected BaseGridDataItem(T dataItem)
        {
            this.m_DataItem = dataItem;
        }

        #endregion
    }

    /// <summary>
    /// Generic base class for all single rows data objects
    /// </summary>
    internal abstract class BaseGridDataItem : ICloneable, IBaseGridDataItem
    {
        #region Propeties

        /// <summary>
        /// Gets underlying data object.
        /// </summary>
        /// <value>The data item.</value>
        public abstract object DataItem { get; }

        /// <summary>
        /// An empty header by default. InsertRow wraps this value in a RowHeaderObject for every
        /// row.
        /// </summary>
        public virtual string RowHeader { get { return string.Empty; } }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // A shallow copy: the clone shares the same DataItem reference, so both copies key the
            // same grid row.
            return this.MemberwiseClone();
        }

        #endregion
    }

}
