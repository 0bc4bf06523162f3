/*
 * Manages the blocks that a runtime group's core object links to: a main safety block, its
 * instance data block and a main safety caller, plus pre- and post-processing blocks that are
 * recorded only by name in the group's runtime group info attribute set. Getters read the links on
 * the wrapped core object and wrap the first linked object through the failsafe object factory.
 * The Try and Has members return null or false when nothing is linked, while the plain properties
 * throw InvalidOperationException. Setters first remove an existing link, zero the matching
 * numbers in the attribute set and unhide the old block, then link the new block, store its number
 * and hide it from the user. Enumeration yields whichever of the three linked blocks are present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
   internal class FRuntimegroupMainBlocks : IFRuntimegroupMainBlocks, IEnumerable<IFBlock>
   {
      /// <summary>
      /// All three dependencies are required, because every link lookup goes through the runtime
      /// group and every wrap or classification goes through the factory or the classifier.
      /// </summary>
      public FRuntimegroupMainBlocks( IFRuntimegroup runtimegroup, IFailsafeObjectFactory failsafeObjectFactory, IClassifier classifier )
      {
         if ( runtimegroup == null )
            throw new ArgumentNullException( "runtimegroup" );

         if ( failsafeObjectFactory == null )
            throw new ArgumentNullException( "failsafeObjectFactory" );

         if ( classifier == null )
            throw new ArgumentNullException( "classifier" );

         m_Runtimegroup = runtimegroup;
         m_FailsafeObjectFactory = failsafeObjectFactory;
         m_Classifier = classifier;
      }

      /// <summary>
      /// The core object is extracted again on every access and is not cached, so each member sees
      /// the runtime group's current state.
      /// </summary>
      private ICoreObject RuntimegroupCore
      {
         get { return m_Runtimegroup.ExtractEncapsulatedCoreObject(); }
      }

      private IRuntimegroupInfo RuntimegroupInfoSet
      {
         get { return RuntimegroupCore.GetAttributeSet<IRuntimegroupInfo>(); }
      }

      /// <summary>
      /// Only TryGetMainSafetyIDBBlock, TryGetMainSafetyBlock and TryGetSafetyMainCallerBlock check
      /// this; the setters and the attribute-set properties use the core object without checking
      /// it.
      /// </summary>
      private bool RuntimegroupCoreExists
      {
         get { return RuntimegroupCore != null; }
      }

      #region IFRuntimegroupMainBlocks

      /// <summary>
      /// Returns true only when the first object on the instance data block link is not a TRef and
      /// the factory can wrap it; any other case returns false with a null out value.
      /// </summary>
      public bool TryGetMainSafetyIDBBlock( out IFInstanceDataBlock mainSafetyIdb )
      {
         // A main safety block that is a function has no separate instance data block, so
         // no link lookup is done for it.
         if (!RuntimegroupCoreExists || (HasMainSafetyBlock && MainSafetyBlock is IFFunction))
         {
             mainSafetyIdb = null;
             return false;
         }

         // TRefs and deleted objects are included, and only the first element is examined, so a
         // TRef in first place makes the method return false even if a later entry could be
         // wrapped.
         var coreObjectList = RuntimegroupCore.GetLinkedObjects( RuntimegroupInfo.RuntimegroupInfoToMainSafetyInstanceDataBlocks, GetLinkedObjectsFlags.IncludeTRefs | GetLinkedObjectsFlags.IncludeDeleted ).ToListAndDispose();

         if ( coreObjectList.Any() )
         {
            var mainSafetyIdbCandidate = coreObjectList.ElementAt( 0 );

            if ( !mainSafetyIdbCandidate.IsTRef )
            {
               if ( m_FailsafeObjectFactory.TryCreate( mainSafetyIdbCandidate, out mainSafetyIdb ) )
                  return true;
            }
         }

         mainSafetyIdb = null;
         return false;
      }

      /// <summary>
      /// For a main safety block of the SFB block class, the result is the single instance data
      /// block of the function block behind the plain block's coded block, and Single throws unless
      /// there is exactly one. Otherwise the coded block behind the linked main safety instance
      /// data block is used. MainSafetyBlock itself throws when no main safety block is linked.
      /// </summary>
      public IFInstanceDataBlock CodedMainSafetyInstance
      {
         get
         {
            if ( MainSafetyBlock.BlockType == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SfbType )
            {
               return MainSafetyBlock.GetFBlockExtension<IFPlainBlock>().CodedBlock.GetFBlock<IFFunctionBlock>().InstanceDataBlocks.Single();
            }

            IFInstanceDataBlock idb;
            if ( TryGetMainSafetyIDBBlock( out idb ) )
               return (IFInstanceDataBlock)idb.GetFBlockExtension<IFPlainBlock>().CodedBlock.FBlock;
     
            throw new InvalidOperationException("Coded MainSafety instance could not be determined. It is undefined.");
         }
      }

      public bool HasMainSafetyBlock
      {
         // Each call queries the link and creates a new wrapper, so repeated checks repeat that
         // work.
         get { return ( TryGetMainSafetyBlock() != null ); }
      }

      public bool HasMainSafetyIDB
      {
         get
         {
            IFInstanceDataBlock mainSafetyIdb;
            return TryGetMainSafetyIDBBlock( out mainSafetyIdb );
         }
      }

      public bool HasSafetyMainCaller
      {
         get { return ( TryGetSafetyMainCallerBlock() != null ); }
      }

      /// <summary>
      /// The MainSafetyBlock setter writes this as the integer value of the block's BlockType, and
      /// writes 0 when the block is removed.
      /// </summary>
      public int ProgramblockType
      {
         get { return RuntimegroupInfoSet.ProgramblockType; }
         set { RuntimegroupInfoSet.ProgramblockType = value; }
      }

      public int ProgramBlockNumber
      {
         get { return RuntimegroupInfoSet.ProgramblockNr; }
         set { RuntimegroupInfoSet.ProgramblockNr = value; }
      }

      /// <summary>
      /// Read-only here; nothing in this class writes CallBlockNumber.
      /// </summary>
      public int ClassicCallBlockNumber
      {
         get { return RuntimegroupInfoSet.CallBlockNumber; }
      }

      public int ProgramBlockIdbNumber
      {
         get { return RuntimegroupInfoSet.ProgramblockIDB; }
         set { RuntimegroupInfoSet.ProgramblockIDB = value; }
      }

      public IFBlock MainSafetyBlock
      {
         get 
         {
            var result = TryGetMainSafetyBlock();

            if ( result == null )
               throw new InvalidOperationException( "This runtimegroup has no valid MainSafety block linked." );

            return result;
         }
         set
         {
            // Only the first linked object is removed; any further links on the same relation stay
            // in place.
            var coreObjectList = RuntimegroupCore.GetLinkedObjects( RuntimegroupInfo.RuntimegroupInfoToMainSafety ).ToListAndDispose();

            if ( coreObjectList.Any() )
            {
               var mainSafetyCore = coreObjectList.ElementAt( 0 );

               RuntimegroupCore.RemoveLink( RuntimegroupInfo.RuntimegroupInfoToMainSafety, mainSafetyCore );
               RuntimegroupInfoSet.ProgramblockNr = 0;
               ProgramblockType = 0;

               ResetHiddenFromUser(mainSafetyCore);

               // Clearing the instance data block here keeps it from outliving its main safety
               // block. Because the main safety link is already gone, the MainSafetyIDB setter
               // would force null anyway, so this call only unlinks.
               MainSafetyIDB = null;
            }

            // A new main safety block is linked without an instance data block. For example,
            // setting a block numbered 5 stores ProgramblockNr 5 and its block type, and sets
            // HiddenFromUser; MainSafetyIDB must then be set separately.
            if ( value != null )
            {
               RuntimegroupCore.AddLink( RuntimegroupInfo.RuntimegroupInfoToMainSafety, value.ExtractEncapsulatedCoreObject() );
               RuntimegroupInfoSet.ProgramblockNr = value.BlockNumber;
               ProgramblockType = (int)value.BlockType;
               value.HiddenFromUser = true;
            }
         }
      }

      public IFInstanceDataBlock MainSafetyIDB
      {
         get
         {
            IFInstanceDataBlock mainSafetyIdb;
            if ( !TryGetMainSafetyIDBBlock( out mainSafetyIdb ) )
               throw new InvalidOperationException( "This runtimegroup has no valid MainSafetyIDB block linked." );

            return mainSafetyIdb;
         }
         set
         {
            var mainSafetyIdb = value; 

            // With no main safety block, or with one that is a function, any given value is
            // replaced by null, so the setter only removes the existing link. For that reason
            // MainSafetyBlock has to be set before MainSafetyIDB.
            if( !HasMainSafetyBlock || (HasMainSafetyBlock && MainSafetyBlock is IFFunction))
            {
                // function already has instantiate
                // systemAssert since each function has always an instance attached.
                mainSafetyIdb = null;
            }

            // Unlike the lookup in TryGetMainSafetyIDBBlock, this one passes no flags.
            var coreObjectList = RuntimegroupCore.GetLinkedObjects( RuntimegroupInfo.RuntimegroupInfoToMainSafetyInstanceDataBlocks ).ToListAndDispose();

            if ( coreObjectList.Any() )
            {
               var mainSafetyIdbCore = coreObjectList.ElementAt( 0 );

               RuntimegroupCore.RemoveLink( RuntimegroupInfo.RuntimegroupInfoToMainSafetyInstanceDataBlocks, mainSafetyIdbCore );
               RuntimegroupInfoSet.ProgramblockIDB = 0;
               ResetHiddenFromUser(mainSafetyIdbCore);
            }

            if ( mainSafetyIdb != null )
            {
               if ( value == null )
                  throw new ArgumentNullException( "value" );

               RuntimegroupCore.AddLink( RuntimegroupInfo.RuntimegroupInfoToMainSafetyInstanceDataBlocks, mainSafetyIdb.ExtractEncapsulatedCoreObject() );
               // The stored number is the instance data block's own BlockNumber, and it is zeroed
               // when the link is removed above.
               RuntimegroupInfoSet.ProgramblockIDB = value.BlockNumber;
               mainSafetyIdb.HiddenFromUser = true;
            }
         }
      }

      public IOfflineBlockBase SafetyMainCaller
      {
         get 
         {
            var safetyMainCaller = TryGetSafetyMainCallerBlock();

            if ( safetyMainCaller == null )
               throw new InvalidOperationException( "This runtimegroup has no valid MainSafetyCaller block linked." );

            return safetyMainCaller;
         }
         // Unlike the other two setters, this one leaves the HiddenFromUser flag of both the old
         // and the new caller unchanged.
         set
         {
            var coreObjectList = RuntimegroupCore.GetLinkedObjects( RuntimegroupInfo.RuntimegroupInfoToMainSafetyCallers ).ToListAndDispose();

            if ( coreObjectList.Any() )
            {
               RuntimegroupCore.RemoveLink( RuntimegroupInfo.RuntimegroupInfoToMainSafetyCallers, coreObjectList.First() );

               RuntimegroupInfoSet.SafetyMainCallerNumber = 0;
               RuntimegroupInfoSet.SafetyMainCallerType = 0;
            }

            if ( value != null )
            {
               RuntimegroupCore.AddLink( RuntimegroupInfo.RuntimegroupInfoToMainSafetyCallers, value.ExtractEncapsulatedCoreObject() );

               RuntimegroupInfoSet.SafetyMainCallerNumber = value.BlockNumber;
               RuntimegroupInfoSet.SafetyMainCallerType = (int)value.BlockType;
            }
         }
      }

      public int MaxCycleTime
      {
          get { return RuntimegroupInfoSet.MaxCycleTime; }
          set { RuntimegroupInfoSet.MaxCycleTime = value; }
      }

      /// <summary>
      /// Gets whether a pre processing block exists.
      /// </summary>
      public bool HasPreProcessor
      {
         get{return PreProcessor != null;}
      }

      /// <summary>
      /// Gets whether a post processing block exists.
      /// </summary>
      public bool HasPostProcessor
      {
         get { return PostProcessor != null; }
      }

      /// <summary>
      /// this property accesses the PreProcessorFCName attribute set which actually holds the mapping between the 
      /// pre processor safety block(s) and the runtimegrpup.set/get of this property does not add or remove any object linkds.
      /// It only fills up information in attribute set
      /// </summary>
      public ICodeBlockBase PreProcessor
      {
         get { return GetPreProcessingBlockBase(); }
         // The compile signature is reset only when both the old and the new name are non-empty
         // and differ. For example, changing "A" to "B" resets it, but setting "A" when nothing
         // was stored, or clearing the name to null, does not.
         set
         {
               var newName = (value != null) ? value.Name : null;
               var oldname = RuntimegroupInfoSet.PreProcessorFCName;
               if (newName != null && oldname != null && !string.IsNullOrEmpty(oldname)
                  && !newName.Equals(oldname))
               {
                  ResetFobCompileSignature();
               }

              RuntimegroupInfoSet.PreProcessorFCName = newName;
            }
        }

        /// <summary>
        /// Only an organisation block caller has its CompileSignature set to 0; any other kind of
        /// caller, or no caller at all, is left untouched.
        /// </summary>
        private void ResetFobCompileSignature()
        {
            if (!HasSafetyMainCaller)
            {
                // only oranisation block's have a FobCompileSignature
                return;
            }

            var organisationBlock = SafetyMainCaller as IFOrganisationBlock;
            if (organisationBlock != null)
            {
                organisationBlock.CompileSignature = 0;
            }
        }

      /// <summary>
      /// this property accesses the PostProcessorFCName attribute set which actually holds the mapping between the 
      /// post processor safety block(s) and the runtimegrpup.set/get of this property does not add or remove any object linkds.
      /// It only fills up information in attribute set
      /// </summary>
      public ICodeBlockBase PostProcessor
      {
         get { return GetPostProcessingBlockBase(); }
         set
         {
             var newName = (value != null) ? value.Name : null;
             var oldname = RuntimegroupInfoSet.PostProcessorFCName;
             if (newName != null && oldname != null && !string.IsNullOrEmpty(oldname)
                && !newName.Equals(oldname))
             {
                 ResetFobCompileSignature();
             }
             RuntimegroupInfoSet.PostProcessorFCName = newName;
         }
      }
      #endregion
        #region IEnumerable<IFBlock>

       /// <summary>
       /// Yields in a fixed order: main safety block, then its instance data block, then the
       /// caller. The caller is yielded only if it is also an IFBlock. Each Has check and getter
       /// queries the links again while the enumeration advances.
       /// </summary>
       public IEnumerator<IFBlock> GetEnumerator()
       {
          if ( HasMainSafetyBlock )
             yield return MainSafetyBlock;

          if ( HasMainSafetyIDB )
             yield return MainSafetyIDB;

          if (HasSafetyMainCaller && (SafetyMainCaller is IFBlock))
             yield return (IFBlock)SafetyMainCaller;
       }

       IEnumerator IEnumerable.GetEnumerator()
       {
          return GetEnumerator();
       }

       #endregion

      private ICodeBlockBase GetPreProcessingBlockBase()
      {
          return GetProcessingBlock(RuntimegroupInfoSet.PreProcessorFCName);
      }

      private ICodeBlockBase GetPostProcessingBlockBase()
      {
          return GetProcessingBlock(RuntimegroupInfoSet.PostProcessorFCName);
      }

      /// <summary>
      /// Searches all blocks of the runtime group's F-CPU for a code block with the given name.
      /// SingleOrDefault returns null when nothing matches and throws when more than one block
      /// matches. A match that is a failsafe IFBlock is rejected with InvalidOperationException, so
      /// only non-failsafe code blocks can act as processing blocks.
      /// </summary>
      private ICodeBlockBase GetProcessingBlock(string processingBlockName)
      {
         var fCpu = m_Runtimegroup.FCpu;
         ICodeBlockBase processingBlock = fCpu.GetAllBlocks().OfType<ICodeBlockBase>().
                                       SingleOrDefault(t =>
                                                       t.Name == processingBlockName);

         if(processingBlock is IFBlock)
         {
            throw new InvalidOperationException();
         }

         return processingBlock;
      }

      private IFBlock TryGetMainSafetyBlock()
      {
         if ( RuntimegroupCoreExists )
         {
            var mainSafetyCore = RuntimegroupCore.GetLinkedObjects( RuntimegroupInfo.RuntimegroupInfoToMainSafety ).ToListAndDispose().FirstOrDefault();

               // If no main safety is linked but when we have one as main safety, we will get an object which is null
               // In order to avoid a null object, we will check if the object is null before classification
            if ( ( mainSafetyCore != null ) && ( m_Classifier.IsInDomain( mainSafetyCore ) == ClassifierResult.Object ) )
               return m_FailsafeObjectFactory.Create<IFBlock>( mainSafetyCore );
         }

         return null;
      }

      private IOfflineBlockBase TryGetSafetyMainCallerBlock()
      {
         if ( RuntimegroupCoreExists )
         {
            var safetyMainCaller = RuntimegroupCore.GetLinkedObjects( RuntimegroupInfo.RuntimegroupInfoToMainSafetyCallers ).ToListAndDispose().FirstOrDefault();

            // Unlike the main safety lookup, there is no classifier check here, so any first
            // linked object is passed to the factory.
            if ( safetyMainCaller != null )
               return m_FailsafeObjectFactory.Create<IOfflineBlockBase>( safetyMainCaller );
         }

         return null;
      }

      /// <summary>
      /// The block is made visible again only when it is neither a TRef nor deleted and the
      /// classifier reports it as Object; otherwise nothing is changed.
      /// </summary>
      private void ResetHiddenFromUser( ICoreObject mainSafety )
      {
         // If mainsafety is tref or deleted then we do not need to reset HiddenFromUser.
         // If its correct object, we reset HiddenFromUser 
         if ((!mainSafety.IsTRef && !mainSafety.IsDeleted) &&
            m_Classifier.IsInDomain(mainSafety) == ClassifierResult.Object)
         {
             var clientBlock = m_FailsafeObjectFactory.Create<IFBlock>(mainSafety);

             clientBlock.HiddenFromUser = false; 
         }
      }

      #region Member fields

      private readonly IFRuntimegroup m_Runtimegroup;
      private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
      private readonly IClassifier m_Classifier;

      #endregion
   }
}
