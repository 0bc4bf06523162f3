using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Configuration.HardwareInterrupts
{
    /// <summary>
    /// Representative for the grid items in the hardware interrupts configuration
    /// </summary>
    public class HWInterruptsGridItem : ICloneable, IComparable
    {
        #region Private Fields

        private HWInterruptsWorker m_HwInterruptsWorker;
        private bool m_Selected;
        private ThinPropertyAdapter m_PropertyAdapter;        

        #endregion Private Fields

        #region Public Ctros

        /// <summary>
        /// Ctro with the worker, RowIdent initialised with GridItem
        /// </summary>
        public HWInterruptsGridItem(HWInterruptsWorker hwInterruptsWorker)
        {
            if (hwInterruptsWorker == null)
            {
                throw new ArgumentNullException("hwInterruptsWorker");
            }
            m_HwInterruptsWorker = hwInterruptsWorker;
            // The item serves as its own row key, so cell lookups and CompareTo compare against
            // this instance.
            RowIdent = this;

            CreatePropertyAdapter();
        }
        #endregion Public Ctros

        #region Public Properties
        public virtual string RowHeader
        {
            get
            {
                // Always empty here; subclasses may override it to give row captions.
                return string.Empty;
            }
        }

        #endregion Public Properties

        #region GridData get/set Methods

        public bool SlaveSelected
        {
            get
            {
                return m_Selected;
            }

            set
            {
                // The adapter is set first: through its command path it calls SetHandler, which
                // creates or removes the link and records an undo step, and only then is the
                // cached flag updated.
                m_PropertyAdapter.PropertyValue = value;
                m_Selected = value;
            }
        }

        /// <summary>
        /// Row identifier access
        /// </summary>
        public Object RowIdent
        {
            get;
            set;
        }

        public string ProfibusAddress
        {
            get;
            set;
        }

        public string SlaveName
        {
            get;
            set;
        }

        /// <summary>
        /// The used slave.
        /// </summary>
        public IConfigObject UsedSlave
        {
            get;
            set;
        }
        #endregion GridData get/set Methods

        #region CreatePropertyAdapter

        /// <summary>
        /// Creates and initializes the propertyadapter
        /// </summary>
        public void CreatePropertyAdapter()
        {
            // The adapter is bound to the controller's core object, so undo transactions for every
            // item are recorded against the controller.
            m_PropertyAdapter = new ThinPropertyAdapter(this, m_HwInterruptsWorker.CpConfigObject.ConfigObject.CoreObject);
            m_PropertyAdapter.SetHandler = SetHandler;
            m_PropertyAdapter.DescriptionProvider = DescriptionProviderCallback;
        }

        #endregion CreatePropertyAdapter

        #region public DescriptionProviderCallback method

        ///<summary> DescriptionProviderCallback
        /// Callback implementation to get the description for a UndoTransaction for changed properties.
        /// </summary>
        public void DescriptionProviderCallback(Siemens.Automation.Basics.DataBinding.IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The undo text depends on the new value, e.g. true gives the "registered" text and
            // false the "deregistered" text.
            if (command.Arguments["value"] == null)
            {
                throw new System.InvalidOperationException("can't set undo text because action argumentes don't contain new data"); 
            }

            // Set the UndoTextvalues
            simpleDescription = Convert.ToBoolean(command.Arguments["value"]) ?
                DialogResource.UndoText_HwInterruptsEventRegisterted :
                DialogResource.UndoText_HwInterruptsEventDeregisterted;
            detailedDescription = null;
            tooltipText = null;
        }

        #endregion DescriptionProviderCallback

        /// <summary>
        /// Sets the properties without using the Command Pattern
        /// </summary>
        /// <param name="slaveSelected">A value indicating whether the specified slave is checked.</param>
        public void SetValueWithoutCommand(bool slaveSelected)
        {
            // Used while loading existing state; the command path is bypassed, so no link is
            // changed and no undo step is recorded.
            m_PropertyAdapter.SetValueWithoutCommand(slaveSelected);
            m_Selected = slaveSelected;
        }

        #region SetHandler

        private void SetHandler(PropertyAdapterBase adapter, object value)
        {
            // Only a boolean value is expected here; any other type fails at the cast.
            if ((bool)value)
            {
                // UsedSlave must be set before the value is changed through SlaveSelected, or this
                // call fails.
                m_HwInterruptsWorker.CreateLink(UsedSlave.ConfigObject);
            }
            else
            {
                m_HwInterruptsWorker.RemoveLink(UsedSlave.ConfigObject);
            }
        }

        #endregion SetHandler

        #region ICloneable

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// We rely on the default MemberwiseClone (no deep copy).
        /// </returns>
        public object Clone()
        {
            // The clone is shallow: it shares the worker, adapter and slave with the original, and
            // RowIdent still refers to the original item.
            return MemberwiseClone();
        }

        #endregion ICloneable

        #region IComparable

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns> 
        /// Value that indicates the relative order of the objects being compared. 
        /// The return value has the following meanings:
        ///     Value        Meaning 
        ///     Less than zero This instance precedes the obj.
        ///     Zero    This instance is equal to obj.
        ///     Greater than zero This instance follows obj. 
        /// <par>NOTE: Currently the class implements only the base implementailiton. 
        /// Can be modified to support e.g. sorting DataRecords</par>
        /// </returns>
        /// 
        public virtual int CompareTo(object obj)
        {
            // Only 0 for "equal" or 1 otherwise, never negative, so this gives no usable sort
            // order.
            return this.RowIdent.Equals(obj) ? 0 : 1;
        }
        #endregion IComparable
    }
}
