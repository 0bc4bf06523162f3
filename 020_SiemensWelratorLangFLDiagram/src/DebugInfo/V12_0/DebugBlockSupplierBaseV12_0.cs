using System;
using System.Xml;

using Siemens.Automation.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.ResourceHandling;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;


namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
  /// <summary>
  /// Base for the block supplier. It maps SACs to networks and language elements and drives
  /// clean-up and recalculation of debug values across all compile units.
  /// </summary>
  internal abstract class DebugBlockSupplierBaseV12_0 : IDebugBlockSupplier
  {
    // ---------------------------------------------------------------------------------------- //
    #region Interface "IDebugBlockSupplier"

    #region Lifetime

    public ICodeBlock CodeBlock
    {
      get
      {
        return m_CodeBlock;
      }
      // Unlike AttachCodeBlock, this setter accepts null and leaves any existing ident cache
      // facade untouched.
      set
      {
        m_CodeBlock = value;
      }
    }

    protected DebugBlockSupplierBaseV12_0()
    {
    }

    protected virtual void Dispose(bool disposing)
    {
      if (m_Disposed)
      {
        return;
      }

      // The facade is released only on an explicit Dispose, not from a finalizer path.
      if (disposing)
      {
        DisposeIdentCacheFacade();
      }

      m_Disposed = true;
    }

    private void DisposeIdentCacheFacade()
    {
      if (m_IdentCacheFacade != null)
      {
        // The facade is disposed only if it implements IDisposable. The reference is dropped
        // either way, so the next access builds a new one.
        if (m_IdentCacheFacade is IDisposable identCacheFacadeDisposable)
        {
          identCacheFacadeDisposable.Dispose();
        }

        m_IdentCacheFacade = null;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion

    // ---------------------------------------------------------------------------------------- //
    #region Extended Properties

    protected bool IsClassicTarget
    {
      // This returns false while no code block is attached.
      get
      {
        if (m_CodeBlock == null)
        {
          return false;
        }
        else
        {
          return m_CodeBlock.PLC.IsClassicPLC;
        }
      }
    }

    protected bool IsPlusTarget
    {
      get
      {
        if (m_CodeBlock == null)
        {
          return false;
        }
        else
        {
          return m_CodeBlock.PLC.IsPlusPLC;
        }
      }
    }

    private IIdentCacheFacade IdentCacheFacade
    {
      get
      {
        // The facade is null while no block is attached. Otherwise it is built on first access
        // from the block's current ident cache and reused until detach or dispose.
        if (m_CodeBlock == null)
        {
          return null;
        }

        // Create ident cache if not yet done
        if (m_IdentCacheFacade == null)
        {
          m_IdentCacheFacade = new IdentCacheFacade((IIdentManager)m_CodeBlock.IdentManager, m_CodeBlock.DlcLocater().WorkingContext,
            m_CodeBlock.DebugBlockInformation.DebugBlockIdentCache, m_CodeBlock.PLC);
        }

        return m_IdentCacheFacade;
      }
    }

    #endregion

    // ---------------------------------------------------------------------------------------- //
    #region Extended Methods

    #region Lifetime

    public virtual void AttachCodeBlock(ICodeBlock codeBlock)
    {
      if (codeBlock == null)
      {
        throw new ArgumentNullException("codeBlock");
      }

      m_CodeBlock = codeBlock;
    }

    public void DetachCodeBlock()
    {
      // Disposing the facade here makes a later attach build a facade for the new block instead of
      // reusing the old one.
      m_CodeBlock = null;
      DisposeIdentCacheFacade();
    }

    public bool IsAttachedToCodeBlock
    {
      get
      {
        return m_CodeBlock != null;
      }
    }

    #endregion

    /// <summary>
    /// Traces the call path of a block call (e.g. FC3, call DB30).
    /// </summary>
    /// <param name="compileUnitRefId">[out] The unit RefId the call is contained.</param>
    /// <param name="uId">[out] The uId the call is contained.</param>
    /// <param name="sac">[in] The SAC which represents the position of the call instruction.</param>
    /// <remarks>Uses the virtual method GetLanguageElement.</remarks>
    public bool GetCallFromSac(Int64 sac, out Int32 compileUnitRefId, out Int32 uId)
    {
      return GetLanguageElementFromSac(sac, out compileUnitRefId, out uId);
    }

    /// <summary>
    /// Access to the ident xml.
    /// </summary>
    /// <returns>Ident Xml</returns>
    public virtual String GetIdentXml()
    {
      // Derived suppliers must override this, because the base version always throws.
      throw new NotImplementedException("The method or operation hast to be overloaded by derived classes.");
    }

    /// <summary>
    /// This needs an attached code block. Units without debug unit information are skipped.
    /// </summary>
    public void CleanUp(IDebugJob debugJob)
    {
      for (int i = 0; i < CodeBlock.CompileUnits.Count; i++)
      {
        IDebugUnitInformation debugUnitInformation = CodeBlock.CompileUnits[i].DebugUnitInformation;
        if (debugUnitInformation != null)
        {
          debugUnitInformation.GetDebugUnitSupplier().CleanUp(debugJob);
        }
      }
    }

    public void Recalculate(IDebugJob debugJob)
    {
      // A single container is built before the loop and shared by all units. Building it triggers
      // lazy creation of the ident cache facade, which is null if the block is detached.
      IIdentDebugValueRecalculationContainerInternal identDebugValueRecalculationContainer =
        IdentDebugValueRecalculationContainer.CreateIdentDebugValueRecalculationContainer(
        debugJob, IdentCacheFacade);

      for (int i = 0; i < CodeBlock.CompileUnits.Count; i++)
      {
        IDebugUnitInformation debugUnitInformation = CodeBlock.CompileUnits[i].DebugUnitInformation;
        if (debugUnitInformation != null)
        {
          debugUnitInformation.GetDebugUnitSupplier().Recalculate(identDebugValueRecalculationContainer);
        }
      }
    }

    #endregion

    #region Abstract Methods

    /// <summary>
    /// Returns the SAC belonging to a given network
    /// </summary>
    public abstract Int32 GetBeginNetSAC(Int32 netIndex);

    /// <returns>The index at which a unit is located in the array of unit informations.</returns>
    public abstract Int32 GetCompileUnitIndex(Int64 SAC);

    /// <summary>
    /// Returns the SAC belonging to a given network
    /// </summary>
    public abstract Int32 GetEndNetSAC(Int32 netIndex);

    /// <summary>
    /// Gets the unit ref. id and u id of a given SAC.
    /// </summary>
    /// <param name="compileUnitRefId">[out] The debug unit ref. id if call instruction found.</param>
    /// <param name="uId">[out] The u id if call instruction found.</param>
    /// <param name="sac">[in] The sac to check.</param>
    public abstract bool GetLanguageElementFromSac(Int64 sac, out Int32 compileUnitRefId, out Int32 uId);

    public long GetSACForCallPathTrigger(int cuId, int uId)
    {
      throw new NotImplementedException();
    }

    #endregion

    #endregion

    private bool m_Disposed;
    private ICodeBlock m_CodeBlock;
    private Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier.IIdentCacheFacade m_IdentCacheFacade;
  }
}
