using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Business;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DOL.Context;
using Siemens.Welrator.Lang.IdentManager.DOL.Utils.Internal;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification {
    /// <summary>
    /// Responsibility: If a cross-target copy-paste was detected, set flag on target IDENT container.
    /// </summary>
    internal sealed class CopyHookForIdentContainerData : ICopyHook {
        /// <summary>
        /// Singleton instance for convenience and performance.
        /// </summary>
        internal static readonly ICopyHook Instance = new CopyHookForIdentContainerData();

        private CopyHookForIdentContainerData() {
        }

        public void OnCopy(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject sourceIdentContainer, ICoreObject targetIdentContainer, ICopyContext copyContext) {
            IdentContainerCopyInfo copyInfo = new IdentContainerCopyInfo(copyContext,
                                                                         new IdentContainerCopyObject(sourceIdentContainer),
                                                                         new IdentContainerCopyObject(targetIdentContainer));

            if (copyInfo.CrossesTargets()) {
                IdentManagerCrossTargetCopy.SetCrossTargetCopyFlag_OnIdentContainer(targetIdentContainer, true);
            }
        }
    }

    /// <summary>
    /// Provides the copy related information of an IDENT container object.
    /// </summary>
    internal class IdentContainerCopyObject : IIdentContainerCopyObject {
        /// <summary>
        /// These names are matched exactly against object names in the project tree.
        /// </summary>
        private const string NameOfSystemLibraryRootElement = "Combining";
        private const string NameOfSystemLibrarySystemFolder = "LibrarySystemTypeSystemFolder";

        private readonly ICoreObject m_IdentContainer;

        public IdentContainerCopyObject(ICoreObject identContainer) {
            m_IdentContainer = identContainer;
        }

        public Category Category {
            get { return GetTypeCategoryOrDefault(m_IdentContainer); }
        }

        public ICoreObject Target {
            get { return m_IdentContainer.GetTarget(); }
        }

        public bool InsideSystemLibrary {
            get { return ObjectIsInsideSystemLibrary(m_IdentContainer); }
        }

        public override string ToString() {
            return m_IdentContainer.ToString();
        }

        /// <summary>
        /// Walks up to the object directly below the tree root and compares that object's name with
        /// the system library folder name.
        /// </summary>
        private static bool ObjectIsInsideSystemLibrary(ICoreObject sourceObject) {
            // An object with a target assigned is never a system library type
            if (sourceObject.GetTarget() != null) {
                return false;
            }

            ICoreObject currentObject = sourceObject;
            ICoreObject parent = currentObject.GetParent();

            // climb up until the parent of the current object is the root
            while (parent?.GetParent() != null) {
                parent = parent.GetParent();
                currentObject = currentObject.GetParent();
            }

            // check whether the topmost element below the root is the system library folder
            return currentObject.GetName() == NameOfSystemLibrarySystemFolder;
        }

        private static Category GetTypeCategoryOrDefault(ICoreObject identContainer) {
            return InternalUtilities.GetTypeCategory(
                ClientContextHandling.GetClientContext_ForIdentContainer(identContainer, identContainer.GetWorkingContext()).ContextObject,
                false);
        }
    }

    /// <summary>
    /// Determines whether a copy operation of an IDENT container crosses targets.
    /// </summary>
    internal sealed class IdentContainerCopyInfo {
        /// <summary>
        /// This is a bit set, so a type can be tested against several categories at once with
        /// HasAnyFlag.
        /// </summary>
        [Flags]
        private enum CopyObjectType : byte {
            Undefined = 0,
            Project = 1 << 0,
            MasterCopy = 1 << 3,
            UserLibraryType = 1 << 4,
            SystemLib = 1 << 5
        }

        private readonly ICopyContext m_CopyContext;
        private readonly IIdentContainerCopyObject m_SourceIdentContainer;
        private readonly IIdentContainerCopyObject m_TargetIdentContainer;

        /// <param name="copyContext">The ObjectFrame copy context provided by the ObjectFrame copy operation.</param>
        /// <param name="sourceIdentContainer">The IDENT container object which is copied from.</param>
        /// <param name="targetIdentContainer">The IDENT container object which is pasted to.</param>
        public IdentContainerCopyInfo(ICopyContext copyContext, IIdentContainerCopyObject sourceIdentContainer, IIdentContainerCopyObject targetIdentContainer) {
            if (copyContext == null) {
                throw new ArgumentNullException("copyContext");
            }
            if (sourceIdentContainer == null) {
                throw new ArgumentNullException("sourceIdentContainer");
            }
            if (targetIdentContainer == null) {
                throw new ArgumentNullException("targetIdentContainer");
            }

            m_CopyContext = copyContext;
            m_SourceIdentContainer = sourceIdentContainer;
            m_TargetIdentContainer = targetIdentContainer;
        }

        /// <returns>true if the copy operation crosses targets (source and target objects are located in different target settings), false if not.</returns>
        public bool CrossesTargets() {
            return CrossesTargetsInternal();
        }

        /// <summary>
        /// Contains the actual implementation of the <code>CrossesTargets</code> method.
        /// </summary>
        private bool CrossesTargetsInternal() {
            // Internal copy actions are always treated as crossing targets.
            if (m_CopyContext.Action == Siemens.Automation.ObjectFrame.Meta.Action.Internal) {
                return true;
            }
            // standard copy / paste operation
            if (m_CopyContext.Action == Siemens.Automation.ObjectFrame.Meta.Action.Copy) {
                var sourceTarget = m_SourceIdentContainer.Target;

                // if the source target is itself part of this copy operation, there is no cross target copy.
                if (sourceTarget != null && m_CopyContext.GetCopy(sourceTarget) != null) {
                    return false;
                }

                // When both containers have the same target, the copy does not cross targets. This
                // also covers the case where both targets are null.
                if (sourceTarget == m_TargetIdentContainer.Target) {
                    return false;
                }

                Category sourceTypeCategory = m_SourceIdentContainer.Category;

                // A master copy inside the system library is treated as SystemLib. That value is a
                // constant and is not among the flags tested, so this branch always returns false.
                if (sourceTypeCategory == Category.MasterCopy && m_SourceIdentContainer.InsideSystemLibrary) {
                    if (!(CopyObjectType.SystemLib.HasAnyFlag(
                                CopyObjectType.Project | CopyObjectType.MasterCopy | CopyObjectType.UserLibraryType))) {
                        return false;
                    }
                } else {
                    // DetermineCopyObjectType throws for categories it does not list. Swapping
                    // copies map to Undefined, which matches no flag.
                    if (!(DetermineCopyObjectType(sourceTypeCategory).HasAnyFlag(
                                // source copy type is master copy OR a (copy of a) project OR a user library type...
                                CopyObjectType.Project | CopyObjectType.MasterCopy | CopyObjectType.UserLibraryType))) {
                        return false;
                    }
                }

                // ... and the target copy model must be a project object
                Category targetTypeCategory = m_TargetIdentContainer.Category;
                CopyObjectType targetType = DetermineCopyObjectType(targetTypeCategory);
                if (!targetType.HasFlag(CopyObjectType.Project)) {
                    return false;
                }

                return true;
            }

            // for all other cases: not a cross target copy 
            return false;
        }

        /// <summary>
        /// ProjectLibraryElement counts as Project, so a project-library object can act as the
        /// paste target.
        /// </summary>
        private static CopyObjectType DetermineCopyObjectType(Category category) {
            switch (category) {
                case Category.ProjectElement:
                case Category.ProjectLibraryElement:
                    return CopyObjectType.Project;
                case Category.ProjectSwappingCopy:
                case Category.LibrarySwappingCopy:
                    return CopyObjectType.Undefined;
                case Category.MasterCopy:
                    return CopyObjectType.MasterCopy;
                case Category.UserLibraryType:
                    return CopyObjectType.UserLibraryType;
                default:
                    throw new InvalidOperationException("unhandled case: " + category.ToString());
            }
        }
    }
}
