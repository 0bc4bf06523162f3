using System;
using System.Collections.Generic;

using Siemens.Automation.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.ResourceHandling;


namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
  /// <summary>
  /// Base for creating the debug information of one code block. It keeps one unit creator per
  /// compile unit, keyed by the unit's RefID, and an ident cache registration that lasts from the
  /// pre-compile step until CleanUp.
  /// </summary>
  internal abstract class DebugBlockInformationCreatorBaseV12_0 : IDebugBlockInformationCreator
  {
    // ---------------------------------------------------------------------------------------- //
    #region Lifetime

    public DebugBlockInformationCreatorBaseV12_0(ICodeBlock codeBlock, IDebugInformationFactory debugInformationFactory)
    {
      if (codeBlock == null)
      {
        throw new ArgumentNullException("codeBlock");
      }

      if (debugInformationFactory == null)
      {
        throw new ArgumentNullException("debugInformationFactory");
      }

      m_CodeBlock = codeBlock;
      m_DebugInformationFactory = debugInformationFactory;
    }

    /// <summary>
    /// This only sets the disposed flag. The ident cache registration is released by CleanUp, not
    /// here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (m_Disposed)
      {
        return;
      }

      m_Disposed = true;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion

    // ---------------------------------------------------------------------------------------- //
    #region Extended Properties

    protected IDebugInformationFactory DebugInformationFactory
    {
      get
      {
        return m_DebugInformationFactory;
      }
    }

    /// <summary>
    /// Represents the current code block for which debug info is to be created.
    /// </summary>
    public ICodeBlock CodeBlock
    {
      get
      {
        return m_CodeBlock;
      }
    }

    /// <summary>
    /// Represents the debug block ident cache for the current block
    /// <para>
    /// The debug block ident cache is required to transport the ident xml which is needed
    /// for recalculation. The only purpose is to send the ident xml to the plc within debug
    /// di data.
    /// </para>
    /// <para>
    /// The debug block ident cache is used because there is no persistent storage to use
    /// during debug info creation process (still in fld side).
    /// </para>
    /// </summary>
    /// <remarks>
    /// After deriving from IDebugBlockSupplier - DebugBlockIdentCache shouldn't be used anymore!!!
    /// </remarks>
    public IDebugBlockIdentCache DebugBlockIdentCache
    {
      get
      {
        // This is null before CreateDebugBlockIdentCache runs and again after CleanUp, so read it
        // before cleaning up.
        if (m_DebugBlockIdentCacheCookie == null)
        {
          return null;
        }

        IDebugBlockIdentCache debugBlockIdentCache = m_DebugBlockIdentCacheCookie.DebugBlockIdentCache;

        return debugBlockIdentCache;
      }
    }

    /// <summary>
    /// This is null until DoPreBlockCompileProcedures or InitForLanguageConvertWithDebugInfo
    /// creates a fresh dictionary.
    /// </summary>
    public Dictionary<Int32, IDebugUnitInformationCreator> DebugUnitInformationCreators
    {
      get
      {
        return m_DebugUnitInformationCreators;
      }
    }

    #endregion

    /// <summary>
    /// The cookie is set to null after Unregister, so repeated calls (from Abort,
    /// FinalizeLanguageConvert or a derived class) do nothing.
    /// </summary>
    protected void CleanUp()
    {
      if (m_DebugBlockIdentCacheCookie != null)
      {
        m_DebugBlockIdentCacheCookie.Unregister();
        m_DebugBlockIdentCacheCookie = null;
      }
    }

    // ---------------------------------------------------------------------------------------- //
    #region Helper methods

    private void CreateDebugBlockIdentCache()
    {
      // This runs at most once per registration. The cache is registered first and then receives
      // the ident xml from the block's current supplier.
      if (m_DebugBlockIdentCacheCookie == null)
      {
        IDebugBlockIdentCache debugBlockIdentCache = DebugInformationFactory.GetNewDebugBlockIdentCache(m_CodeBlock);
        m_DebugBlockIdentCacheCookie = debugBlockIdentCache.Register();
        debugBlockIdentCache.IdentXml = m_CodeBlock.DebugBlockInformation.GetDebugBlockSupplier().GetIdentXml();
      }
    }

    /// <summary>
    /// Invokes a set of operations that has to be executed right before code/debug info creation starts.
    /// </summary>
    public void DoPreBlockCompileProcedures()
    {
      // Old suppliers are released before any information is reset. Block-level information is
      // reset only for classic PLCs.
      m_CodeBlock.DebugBlockInformation.ReleaseDebugBlockSupplier();
      m_CodeBlock.DebugBlockInformation.ReleaseAllDebugUnitSuppliers();

      if (m_CodeBlock.PLC.IsClassicPLC)
      {
        m_CodeBlock.DebugBlockInformation.Reset();
      }

      if (m_CodeBlock.HasCompileUnits)
      {
        foreach (ICompileUnit compileUnit in m_CodeBlock.CompileUnits)
        {
          // Only units that already report debug unit information are reset.
          if (compileUnit.GetDebugUnitInformation(false) != null)
          {
            compileUnit.DebugUnitInformation.Reset();
          }
        }
      }

      // Any creators from an earlier compile are replaced. The derived hook runs last, so it sees
      // the new dictionary and the registered ident cache.
      m_DebugUnitInformationCreators = new Dictionary<Int32, IDebugUnitInformationCreator>();

      CreateDebugBlockIdentCache();

      DoPreBlockCompileProceduresInternal();
    }

    protected abstract void DoPreBlockCompileProceduresInternal();

    public void InitForLanguageConvertWithDebugInfo()
    {
      CreateDebugBlockIdentCache();
      m_DebugUnitInformationCreators = new Dictionary<Int32, IDebugUnitInformationCreator>();
      InitForLanguageConvertWithDebugInfoInternal();
    }

    protected abstract void InitForLanguageConvertWithDebugInfoInternal();

    public abstract void DoPostUnitCompileProcedures(ICompileUnit compileUnit);

    public virtual void Abort()
    {
      // The dictionary must already exist, so this requires one of the two init methods to have
      // run first.
      foreach (KeyValuePair<Int32, IDebugUnitInformationCreator> kvp in m_DebugUnitInformationCreators)
      {
        kvp.Value.Abort();
      }

      m_DebugUnitInformationCreators.Clear();
      CleanUp();
    }

    /// <summary>
    /// This releases only the ident cache registration. The unit creators stay in the dictionary.
    /// </summary>
    public void FinalizeLanguageConvert()
    {
      CleanUp();
    }

    #endregion

    private bool m_Disposed;
    private ICodeBlock m_CodeBlock;
    private IDebugBlockIdentCacheCookie m_DebugBlockIdentCacheCookie;
    private Dictionary<Int32, IDebugUnitInformationCreator> m_DebugUnitInformationCreators;
    private IDebugInformationFactory m_DebugInformationFactory;
  }
}
