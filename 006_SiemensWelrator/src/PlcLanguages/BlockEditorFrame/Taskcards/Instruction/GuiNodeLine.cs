using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// The base of the lines of the instruction task card tree (GuiElementNodeLine, GuiStructureNodeLine): the
    /// wrapped library node, the library versions the line offers with the selected one, and the
    /// library version service's storage changes, which the derived lines turn into a new version.
    /// </summary>
    internal abstract class GuiNodeLine : IGuiNodeLine
    {
        private const string c_ExtraVersionPrefix = "(";
        private const string c_ExtraVersionSuffix = ")";

        private readonly List<string> m_Versions = new List<string>();
        private bool m_Disposed;

        protected GuiNodeLine(InstructionLogic logic, IGuiNode element, GuiNodeLine parent)
        {
            if (logic == null)
            {
                throw new ArgumentNullException(nameof(logic));
            }
            Logic = logic;
            Parent = parent;
            ILibraryVersionService versionService = Logic.LibraryVersionService;
            if (versionService != null)
            {
                versionService.StorageChangedEvent += LibraryVersionService_StorageChangedEvent;
            }
        }

        public event EventHandler VersionChanged;

        /// <summary>The logic of the task card that shows the line.</summary>
        public InstructionLogic Logic { get; }

        /// <summary>The line above this one, or null for a root line.</summary>
        public GuiNodeLine Parent { get; }

        /// <summary>The library of the line, as an upper-case GUID string, or null when it has none.</summary>
        public string LibGuid { get; protected set; }

        /// <summary>The versions the line offers, in the order they were added.</summary>
        public IList<string> Versions
        {
            get { return m_Versions; }
        }

        /// <summary>The version shown, or null when none is selected.</summary>
        public string SelectedVersion { get; private set; }

        /// <summary>True when the user may not choose another version.</summary>
        public bool VersionIsLocked { get; protected set; }

        /// <summary>The library node that the line shows.</summary>
        protected abstract IGuiNode Node { get; }

        /// <summary>
        /// Marks a version that is not installed, so that it is shown but cannot be selected.
        /// </summary>
        public static string MakeExtraVersion(string version)
        {
            return IsExtraVersion(version) ? version : c_ExtraVersionPrefix + version + c_ExtraVersionSuffix;
        }

        /// <summary>True for a version marked by <see cref="MakeExtraVersion"/>.</summary>
        public static bool IsExtraVersion(string version)
        {
            return version != null && version.StartsWith(c_ExtraVersionPrefix, StringComparison.Ordinal)
                && version.EndsWith(c_ExtraVersionSuffix, StringComparison.Ordinal);
        }

        /// <summary>Orders display versions ("V1.0") by their numbers; a version marked as not installed sorts by its number too.</summary>
        public static int CompareVersions(string version1, string version2)
        {
            return Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.LcsResourceManager.CompareDisplayVersions(
                StripExtraVersion(version1), StripExtraVersion(version2));
        }

        private static string StripExtraVersion(string version)
        {
            return IsExtraVersion(version) ? version.Substring(c_ExtraVersionPrefix.Length, version.Length - c_ExtraVersionPrefix.Length - c_ExtraVersionSuffix.Length) : version;
        }

        /// <summary>
        /// The keys of the lines from the top down to this line (an element's identifier, a folder's name resource id),
        /// by which the browser finds the line again.
        /// </summary>
        public string[] NavigationPath
        {
            get
            {
                string[] parentPath = Parent != null ? Parent.NavigationPath : new string[0];
                string[] path = new string[parentPath.Length + 1];
                parentPath.CopyTo(path, 0);
                path[parentPath.Length] = Node is IGuiElementNode element ? element.GetIdentifier() : NameResId;
                return path;
            }
        }

        /// <summary>Adds a version to the offered ones; a version already offered is not added again.</summary>
        public void AddVersion(string version)
        {
            if (!m_Versions.Contains(version))
            {
                m_Versions.Add(version);
            }
        }

        /// <summary>Shows the given version.</summary>
        public virtual void SetVersion(string version)
        {
            SelectedVersion = version;
        }

        /// <summary>Asks the library to use the given version (the user chose it).</summary>
        public abstract void SelectVersion(string version);

        public abstract IEnumerator<GuiNodeLine> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
            {
                return;
            }
            m_Disposed = true;
            if (disposing)
            {
                ILibraryVersionService versionService = Logic.LibraryVersionService;
                if (versionService != null)
                {
                    versionService.StorageChangedEvent -= LibraryVersionService_StorageChangedEvent;
                }
            }
        }

        protected void OnVersionChanged()
        {
            VersionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Called when the library version service stored other versions.</summary>
        protected virtual void OnLibraryVersionServiceStorageChanged(LVSStorageChangedEventArgs e)
        {
        }

        private void LibraryVersionService_StorageChangedEvent(object sender, LVSStorageChangedEventArgs e)
        {
            // Changes for other controllers do not concern the lines of this task card.
            if (e != null && (e.ControllerTarget == null || e.ControllerTarget == Logic.ControllerTarget))
            {
                OnLibraryVersionServiceStorageChanged(e);
            }
        }

        #region IGuiNode: the wrapped node's data

        public string StringResourceAssembly => Node?.StringResourceAssembly;

        public string StringResourceName => Node?.StringResourceName;

        public string NameResId => Node?.NameResId;

        public string SmallImageResourceAssembly => Node?.SmallImageResourceAssembly;

        public string SmallImageResourceName => Node?.SmallImageResourceName;

        public int SmallIconIndex => Node?.SmallIconIndex ?? 0;

        public string BigImageResourceAssembly => Node?.BigImageResourceAssembly;

        public string BigImageResourceName => Node?.BigImageResourceName;

        public int BigIconIndex => Node?.BigIconIndex ?? 0;

        public string CommandId => Node?.CommandId;

        public string ArgumentKey => Node?.ArgumentKey;

        public string ToolTipResId => Node?.ToolTipResId;

        public string TreeSortString => Node?.TreeSortString;

        #endregion
    }
}
