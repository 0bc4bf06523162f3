/*
 * Builds a write-only accessor whose only effect is deleting one loadable binary linked under a
 * code block. The factory methods differ only in the relation used (PLC, simulation or virtual
 * PLC) to find that binary below the block's LoadableBinaries object, and they wrap its deletion
 * as an action. Every getter throws NotSupportedException, and every setter ignores its value and
 * calls BlindAction. The first setter call runs the deletion, and later calls do nothing. If
 * either link is missing, the deletion is a no-op from the start.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Action = System.Action;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ModelAccess.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LoadableWriter
{
    /// <summary>
    /// implementation of ILoadableDependentDataAccess which deletes its LoadablePlusCodeBlock at the first call of structure methods 
    /// </summary>
    internal sealed class BlindLoadableDependentDataAccess : ILoadableDependentDataAccess
    {
        /// <summary>
        /// Starts as RemoveLinkedObject and is switched to DoNothing after the removal has run, so
        /// all six setters share one deletion.
        /// </summary>
        private Action BlindAction { get; set; }

        private readonly Action m_RemoveAction;

        private void RemoveLinkedObject()
        {
            m_RemoveAction.Invoke();
            // The switch comes after the invoke, so if the removal throws, BlindAction is
            // unchanged and the next setter call tries the deletion again.
            BlindAction = DoNothing;
        }

        private static void DoNothing()
        {
        }

        internal BlindLoadableDependentDataAccess(Action removeAction)
        {
            m_RemoveAction = removeAction;
            BlindAction = RemoveLinkedObject;
        }

        #region Implementation of ILoadableDependentDataAccess

        string ILoadableDependentDataAccess.PlcFamily
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                // The assigned value is discarded; the setter exists only to trigger the one-time
                // removal, as do the five other setters.
                BlindAction();
            }
        }

        int ILoadableDependentDataAccess.LanguageLevel
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                BlindAction();
            }
        }

        CoreBlob ILoadableDependentDataAccess.FamilyKey
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                BlindAction();
            }
        }

        CoreBlob ILoadableDependentDataAccess.MC7PlusData
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                BlindAction();
            }
        }

        CoreBlob ILoadableDependentDataAccess.OptimizeInfoData
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                BlindAction();
            }
        }

        CoreBlob ILoadableDependentDataAccess.ClosedImmediateData
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                BlindAction();
            }
        }

        #endregion

        #region factory like Member

        /// <summary>
        /// Follows two links, first from the code block to its LoadableBinaries object and then
        /// along the given relation to one binary, and returns DoNothing as soon as either link
        /// yields null.
        /// </summary>
        private static Action GetRemoveAction(ICoreObject codeBlockCoreObject, RelationId loadablePlusCodeBlockData)
        {
            ICoreObject loadableBinaries = codeBlockCoreObject.GetLinkedObject(
                        Siemens.Automation.DomainModel.Parent4LoadableBinaryData.LoadableBinaries);

            if (loadableBinaries == null)
            {
                return DoNothing; 
            }

            ICoreObject loadableBinary = loadableBinaries.GetLinkedObject(loadablePlusCodeBlockData);

            if (loadableBinary == null)
            {
                return DoNothing;
            }

            // The binary is looked up now, when the accessor is built, but it is deleted only
            // later, on the first setter call.
            return () => loadableBinary.Delete();
        }

        #endregion

        #region Factory Methods

        public static ILoadableDependentDataAccess PlcLoadableFromCodeBlock(ICoreObject codeBlockCoreObject)
        {
            return LoadableFromCodeBlock(codeBlockCoreObject, LoadablePlusCodeBlockData.ToPLC);
        }

        public static ILoadableDependentDataAccess SimulationLoadableFromCodeBlock(ICoreObject codeBlockCoreObject)
        {
            return LoadableFromCodeBlock(codeBlockCoreObject, LoadablePlusCodeBlockData.ToSimulation);
        }

        public static ILoadableDependentDataAccess VPlcLoadableFromCodeBlock(ICoreObject codeBlockCoreObject)
        {
            return LoadableFromCodeBlock(codeBlockCoreObject, LoadablePlusCodeBlockData.ToVPlc);
        }

        private static ILoadableDependentDataAccess LoadableFromCodeBlock(ICoreObject codeBlockCoreObject, RelationId loadablePlusCodeBlockData)
        {
            // Checked here because GetRemoveAction calls GetLinkedObject on this object right
            // away.
            if (codeBlockCoreObject == null)
            {
                throw new ArgumentNullException("codeBlockCoreObject");
            }

            Action removeAction = GetRemoveAction(codeBlockCoreObject, loadablePlusCodeBlockData);
            
            return new BlindLoadableDependentDataAccess(removeAction);
        }

        #endregion
    }
}
