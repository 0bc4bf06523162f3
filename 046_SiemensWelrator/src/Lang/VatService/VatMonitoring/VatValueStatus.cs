namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.DisplayAttributes;

    /// <summary>
    /// <see cref="IVatValueStatus" />
    /// </summary>
    /// <remarks>This class is intended to be used by our built-in variable table controls only.
    ///          Please do not start using it for your own monitoring implementations.
    /// </remarks>
    internal class VatValueStatus : IVatValueStatusInternal
    {
        /// <summary>
        /// Works out the status code, validity, tooltip, help id and icon. This class only stores
        /// the resulting code.
        /// </summary>
        private readonly IMonitorValueAttributeHandling m_MonitorValueAttributeHandling;

        /// <summary>
        /// A reference to the varline this status object belongs to.
        /// </summary>
        private IVarLineInternal Line { get; }

        /// <summary>
        /// Creates a new instance of <see cref="VatValueStatus" />
        /// </summary>
        public VatValueStatus(IVarLineInternal line, IMonitorValueAttributeHandling monitorValueAttributeHandling)
        {
            if (line == null)
                throw new ArgumentNullException("line");
            if (monitorValueAttributeHandling == null)
                throw new ArgumentNullException("monitorValueAttributeHandling");

            // Both fields must be set before the Update call below, because Update reads Line and
            // the handler.
            m_MonitorValueAttributeHandling = monitorValueAttributeHandling;
            Line = line;

            // By default show the status without value
            Update(false, JobResult.Jr_NoValue);
        }

        /// <summary>
        ///    Gets the status for monitoring.
        /// </summary>
        /// <value><see cref="IVatValueStatus.Status" /></value>
        public long Status
        {
            get { return m_Status; }
        }

        /// <summary>
        /// This starting value never reaches callers, because the constructor overwrites it through
        /// Update.
        /// </summary>
        private long m_Status = 17000L;

        /// <summary>
        ///    Indicates whether the monitorvalue of the assigned varline is valid (<c>true</c>) or not (<c>false</c>).
        /// </summary>
        public bool Valid
        {
            // Validity is worked out again from the current code on every read, so it follows each
            // Update without separate bookkeeping.
            get { return m_MonitorValueAttributeHandling.StatusRepresentsValidMonitorValue(Status); }
        }

        /// <summary>
        /// Gets plain (no rich text supported) tooltip that should be displayed to the end user
        /// for the variable table column <see cref="IVarLine.ColumnId_Value" />.
        /// </summary>
        /// <value>
        /// Tooltip to display in UI (<c>null</c> if no tooltip supported for the variable table column <see cref="IVarLine.ColumnId_Value" />).
        /// </value>
        public MultiLanguageString Tooltip
        {
            // The tooltip depends on both the status code and the line, so it is rebuilt on every
            // read and never cached.
            get { return m_MonitorValueAttributeHandling.GetTooltip(m_Status, Line); }
        }

        /// <summary>
        /// Gets tooltip help id pointing to cascaded tooltip that should be displayed to the end user
        /// for the variable table column <see cref="IVarLine.ColumnId_Value" />.
        /// </summary>
        /// <value>
        /// Tooltip help id to display in UI
        /// (<c>null</c> if no tooltip help id supported for the variable table column <see cref="IVarLine.ColumnId_Value" />).
        /// </value>
        public string CascadedTooltipHelpId
        {
            // The help id depends on the status code alone.
            get { return m_MonitorValueAttributeHandling.GetCascadedTooltipHelpId(m_Status); }
        }

        /// <summary>
        /// Gets the icon that should be displayed to the end user
        /// as a symbol in the variable table column <see cref="IVarLine.ColumnId_Value" /> left
        /// to the visualized monitor value.
        /// </summary>
        /// <value>
        /// Icon to display in UI (<c>null</c> if no icon supported for the variable table column <see cref="IVarLine.ColumnId_Value" />).
        /// </value>
        public ImageResource Icon
        {
            // The icon depends on the status code alone.
            get { return m_MonitorValueAttributeHandling.GetIcon(m_Status); }
        }

        /// <summary>
        /// Calculates new monitoring status and updates <see cref="IVatValueStatus.Status" />.
        /// </summary>
        /// <param name="triggerNow">Indicates whether changes should be written to PLC <c>true</c> or not <c>false</c>. It depends on the modify job type associated to the monitor row.</param>
        /// <param name="jobResult">The result of the last monitor job.</param>
        public void Update(bool triggerNow, JobResult jobResult)
        {
            // Replaces the status outright. The previous code is not passed in, so the result
            // depends only on the line, the trigger flag and the job result.
            m_Status = m_MonitorValueAttributeHandling.GetMonitorStatus(Line, triggerNow, jobResult);
        }
    }
}
