using System;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.DisplayAttributes;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    /// <summary>
    /// One item per operand. It wraps the hidden table line that holds the operand's ident,
    /// together with the last display string read for that line.
    /// </summary>
    internal class VatMonitorItem : IVatMonitorItemInternal
    {
        private string m_MonitorValue = string.Empty;

        internal VatMonitorItem(IVatOperandInternal operand, IVarLineInternal line)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            VatOperand = operand;

            if (line == null)
            {
                throw new ArgumentNullException("line");
            }

            Line = line;
            // The status is bound to the same line, so it reflects that line's online state.
            MonitorStatus = new VatValueStatus(line, MonitorValueAttributeHandlingWrapper.Instance);
        }

        #region IVatMonitorItemInternal mambers

        public IVatOperandInternal VatOperand { get; }

        #endregion

        #region IVatMonitorItem members

        /// <summary>
        /// Gets the operand this monitor item is representing.
        /// </summary>
        public IVatOperand Operand => VatOperand;

        /// <summary>
        /// Gets the line used in the vat and it will be available for calling function only on IVarLineInternal interface.
        /// </summary>
        public IVarLineInternal Line { get; }

        /// <summary>
        /// Gets the monitored value of this monitoring value
        /// or string.Empty in case there no value could been read
        /// from the online partner.
        /// </summary>
        public string MonitorValue => m_MonitorValue;

        public IVatValueStatus Status => MonitorStatus;

        private IVatValueStatusInternal MonitorStatus { get; set; }

        /// <summary>
        /// Occurrs when the monitored value changed.
        /// </summary>
        public event MonitorItemChanged Changed;

        private void FireMonitorItemChanged()
        {
            Changed?.Invoke(this, null);
        }

        #endregion

        #region IVatMonitorItemInternal members

        /// <summary>
        /// Update the values of this monitor item and pass
        /// this information to the vat presentation using the
        /// the monitorItemChanged event.
        /// </summary>
        /// <param name="triggerNow">True if a change was cause because external trigger was detectes.</param>
        public bool Update(bool triggerNow, JobResult jobResult)
        {
            bool monitorItemChanged = false;
            // On success the display string is replaced only when the line value's change counter
            // moved, which avoids redundant Changed events on each poll.
            if (jobResult == JobResult.TransactionOk)
            {
                // lokale Elemente zur Optimierung
                IVarValueInternal varValue = Line.MonitorValue as IVarValueInternal;
                // testet, ob sich eine relevante Eigenschaft von MonitorValue geändert hat
                if (varValue != null && varValue.HasChangeCounterChanged)
                {
                    m_MonitorValue = varValue.GetMonitorValueDisplayString();
                    monitorItemChanged = true;
                }
            }
            else if (jobResult == JobResult.BuildEnviromentCanceled || jobResult == JobResult.BuildEnviroment)
            {
                // When the build environment is stopped or cancelled, a non-empty value is cleared
                // once. Later identical results report no change.
                if (!string.IsNullOrEmpty(m_MonitorValue))
                {
                    m_MonitorValue = string.Empty;
                    monitorItemChanged = true;
                }
            }

            // Returns false and fires nothing when neither branch changed the value, including for
            // Warning results.
            if (!monitorItemChanged)
            {
                return false;
            }

            return UpdateAndFireChangedEvent(triggerNow, jobResult);
        }

        /// <summary>
        /// Always counts as changed and always fires Changed, regardless of the current value.
        /// </summary>
        public bool UpdateOnMarkChange()
        {
            return UpdateAndFireChangedEvent(false, JobResult.TransactionOk);
        }

        #endregion

        private bool UpdateAndFireChangedEvent(bool triggerNow, JobResult jobResult)
        {
            // The status is updated before Changed fires, so listeners already see the new status.
            this.MonitorStatus.Update(triggerNow, jobResult);

            FireMonitorItemChanged();

            return true;
        }
    }
}
