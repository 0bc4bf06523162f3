/*
 * Holds the online value of one structure member and exposes it as display text, an aged flag and
 * an online state. PrepareJob registers the member with the debug support's structure monitoring
 * supplier and keeps the value object it returns. DebugString, IsAged and IsOnline then read that
 * stored value. The public ValuesUpdated event is hooked to the debug support only while it has
 * listeners.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

using System;
using System.ComponentModel;

/// <summary>
/// Adapter debug support.
/// </summary>
internal class AdapterDebugSupport : IPrepareJob, IAdapterDebugSupport, IOnlineServiceProvider
{
    /// <summary>
    /// Shown in place of a value for a member inside a loop while loop monitoring is off.
    /// </summary>
    private const string c_DisabledLoopMonitoringDebugString = "-";
    private readonly IDebugSupport m_DebugSupport;
    private readonly StructureMember m_StructureMember;
    private readonly bool m_IsInsideLoop;
    private IStructureMemberValue m_DebugValue;

    /// <summary>
    /// Gets debug string.
    /// </summary>
    public string DebugString
    {
        get
        {
            // The loop check comes first, so the placeholder is shown even if an older valid value
            // is still stored.
            if (m_IsInsideLoop && !m_DebugSupport.IsLoopMonitoringEnabled)
            {
                return c_DisabledLoopMonitoringDebugString;
            }

            if (m_DebugValue != null && m_DebugValue.IsValid)
            {
                return m_DebugValue.GetOutputString();
            }

            // Null when no job has supplied a value yet, after cleanup, or when the stored value
            // is invalid.
            return null;
        }
    }

    /// <summary>
    /// Gets is aged.
    /// </summary>
    public bool IsAged
    {
        get
        {
            if (m_DebugValue != null && m_DebugValue.Age > 0)
            {
                return true;
            }

            return false;
        }
    }

    private bool IsDebugValueRequired
    {
        get
        {
            // A value is fetched only while something listens to ValuesUpdated, so PrepareJob
            // skips adapters that nobody displays.
            if (ValuesUpdatedInternal != null)
            {
                return true;
            }

            return false;
        }
    }

    private event EventHandler ValuesUpdatedInternal;

    private void OnValuesUpdated(EventArgs e)
    {
        EventHandler handler = ValuesUpdatedInternal;
        handler?.Invoke(this, e);
    }

    /// <summary>
    /// Should be invoked only once when the structures view retrieves this object.
    /// </summary>
    public event EventHandler ValuesUpdated
    {
        add
        {
            // The first subscriber hooks the debug support's ValuesUpdated and Cleanup events;
            // later subscribers only join the internal list, so the adapter registers with the
            // debug support once.
            if (ValuesUpdatedInternal == null)
            {
                m_DebugSupport.ValuesUpdated += DebugSupport_ValuesUpdated;
                m_DebugSupport.Cleanup += DebugSupport_Cleanup;
            }

            ValuesUpdatedInternal += value;
        }

        remove
        {
            ValuesUpdatedInternal -= value;
            // When the last subscriber leaves, the adapter unhooks and clears its value, so no
            // stale value stays behind.
            if (ValuesUpdatedInternal == null)
            {
                m_DebugSupport.ValuesUpdated -= DebugSupport_ValuesUpdated;
                m_DebugSupport.Cleanup -= DebugSupport_Cleanup;
                Cleanup();
            }
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterDebugSupport"/> class.
    /// </summary>
    public AdapterDebugSupport(IDebugSupport debugSupport, StructureMember structureMember, bool isInsideLoop)
    {
        if (debugSupport == null)
        {
            throw new ArgumentNullException(nameof(debugSupport));
        }

        m_DebugSupport = debugSupport;

        m_StructureMember = structureMember;
        m_IsInsideLoop = isInsideLoop;
    }

    /// <summary>
    /// Prepares job.
    /// </summary>
    public bool PrepareJob(IDebugWatchJob job)
    {
        // Every skip case returns false, meaning the job is not full, so the calling loop goes on
        // to the next row.
        if (IsDebugValueRequired == false)
        {
            return false;
        }

        if (m_IsInsideLoop && !m_DebugSupport.IsLoopMonitoringEnabled)
        {
            return false;
        }

        IStructureMonitoringSupplier structureMonitorSupplier = m_DebugSupport.StructureMonitoringSupplier;
        if (structureMonitorSupplier == null)
        {
            return false;
        }

        IStructureMemberValue debugValue;
        // Appended keeps the new value. Reaching the job-number or total data-size limit clears
        // the value but still returns false. Any other result clears it and returns true, which
        // AppendDebugValuesToJobWhenJobPrepared treats as a full job.
        AppendJobResult appendResult = structureMonitorSupplier.AppendJob(job, m_StructureMember, out debugValue);
        switch (appendResult)
        {
            case AppendJobResult.Appended:
                m_DebugValue = debugValue;
                return false;
            case AppendJobResult.NotAppendedDueToMaximumJobNumber:
            case AppendJobResult.NotAppendedDueToMaximumTotalDataTypeSize:
                m_DebugValue = null;
                return false;
            default:
                m_DebugValue = null;
                return true;
        }
    }

    /// <summary>
    /// Checks whether online or not.
    /// </summary>
    bool IOnlineServiceProvider.IsOnline(ITypeDescriptorContext typdeDescriptorContext)
    {
        if (m_DebugValue != null && m_DebugValue.IsValid)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Raises value updated.
    /// </summary>
    private void DebugSupport_ValuesUpdated(object sender, EventArgs e)
    {
        OnValuesUpdated(e);
    }

    private void DebugSupport_Cleanup(object sender, EventArgs e)
    {
        Cleanup();
    }

    private void Cleanup()
    {
        m_DebugValue = null;
    }
}
