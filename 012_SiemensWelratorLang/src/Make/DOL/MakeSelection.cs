/*
 * Turns a compile command's selection of core objects into a make request for one PLC. The public
 * constructor reads the command arguments and lets the nested determiner rewrite the selection in
 * place. It then derives a scope from what remains and packs the rebuild-related flags into a
 * MakeMode bit set. A MakeSelectionFilter built from the finished object answers membership and
 * enumeration queries. The internal constructor skips the command parsing and takes scope and mode
 * directly. A second class presents a collection of Compilable items as IIECPLObject items,
 * mapping between the two through a MakeContext.
 */
namespace Siemens.Welrator.Lang.Make.DOL
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;

  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Collections;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.DomainObject;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.DomainServices.ProgUnit;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.BusinessLogic;
  using Siemens.Automation.ObjectFrame.Services;
  using Siemens.Welrator.Lang.Build.DOLExternal;
  using Siemens.Welrator.Lang.Documents.SiCC;
  using Siemens.Welrator.Lang.Exceptions;
  using Siemens.Welrator.Lang.Make;
  using Siemens.Welrator.Lang.Model;
  using Siemens.Welrator.Lang.Model.Blocks;
  using Siemens.Welrator.Lang.Model.ProgUnit;
  using Siemens.Welrator.Lang.Model.Tags;
  using Siemens.Welrator.Lang.Toolbox;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  using CoreExtensions = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions;
  using DlcExtensions = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcExtensions;
  using ICoreObject = Automation.ObjectFrame.ICoreObject;

  [DebuggerDisplay( "{ToString(),nq}  selected={SelectedObjects.Count}" )]
  internal sealed class MakeSelection : IMakeSelection, IMakeMode, IDisposable
  {
    /// <summary>
    /// The steps run in a fixed order: DetermineCompileParameter sets Rebuild, which Determine
    /// reads. Scope must be known before DetermineMakeMode, because UpdateDependencies and
    /// IsConsistentCompile are computed from Scope.
    /// </summary>
    public MakeSelection( VELVOTROInfo plc, IList<ICoreObject> originalSelection, ICompileCommonData commonCompileData, ICommand command, string compileType )
    {
      if( plc == null )
      {
        throw new ArgumentNullException( "plc" );
      }

      if( originalSelection == null )
      {
        throw new ArgumentNullException( "originalSelection" );
      }

      if( commonCompileData == null )
      {
        throw new ArgumentNullException( "commonCompileData" );
      }

      if( command == null )
      {
        throw new ArgumentNullException( "command" );
      }

      if( compileType == null )
      {
        throw new ArgumentNullException( "compileType" );
      }

      this.PLC = plc;
      this.OriginalSelection = originalSelection;
      // The selection is copied so the determiner can replace or drop entries while
      // OriginalSelection keeps the caller's list unchanged.
      this.SelectedObjects = new List<ICoreObject>( originalSelection );

      // On this early return, Scope, MakeMode and the flags keep their default values and no
      // filter is created, which is why Dispose uses a null-conditional call.
      if( !plc.IsSupported )
      {
        // return MakeSelection that is compliant with the behavior without scope handling
        return;
      }

      this.DetermineCompileParameter( command.Arguments, commonCompileData.Arguments );

      var determiner = new CompileScopeObjectDeterminer( plc );
      // Determine returns true only when it collapsed the selection to the controller target for a
      // rebuild. Example: if Rebuild came in true but the command's first object is a general
      // block source, Determine returns false and Rebuild is cleared.
      this.Rebuild = determiner.Determine( command, this.SelectedObjects, compileType, this.Rebuild );
      this.Scope = this.DetermineScope();
      // This comparison relies on the declaration order of MakeScope: every scope at or below
      // Module is compiled without a rebuild.
      if( this.Scope <= MakeScope.Module )
      {
        this.Rebuild = false;
      }

      this.MakeMode = this.DetermineMakeMode();

      this.m_MakeSelectionFilter = new MakeSelectionFilter( this, Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance );
    }

    /// <summary>
    /// When scope is Block, MakeMode is forced to None, yet Rebuild is still read from the mode
    /// argument. For example, scope Block with mode Rebuild gives MakeMode None and Rebuild true.
    /// </summary>
    internal MakeSelection( VELVOTROInfo plc, MakeScope scope = MakeScope.System, MakeMode mode = MakeMode.UpdateDependencies | MakeMode.IsConsistentCompile, List<ICoreObject> selection = null )
    {
      if( plc == null )
      {
        throw new ArgumentNullException( "plc" );
      }

      this.PLC = plc;
      this.Scope = scope;
      this.MakeMode = scope == MakeScope.Block ? MakeMode.None : mode;
      this.Rebuild = ( mode & MakeMode.Rebuild ) != 0;

      this.SelectedObjects = selection ?? new List<ICoreObject>
                                          {
                                            plc.ControllerTarget
                                          };

      // Both properties refer to the same list instance here, so a change made through one is seen
      // through the other.
      this.OriginalSelection = this.SelectedObjects;

      this.m_MakeSelectionFilter = new MakeSelectionFilter( this, Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance );
    }

    public List<ICoreObject> SelectedObjects { get; }

    /// <summary>
    /// IgnoreSafetyBlocks falls back to IsClassicPLC when the argument is absent.
    /// ResetExtensionMemory and the rebuild request are set only by the exact strings "TRUE" and
    /// "REBUILD_ALL".
    /// </summary>
    private void DetermineCompileParameter( NameObjectCollection commandArgs, NameObjectCollection commonDataArgs )
    {
      this.IgnoreSafetyBlocks = commonDataArgs.GetValueOrDefault( "IgnoreSafetyBlocks", this.PLC.IsClassicPLC );
      this.ResetExtensionMemory = commandArgs.GetValueOrDefault<string>( "ConsolidateExtensionMemory", null ) == "TRUE";

      NextBuildLevel buildLevel = ProgramInformation.GetNextBuildLevel( this.PLC );
      // These comparisons rely on the order of NextBuildLevel: any level from
      // RebuildIfNotForceDeepCheck upward forces a rebuild, while only Forced also turns on
      // DeepCheckAll.
      this.ForcedRebuild = buildLevel >= NextBuildLevel.RebuildIfNotForceDeepCheck;
      this.DeepCheckAll = buildLevel == NextBuildLevel.Forced;

      this.Rebuild = this.ForcedRebuild
                    || commandArgs.GetValueOrDefault<string>( "AdditionalCompileInfo", null ) == "REBUILD_ALL";

      // Without this argument, Reason keeps its default value.
      if( commandArgs.GetValueOrDefault( "Compile4TypeCreation", false ) )
      {
        this.Reason = MakeReason.DataTypeCreation;
      }

      this.EditorInvolved = commandArgs.GetValueOrDefault( "EditorInvolved", false );
    }

    private static bool IsProgramUnitsFolder( ICoreObject selectedObject )
    {
      return selectedObject.GetCoreSubtype() == "ProgramUnitsFolder";
    }

    /// <summary>
    /// The checks are ordered, and the first match wins. A single selection with an editor involved
    /// is always Block scope, even when it is a folder. A unit selected together with a system
    /// folder gives Unit, whereas a system folder without a unit gives System when the PLC has no
    /// units and Folder when it has. Example: [unit, system folder] gives Unit; [controller target]
    /// alone gives System.
    /// </summary>
    private MakeScope DetermineScope()
    {
      if( this.SelectedObjects.Count == 1 && this.EditorInvolved )
      {
        return MakeScope.Block;
      }

      if( this.SelectedObjects.Any( x => x.IsTypeOf( UnitData.FullName ) ) )
      {
        if( this.SelectedObjects.Any( x => MakeUtil.IsSystemFolder( x, false ) ) )
        {
          return MakeScope.Unit;
        }
      }

      if( this.SelectedObjects.Any( x => MakeUtil.IsSystemFolder( x, false ) ) )
      {
        if( !this.PLC.HasUnits )
        {
          return MakeScope.System;
        }

        return MakeScope.Folder;
      }

      if( this.SelectedObjects.Any( x => x.IsTypeOf( UnitData.FullName ) ) )
      {
        return MakeScope.Unit;
      }

      if( this.SelectedObjects.Any( x => x.IsTypeOf( ControllerTargetData.FullName ) ) )
      {
        return MakeScope.System;
      }

      return MakeScope.Module;
    }

    /// <summary>
    /// The flags are ORed together. Example: Folder scope with Rebuild set yields
    /// UpdateDependencies | IsConsistentCompile | Rebuild.
    /// </summary>
    private MakeMode DetermineMakeMode()
    {
      MakeMode selectMode = MakeMode.None;
      if( this.UpdateDependencies )
      {
        selectMode |= MakeMode.UpdateDependencies;
      }

      if( this.IsConsistentCompile )
      {
        selectMode |= MakeMode.IsConsistentCompile;
      }

      if( this.Rebuild )
      {
        selectMode |= MakeMode.Rebuild;
      }

      if( this.ForcedRebuild )
      {
        selectMode |= MakeMode.ForcedRebuild;
      }

      if( this.ResetExtensionMemory )
      {
        selectMode |= MakeMode.ResetExtensionMemory;
      }

      return selectMode;
    }

    /// <summary>
    /// Both Rebuild and the Rebuild bit are cleared so the two stay consistent, and the other mode
    /// bits are kept.
    /// </summary>
    public void PrepareDeltaCompile()
    {
      this.Rebuild = false;
      this.MakeMode = this.MakeMode & ~MakeMode.Rebuild;
    }

    private bool EditorInvolved { get; set; }

    private bool ForcedRebuild { get; set; }

    public VELVOTROInfo PLC { get; }

    public MakeScope Scope { get; }

    public MakeMode MakeMode { get; private set; }

    public bool Rebuild { get; private set; }

    /// <summary>
    /// This relies on the order of MakeScope: Folder and every wider scope count as a consistent
    /// compile.
    /// </summary>
    public bool IsConsistentCompile => this.Scope >= MakeScope.Folder;

    public MakeReason Reason { get; private set; }

    /// <summary>
    /// Every scope wider than Block updates dependencies.
    /// </summary>
    public bool UpdateDependencies => this.Scope > MakeScope.Block;

    /// <summary>
    /// System scope accepts every block without consulting the filter; other scopes answer from the
    /// filtered set.
    /// </summary>
    public bool InSelection( ICoreObject block )
    {
      return this.Scope == MakeScope.System || this.m_MakeSelectionFilter.FilteredData.Contains( block );
    }

    /// <summary>
    /// System scope enumerates all blocks of the PLC directly. The scopes listed above read the
    /// filtered set, and any other scope throws NotSupportedException.
    /// </summary>
    public IEnumerable<IIECPLObject> EnumerateSelection()
    {
      switch( this.Scope )
      {
        case MakeScope.Block:
        case MakeScope.Unit: // Folder has the value of Unit
        case MakeScope.Module:
          return this.m_MakeSelectionFilter.FilteredData.ToIECPLObject();

        case MakeScope.System:
          return this.PLC.EnumerateBlocks<IIECPLObject>();
      }

      throw new NotSupportedException( this.Scope + " not supported" );
    }

    IList<ICoreObject> IMakeSelection.SelectedObjects => this.SelectedObjects;

    public IList<ICoreObject> OriginalSelection { get; internal set; }

    public bool ResetExtensionMemory { get; private set; }

    public bool IgnoreSafetyBlocks { get; private set; }

    public bool DeepCheckAll { get; private set; }

    #region selection filter handling

    private MakeSelectionFilter m_MakeSelectionFilter;

    [SuppressMessage( "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
      Justification = "Used for UI debugging" )]
    internal PEHashSet<ICoreObject> SelectionFilter => this.m_MakeSelectionFilter.FilteredData;

    #endregion selection filter handling

    [ExcludeFromCodeCoverage]
    public override string ToString()
    {
      // Example result: "PLC1: sel=System/RebuildAll", with the suffix present only while Rebuild
      // is set.
      string debuggingInfos = this.Rebuild ? "/RebuildAll" : null;
      string str = $"{this.PLC.Name}: sel={this.Scope}{debuggingInfos}";
      return str;
    }

    /// <summary>
    /// The filter is null when the constructor returned early for an unsupported PLC.
    /// </summary>
    public void Dispose()
    {
      this.m_MakeSelectionFilter?.Dispose();
    }

    /// <summary>
    /// Determines the selected scope objects for the compile command.
    /// </summary>
    internal sealed class CompileScopeObjectDeterminer
    {
      public CompileScopeObjectDeterminer( VELVOTROInfo plc )
      {
        if( plc == null )
        {
          throw new ArgumentNullException( "plc" );
        }

        this.PLC = plc;
      }

      private VELVOTROInfo PLC { get; }

      /// <summary>
      /// Edits selectedObjects in place and returns true only for the rebuild case that collapses
      /// the selection to the controller target. Otherwise it drops deleted objects, falls back to
      /// the command's objects when nothing is left, and maps folders to their scope objects.
      /// </summary>
      public bool Determine( ICommand command, IList<ICoreObject> selectedObjects, string compileType, bool rebuild = false )
      {
        if( rebuild )
        {
          // When CommandObjects is null, coreTarget is null and the rebuild still collapses to the
          // controller target.
          ICoreObject coreTarget = command.CommandObjects?[0] as ICoreObject;
          if( coreTarget == null || !coreTarget.IsTypeOf( GeneralBlockSourceData.FullName ) )
          {
            SetSelection( selectedObjects, this.PLC.ControllerTarget );
            return true;
          }
        }

        RemoveDeletedObjects( selectedObjects );
        if( selectedObjects.Count == 0 )
        {
          selectedObjects.AddRange( FilterCommandObjects( command, compileType, this.PLC ) );
        }

        ReplaceByCompileScopeObjects( selectedObjects );
        return false;
      }

      /// <summary>
      /// The loop walks backwards so that RemoveAt does not shift entries that have not been
      /// visited yet.
      /// </summary>
      private static void RemoveDeletedObjects( IList<ICoreObject> coreObjects )
      {
        for( int i = coreObjects.Count; --i >= 0; )
        {
          ICoreObject selectedObject = coreObjects[i];

          if( selectedObject.IsDeleted )
          {
            coreObjects.RemoveAt( i );
          }
        }
      }

      /// <summary>
      /// The loop walks backwards so that entries can be replaced by index. A controller target
      /// anywhere ends the walk with the whole selection set to it. A system folder on a PLC
      /// without units is also set to the controller target, unless it is the program units folder.
      /// Subfolders of a non-default unit are replaced by their parent, while a folder in the
      /// default unit only sets a flag for the final step.
      /// </summary>
      private void ReplaceByCompileScopeObjects( IList<ICoreObject> selectedObjects )
      {
        bool defaultUnitMove = false;
        ICoreObject programUnitsFolder = null;
        for( int i = selectedObjects.Count; --i >= 0; )
        {
          ICoreObject selectedObject = selectedObjects[i];
          if( selectedObject == this.PLC.ControllerTarget )
          {
            SetSelection( selectedObjects, this.PLC.ControllerTarget );
            return;
          }

          if( MakeUtil.IsSystemFolder( selectedObject, true ) )
          {
            bool isProgramUnitsFolder = IsProgramUnitsFolder( selectedObject );
            if( !this.PLC.HasUnits && !isProgramUnitsFolder )
            {
              SetSelection( selectedObjects, this.PLC.ControllerTarget );
              return;
            }

            if( isProgramUnitsFolder )
            {
              // If several program units folders are selected, the one with the lowest index is
              // kept, because it is the last one visited.
              programUnitsFolder = selectedObject;
            }
            else
            {
              if( this.PLC.UnitManager.GetContainingUnit( selectedObject ).IsDefaultUnit )
              {
                defaultUnitMove = true;
              }
              else
              {
                // replace subfolders by parent (unit) folders
                selectedObjects[i] = selectedObject.GetParent();
              }
            }
          }
        }

        // After the walk, a program units folder widens to the controller target if a default-unit
        // folder was also selected. Otherwise the selection is replaced by all elements aggregated
        // in that folder.
        if( programUnitsFolder != null )
        {
          if( defaultUnitMove )
          {
            SetSelection( selectedObjects, this.PLC.ControllerTarget );
          }
          else
          {
            //ES-1374177 : Folder or program Unit folder is the selected, clear and use all the objects in the folder
            selectedObjects.Clear();
            selectedObjects.AddRange( programUnitsFolder.EnumerateLinkedObjects( FolderData.AggregatedElements ) );
          }
        }
      }

      /// <summary>
      /// When the command carries an ObjectsToCompileList, only command objects listed there with a
      /// matching compile type are kept. Without that list, the legacy path keeps every command
      /// object. Command objects that offer no ICoreObject service are skipped in both cases.
      /// </summary>
      private static IList<ICoreObject> FilterCommandObjects( ICommand command, string compileType, VELVOTROInfo plcInfo )
      {
        IList<ICoreObject> selectedObjects = new List<ICoreObject>();
        // objectsToCompile is a deferred query, so it is re-evaluated by each Contains call in the
        // loop.
        IEnumerable<ICoreObject> objectsToCompile =
          ( command?.Arguments["ObjectsToCompileList"] as List<NeedCompile> )
          ?.Where( x => compileType == x.CompileType ).Select( x => x.ObjectToCompile );

        foreach( object cmdObj in command.CommandObjects )
        {
          ICoreObject tmpCO = cmdObj.GetService<ICoreObject>();
          if( tmpCO == null )
          {
            continue;
          }

          if( objectsToCompile != null )
          {
            if( objectsToCompile.Contains( tmpCO ) )
            {
              selectedObjects.Add( tmpCO );
            }

            continue;
          }

          // caller does not set ObjectsToCompileList - preprocess only legacy style
          if( plcInfo.HSystem == HSystem.Simatic
              && InternalUtilities.IsControllerTarget( tmpCO ) && tmpCO != plcInfo.ControllerTarget )
          {
            // On a Simatic system, a controller target other than this PLC's own is mapped to this
            // PLC's controller target.
            tmpCO = plcInfo.ControllerTarget;
          }

          selectedObjects.Add( tmpCO );
        }

        RemoveDeletedObjects( selectedObjects );
        return selectedObjects;
      }

      /// <summary>
      /// The result is always a one-element list. With exactly one entry, that entry is overwritten
      /// in place; otherwise the list is cleared and refilled.
      /// </summary>
      private static void SetSelection( IList<ICoreObject> selectedObjects, ICoreObject selectedObject )
      {
        if( selectedObjects.Count == 1 )
        {
          selectedObjects[0] = selectedObject;
          return;
        }

        selectedObjects.Clear();
        selectedObjects.Add( selectedObject );
      }
    }
  }

  /// <summary>
  /// Adapts an ICollection of Compilable to ICollection of IIECPLObject. Reads map each Compilable
  /// to its IIECPLObject. Add, Contains and Remove map the incoming object back through the
  /// MakeContext using its CoreObject. Count and IsReadOnly come from the wrapped collection.
  /// </summary>
  [ExcludeFromCodeCoverage]
  internal sealed class CompilableCollectionWrapper : ICollection<IIECPLObject>
  {
    public CompilableCollectionWrapper( MakeContext context, ICollection<Compilable> data )
    {
      if( context == null )
      {
        throw new ArgumentNullException( "context" );
      }

      if( data == null )
      {
        throw new ArgumentNullException( "data" );
      }

      this.m_Context = context;
      this.m_Data = data;
    }

    /// <summary>
    /// Items are converted lazily, one per step of the enumeration.
    /// </summary>
    public IEnumerator<IIECPLObject> GetEnumerator()
    {
      foreach( Compilable compilable in this.m_Data )
      {
        yield return compilable.GetIECPLObject();
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    void ICollection<IIECPLObject>.Add( IIECPLObject item )
    {
      Compilable compilable = this.GetCompilable( item );
      this.m_Data.Add( compilable );
    }

    void ICollection<IIECPLObject>.Clear()
    {
      this.m_Data.Clear();
    }

    bool ICollection<IIECPLObject>.Contains( IIECPLObject item )
    {
      Compilable compilable = this.GetCompilable( item );
      return this.m_Data.Contains( compilable );
    }

    void ICollection<IIECPLObject>.CopyTo( IIECPLObject[] array, int arrayIndex )
    {
      foreach( Compilable compilable in this.m_Data )
      {
        array[arrayIndex++] = compilable.GetIECPLObject();
      }
    }

    bool ICollection<IIECPLObject>.Remove( IIECPLObject item )
    {
      Compilable compilable = this.GetCompilable( item );
      return this.m_Data.Remove( compilable );
    }

    int ICollection<IIECPLObject>.Count => this.m_Data.Count;

    bool ICollection<IIECPLObject>.IsReadOnly => this.m_Data.IsReadOnly;

    /// <summary>
    /// The lookup goes through block.CoreObject, so two IIECPLObject instances over the same core
    /// object resolve to the same Compilable.
    /// </summary>
    private Compilable GetCompilable( IIECPLObject block )
    {
      return this.m_Context.GetCompilable( block.CoreObject );
    }

    private readonly MakeContext m_Context;
    private readonly ICollection<Compilable> m_Data;
  }
}
