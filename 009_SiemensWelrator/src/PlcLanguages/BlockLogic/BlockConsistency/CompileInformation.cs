using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency
{
   /// <summary>
   /// Reads and writes a block's compile state. Flags are kept as MakeLevel bits on the core
   /// object, and id lists and markers are kept as IECPL expando attributes.
   /// </summary>
   internal sealed class CompileInformation : IUpdateCompileInformation
   {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="coreObject">the block</param>
      public CompileInformation( ICoreObject coreObject )
      {
         // The constructor keeps the core object that every property and method reads and writes.
         m_CoreObject = coreObject;

      }

      /// <summary>
      /// Has an external structure been modified which requires compilation of this block?
      /// </summary>
      bool ICompileInformation.ExternalStructureModified
      {
         get
         {
            return HasMakeLevel( MakeLevel.ExtSrcModified );
         }
      }

      /// <summary>
      /// Has a local structure been modified which requires compilation of this block?
      /// </summary>
      bool ICompileInformation.LocalStructureModified
      {
         get
         {
            return HasMakeLevel( MakeLevel.LocalSrcModified );
         }
      }

      /// <summary>
      /// Gets the set of reference IDs which identify references where renumbering
      /// is blocked because they were successfully loaded to the target system before.
      /// </summary>
      IList<int> ICompileInformation.RenumberBlockingIdentsList
      {
         get
         {
            string identsString = RenumberBlockingIdentsString;

            if ( string.IsNullOrEmpty( identsString ) )
            {
               // An empty or missing attribute yields an empty list, not null.
               return new int[0];
            }

            // The stored form is comma-separated invariant integers, so "3,17" gives [3, 17]. An
            // empty part, as in "3,,17", makes int.Parse throw.
            return Array.ConvertAll( identsString.Split( ',' ),
              arg => int.Parse( arg, CultureInfo.InvariantCulture ) );
         }
      }

      public string RenumberBlockingIdentsString
      {
         get
         {
            // Short lists are stored as a string and long ones as a blob, so the attribute may
            // come back as either.
            var value = GetAttribute<object>( "RenumberBlockingIdents", string.Empty );
            if ( value is CoreBlob || value is CoreXmlBlob )
            {
                var blob = value as CoreBlob;

                Stream stream = null;
                if ( null != blob )
                {
                    stream = blob.GetStream( BlobMode.Read );
                }
                else
                {
                    stream = ( (CoreXmlBlob) value ).GetStream( BlobMode.Read );
                }
                // The blob bytes are read back as text with StreamReader's default encoding.
                using ( var reader = new StreamReader( stream ) )
                {
                    return reader.ReadToEnd();
                }
            }

            return value as string;
         }

         set
         {
            object valueForAttribute = null;
            if ( !string.IsNullOrEmpty( value ) )
            {
               // Values under 64 characters are stored as plain strings. Longer ones become a blob
               // with one byte per char, which holds because the text is only digits and commas.
               if ( value.Length < 64 )
               {
                  valueForAttribute = value;
               }
               else
               {
                  valueForAttribute = new CoreBlob( value.Select( Convert.ToByte ).ToArray() );
               }
            }
            // A null or empty value stores null, which the getter reads back as an empty string.
            SetAttribute( "RenumberBlockingIdents", valueForAttribute );
         }
      }

      /// <summary>
      /// Gets the set of reference IDs which identify references where renaming
      /// is blocked because they were successfully loaded to the target system with
      /// another UID before
      /// </summary>
      IEnumerable<KeyValuePair<int, uint>> ICompileInformation.RenameBlockingIdentsList
      {
         get
         {
            string identsString = RenameBlockingIdentsString;

            if ( string.IsNullOrEmpty( identsString ) )
            {
               // An empty or missing attribute yields no pairs.
               yield break;
            }

            string[] ids = identsString.Split( ',' );
            foreach ( var id in ids )
            {
               // Empty entries, such as from a trailing comma, are skipped.
               if ( !string.IsNullOrEmpty( id ) )
               {
                  string[] data = id.Split( ':' );
                  switch ( data.Length )
                  {
                     // An entry without a UID, such as "5", maps to uint.MaxValue, the same marker
                     // the setter uses to leave the UID out.
                     case 1:
                        yield return new KeyValuePair<int, uint>( int.Parse( data[0] ), uint.MaxValue );
                        break;

                     case 2:
                        yield return new KeyValuePair<int, uint>( int.Parse( data[0] ), uint.Parse( data[1] ) );
                        break;

                     // An entry with more than one colon is malformed and throws.
                     default:
                        throw new InvalidOperationException();
                  }
               }
            }
         }
      }

      public string RenameBlockingIdentsString
      {
         get
         {
            return GetAttribute<string>( "RenameBlockingIdents", string.Empty );
         }

         set
         {
            SetAttribute( "RenameBlockingIdents", value );
         }
      }

      /// <summary>
      /// Sets the information if the block number has been modified. This information is reseted
      /// on successfull compilation.
      /// </summary>
      bool ICompileInformation.BlockNumberModified
      {
         get
         {
            return HasMakeLevel( MakeLevel.NumberModified );
         }
      }

      /// <summary>
      /// Sets the information if the block name has been modified. This information is reseted
      /// on successfull compilation.
      /// </summary>
      bool ICompileInformation.BlockNameModified
      {
         get
         {
            return HasMakeLevel( MakeLevel.NameModified );
         }
      }

      /// <summary>
      /// Sets the block number of the last successful compilation.
      /// </summary>
      int ICompileInformation.BlockNumberAtLastCompileTime
      {
         get
         {
            // -1 means no number has been recorded since the last reset.
            return GetAttribute( s_PreviousBlockNumber, -1 );
         }
      }

      /// <summary>
      /// Returns the compile state of the iecplObject, which is a block. This compile state
      /// has to be considered, since the content of a code block can only be changed in context
      /// of a valid compilation, which means the content must have been compiled before and the
      /// block source file has to  be valid.
      /// </summary>
      ChangeState ICompileInformation.CompileState
      {
         get
         {
            // This is read from the block source data, not from the expando attributes.
            return m_CoreObject.GetAttributeSet<IGeneralBlockSourceData>().CompileArtifacts.ToChangeState();
         }
      }

      /// <summary>
      /// Gets a boolean value that shows if the target changed. Supports controller target only (no drive).
      /// </summary>
      bool ICompileInformation.ControllerTargetChanged
      {
         get
         {
            // Stored as true or absent, so absent reads as false.
            return GetAttribute( s_TargetChanged, false );
         }
      }

      /// <summary>
      /// Resets code block status information to indicate, that a compilation is required
      /// </summary>
      /// <param name="value">Mark the block as changed or not</param>
      void IUpdateCompileInformation.SetExternalStructureModified( bool value )
      {
         if ( value )
         {
            // Marking the external structure modified also marks the local structure, so a local
            // compile is required as well.
            SetMakeLevel( MakeLevel.ExtSrcModified | MakeLevel.LocalSrcModified, true );
         }
         else
         {
            // Clearing leaves LocalSrcModified set and also clears the compile-required flag.
            SetMakeLevel( MakeLevel.ExtSrcCompileRequired |
               MakeLevel.ExtSrcModified, false );
         }
      }

      /// <summary>
      /// Resets code block status information to indicate, that a compilation is required
      /// </summary>
      /// <param name="value">Mark the block as changed or not</param>
      void IUpdateCompileInformation.SetLocalStructureModified( bool value )
      {
         SetMakeLevel( MakeLevel.LocalSrcModified, value );
      }

      /// <summary>
      /// Sets the set of reference IDs which identify references where renumbering
      /// is blocked because they were successfully loaded to the target system before.
      /// </summary>
      /// <param name="value">A list of reference IDs</param>
      void IUpdateCompileInformation.SetRenumberBlockingIdentsList( IEnumerable<int> value )
      {
         // A null list stores an empty string, so the attribute is cleared.
         var data = value == null ? string.Empty : string.Join( ",", value );
         this.RenumberBlockingIdentsString = data;
      }

      /// <summary>
      /// Sets the set of reference IDs which identify references where renaming
      /// is blocked because they were successfully loaded to the target system with
      /// another UID before
      /// </summary>
      /// <param name="value">a list of block IDs with associated Uids></param>
      void IUpdateCompileInformation.SetRenameBlockingIdentsList( IEnumerable<KeyValuePair<int, uint>> value )
      {
         string data = null;
         if ( value != null )
         {
            // Sorting by key makes equal sets always produce the same string.
            var sortedList = from line in value
                             orderby line.Key
                             select line;

            data = string.Join( ",", sortedList.Select( arg =>
                  {
                     var text = arg.Key.ToString();
                     // A UID of uint.MaxValue is left out, so (5, MaxValue) gives "5" and (5, 7)
                     // gives "5:7".
                     if ( arg.Value != uint.MaxValue )
                     {
                        return text + ":" + arg.Value.ToString();
                     }
                     return text;
                  } ).ToArray() );
         }
         this.RenameBlockingIdentsString = data;
      }

      /// <summary>
      /// Copy the current block number information to the internal store, so that an online number
      /// change can be detected.
      /// </summary>
      /// <param name="value">The block number to be set</param>
      void IUpdateCompileInformation.SetBlockNumberAtLastCompileTime( int value )
      {
         IGenericAttributeSet expandoData = m_CoreObject.GetIECPLExpandoData();

         // Only the first number is kept until UpdateAttributesAfterCompile clears it, so the
         // number from before any renumbering is preserved.
         if ( null == expandoData.GetAttribute( s_PreviousBlockNumber ) )
         {
            expandoData.SetAttribute( s_PreviousBlockNumber, value );
         }
      }

      /// <summary>
      /// Sets if the target changed. Supports only controller target (no drive).
      /// </summary>
      /// <param name="value">true to set value</param>
      void IUpdateCompileInformation.SetControllerTargetChanged( bool value )
      {
         // False removes the attribute instead of storing false.
         SetAttribute( s_TargetChanged, value ? (object)true : null );
      }

      /// <summary>
      /// Should be used after a successful compilation to update the undone states of
      /// a block with respect to successful compilation always after the make process.
      /// </summary>
      /// <param name="markDependentBlocks">
      /// Specifies to spread the changed make level information to dependent blocks if this block is a DOC.
      /// </param>
      /// <param name="resetAllMakeLevel">Specifies to reset all make levels which still indicate changes</param>
      [SuppressMessage( "Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes" )]
      void IUpdateCompileInformation.UpdateAttributesAfterCompile( bool markDependentBlocks, bool resetAllMakeLevel )
      {
         // This may only be called when the compile state is Ok. Any other state throws before
         // anything changes.
         if ( ( (ICompileInformation)this ).CompileState != ChangeState.Ok )
         {
            throw new BlockLogicException( "Updating compile information is only allowed on successfully compiled " +
                  "IECPL objects" );
         }

         MakeLevel makeLevel = m_CoreObject.GetMakeLevel();
         // Dependents are marked before the flags below are cleared, since clearing would erase
         // the name, number or external change that triggers them.
         if ( markDependentBlocks &&
            makeLevel.HasAny( MakeLevel.NameModified | MakeLevel.NumberModified | MakeLevel.ExtSrcModified ) )
         {
            m_CoreObject.GetCommonService<IMakeInternal>().MarkDependentBlocksForMake( m_CoreObject );
         }

         // These flags are always cleared. Loaded and the external-source flags are cleared only
         // on a full reset.
         MakeLevel makeLevelMask = ( MakeLevel.ExtNameModified |
                  MakeLevel.NameModified |
                  MakeLevel.LocalSrcModified |
                  MakeLevel.NumberModified );

         if ( resetAllMakeLevel )
         {
            makeLevelMask |= MakeLevel.Loaded |
             MakeLevel.ExtSrcModified |
             MakeLevel.ExtSrcCompileRequired;
         }

         m_CoreObject.SetMakeLevel( makeLevelMask, false );

         // These expando writes go straight to the object and bypass SetAttribute, so migration
         // mode does not skip them.
         IGenericAttributeSet expandoData = m_CoreObject.GetIECPLExpandoData();

         // Renumbering of an out-of-sync available block is allowed, but its
         // block number could have been copied to the stored block number
         expandoData.SetAttribute( s_PreviousBlockNumber, null );

         expandoData.SetAttribute( "KHP_OutOfDate", null );
      }

      private T GetAttribute<T>( string attribute, T defaultValue = default( T ) )
      {
         return m_CoreObject.GetIECPLExpandoData( attribute, defaultValue );
      }

      private void SetAttribute( string attribute, object attributeValue )
      {
         // In active migration mode every write through this helper is dropped.
         var engineeringState = m_CoreObject.LoadDlc<IEngineeringState>( "Siemens.Automation.Openness.State" );
         if ( engineeringState.ModeActive && engineeringState.MigrationMode )
         {
            return;
         }

         m_CoreObject.SetIECPLExpandoData( attribute, attributeValue );
      }

      /// <summary>
      /// Helper method to set or clear the MakeLevel flag of the core object
      /// </summary>
      /// <param name="flag">The MakeLevel flag value to be modified</param>
      /// <param name="value">Specifies if the given flag shold be set or cleared</param>
      private void SetMakeLevel( MakeLevel flag, bool value )
      {
         m_CoreObject.SetMakeLevel( flag, value );
      }

      /// <summary>
      /// Helper method to get the MakeLevel flag for block that is asociated with core object
      /// </summary>
      /// <returns>Specifies wether the given flag is set or not</returns>
      private bool HasMakeLevel( MakeLevel flag )
      {
         return m_CoreObject.HasMakeLevel( flag );
      }

      private const string s_PreviousBlockNumber = "PreviousBlockNumber";
      private const string s_TargetChanged = "ControllerTargetChanged";
      private readonly ICoreObject m_CoreObject;
   }
}
