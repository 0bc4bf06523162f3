using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
  /// <summary>
  /// Base class for debug value containers used for STL
  /// </summary>
  internal abstract class DebugValueContainerSTLV12_0 : IDisposable
  {
    // -------------------------------------------------------------------------------
    #region constructor and properties
    // -------------------------------------------------------------------------------

    /// <summary>
    /// Constructor used usually by DebugUnitSupplierSTLAndFldBaseV12_0.GetElementDI.
    /// </summary>        
    public DebugValueContainerSTLV12_0(IDebugInformationCollectionKeyProvider diElement, int operandRefId, AwlRequestFlags requestMask)
    {
      // This constructor takes the UId from the DI element, so a missing element is rejected here;
      // the other constructor takes the uid directly.
      if (diElement == null)
        throw new System.ArgumentNullException("diElement");

      OperandRefId = operandRefId;
      RequestMask = requestMask;
      DIElement = diElement;
      UId = DIElement.UId;
      // Fixed at 32 slots, one per STL detail position; a detail position from 32 upward has no
      // slot.
      EditorDebugValues = new IDebugValueSTX[32];
      CalcDebugValue = null;
    }

    public DebugValueContainerSTLV12_0(int uid, int operandRefId, AwlRequestFlags requestMask)
    {
      OperandRefId = operandRefId;
      RequestMask = requestMask;
      UId = uid;
      DIElement = null;
      EditorDebugValues = new IDebugValueSTX[32];
      // The calculated-value dictionary is created on demand by
      // CheckCalcDebugValueDictionaryExists.
      CalcDebugValue = null;
    }

    #region public properties ------------------------------------------------
    /// <summary>
    /// The first or the most derived DebugInformation which depends on #m_UId#.
    /// Pointer to the point of interest.        
    /// </summary>
    public int StatementUId { get { return UId; } }

    /// <summary>
    /// The reference to the current (only result operands so far) operand UID.
    /// </summary>
    public int OperandRefId { get; private set; }

    /// <summary>
    /// Defined parts which have to be recalculated.
    /// </summary>
    public AwlRequestFlags RequestMask { get; private set; }

    /// <summary>
    /// The unique identifier of the current instruction.
    /// </summary>
    public int UId { get; private set; }

    /// <summary>
    /// Current most derived DebugInformation instance which is currently selected or at least #IsCorrect#.
    /// </summary>
    public IDebugInformationCollectionKeyProvider DIElement { get; private set; }

    /// <summary>
    /// Debug value as a simple struct for STx. It contains all information
    /// to display a debug value in the editor widget.
    /// One array by STL detail position (not to confuse with display position).
    /// </summary>
    public IDebugValueSTX[] EditorDebugValues { get; private set; }

    /// <summary>
    /// The current IIdentDebugValueRecalculationContainer. It could be needed to
    /// request Ident debug values on demand.
    /// </summary>
    public IIdentDebugValueRecalculationContainerInternal IdentDebugValueRecalculationContainer { get; set; }

    /// <summary>
    /// Internal debug value information.        
    /// The calculated debug value for watch and force operands.
    /// The keys can be: result operand (always), Executed debug value (in the STL), result status of friend Result Ref (LAD/FBD).
    /// </summary>
    public IDictionary<object, IDebugValueRecalculateableV12_0> CalcDebugValue { get; private set; }

    /// <summary>
    /// Holds a delegate method for recalculating the statement.
    /// </summary>
    public RecalculateStatementMethodSTLV12_0 RecalculateStatementMethod { get; set; }
    #endregion
    #endregion
    // -------------------------------------------------------------------------------
    #region public methods
    // -------------------------------------------------------------------------------

    /// <summary>
    /// Check if dictionary for calculated debug values is available yet and
    /// creates it if not.
    /// </summary>
    public void CheckCalcDebugValueDictionaryExists()
    {
      // Unlike the call/parameter container this uses a plain Dictionary; keys are compared by the
      // key objects' own equality.
      if (CalcDebugValue == null)
        CalcDebugValue = new Dictionary<object, IDebugValueRecalculateableV12_0>();
    }

    // -------------------------------------------------------------------------------
    #endregion
    #region IDisposable Members
    // -------------------------------------------------------------------------------

    /// <summary>
    /// Dispose not managed ressources in the subclass.  
    /// </summary>
    public void Dispose()
    {
      //  Clean up unmanaged jobs, if already done?  
      if (m_IsDisposed)
        return;

      // Call dispose-method from derived class           
      Dispose(cleanManagedResources: true);

      // suppress clean-up because of IDisposable pattern                  
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Impelemnts the IDisposable Pattern for clean up.
    /// </summary>
    /// <param name="cleanManagedResources">if set to <c>true</c> [clean managed resources].</param>
    protected virtual void Dispose(bool cleanManagedResources)
    {
      // Clean up unmanaged jobs, if already done?                  
      if (m_IsDisposed)
        return;

      // Calculated values are released before editor values; both are then set to null so later
      // access sees no stale objects.
      if (CalcDebugValue != null)
      {
        foreach (IDebugValueRecalculateableV12_0 idv in CalcDebugValue.Values)
        {
          if (idv is IDisposable)
            ((IDisposable)idv).Dispose();
        }

        CalcDebugValue = null;
      }

      if (EditorDebugValues != null)
      {
        foreach (IDebugValue idv in EditorDebugValues)
        {
          // Each non-null editor value is cast to IDisposable unchecked, so a slot holding a value
          // that does not implement it throws InvalidCastException here.
          if (idv != null)
            ((IDisposable)idv).Dispose();
        }

        EditorDebugValues = null;
      }

      // Marked disposed only after both collections are released; an exception above leaves the
      // flag false.
      m_IsDisposed = true;
    }

    private bool m_IsDisposed;
    #endregion
    // -------------------------------------------------------------------------------
    #region abstract methods and properties
    // -------------------------------------------------------------------------------
    /// <summary>
    /// Returns the sequence number which is unique for one object (part of sac).
    /// </summary>
    public abstract long SequenceNumber { get; }

    /// <summary>
    /// The current AWL operator of the instruction.
    /// </summary>
    public abstract AwlOperator AwlOperator { get; }

    /// <summary>
    /// True if the instruction has an user label.
    /// </summary>
    public abstract bool AwlLineHasLabel { get; }
    #endregion
  }
}
