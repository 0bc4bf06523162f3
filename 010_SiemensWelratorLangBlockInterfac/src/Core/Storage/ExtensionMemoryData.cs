using System.Diagnostics;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.ResourceManager;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Represents data about extension memory for persisting and checking usage.
    /// </summary>
    internal sealed class ExtensionMemoryData
    {
        /// <summary>
        /// The default setting key for the extension memory size is <b>"Simatic/Lang/DB/Memory/DefaultMemReserve"</b>
        /// </summary>
        private const string SettingKeyExtensionMemory = "Simatic/Lang/DB/Memory/DefaultMemReserve";
        private readonly IXmlPartRoot m_RootPart;
        private int m_UsedVolatileSize;
        private int m_UsedRetainSize;
        private bool m_IsActivated;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is activated.
        /// </summary>
        /// <value><c>true</c> if this instance is activated; otherwise, <c>false</c>.</value>
        public bool IsActivated
        {
            get { return m_IsActivated; }
            set
            {
                m_IsActivated = value;
                // Activation mirrors into the declaration's LogicalStateCanceled state.
                m_RootPart.Declaration.Set(InterfaceState.LogicalStateCanceled, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance requires a recompile.
        /// </summary>
        /// <value><c>true</c> if recompile; otherwise, <c>false</c>.</value>
        public bool Recompile { get; set; }

        /// <summary>
        /// Gets or sets the size of the volatile memory that is enabled.
        /// </summary>
        /// <value>The size of the volatile memory that is enabled.</value>
        public int VolatileSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the retain memory is enabled.
        /// </summary>
        /// <value><c>true</c> if retain memory is enabled; otherwise, <c>false</c>.</value>
        public bool RetainEnabled { get; set; }

        /// <summary>
        /// Gets or sets the size of the retain memory.
        /// </summary>
        /// <value>The size of the retain memory.</value>
        public int RetainSize { get; set; }

        /// <summary>
        /// Initial volatile size of the Block interface
        /// </summary>
        public int InitialBlockVolatileSize { get; set; }

        /// <summary>
        /// Initial retain size of the Block interface
        /// </summary>
        public int InitialBlockRetainSize { get; set; }

        /// <summary>
        /// Sets both sizes (<see cref="InitialBlockRetainSize"/> and <see cref="InitialBlockVolatileSize"/>)
        /// </summary>
        public OffsetRealmSizes InitialBlockSize
        {
            set
            {
                // Bit sizes are rounded up to whole bytes first; for example 17 bits become 24,
                // which is 3 bytes.
                InitialBlockRetainSize = TypeDataUtilities.RoundUpByte(value.m_RetainRealmBitSize) / 8;
                InitialBlockVolatileSize = TypeDataUtilities.RoundUpByte(value.m_VolatileRealmBitSize) / 8;
                // Marking the used sizes with -1 while InitialBlockSize changes
                // makes them recalculate on the next read.
                m_UsedVolatileSize = -1;
                m_UsedRetainSize = -1;
            }
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        public OffsetRealmSizes Size 
        {
            get
            {
                var sizes = new OffsetRealmSizes
                {
                    m_VolatileRealmBitSize = VolatileSize * 8,
                    m_VolatileTypeFlags = TypeFlags.Basic | TypeFlags.ExtendedPeripheral | TypeFlags.ExtendedMemory,
                    m_RetainTypeFlags = TypeFlags.Basic | TypeFlags.ExtendedPeripheral | TypeFlags.ExtendedMemory,
                };
                // Retain bits are only set when retain is enabled and its size is nonzero;
                // otherwise they keep their default.
                if (RetainEnabled && RetainSize != 0)
                {
                    sizes.m_RetainRealmBitSize = RetainSize * 8;
                }
                return sizes;
            }
        }

        /// <summary>
        /// Gets the size of the used volatile memory.
        /// </summary>
        /// <value>The size of the used volatile memory.</value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int UsedVolatileSize
        {
            get
            {
                CheckUsedSize();
                return m_UsedVolatileSize;
            }
        }

        /// <summary>
        /// Gets the size of the used retain memory.
        /// </summary>
        /// <value>The size of the used retain memory.</value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int UsedRetainSize
        {
            get
            {
                CheckUsedSize();
                return m_UsedRetainSize;
            }
        }

        /// <summary>
        /// Checks the size of the used volatile and retain memory. Recalculates it if needed.
        /// </summary>
        private void CheckUsedSize()
        {
            // A negative m_UsedVolatileSize marks both used sizes as stale; m_UsedRetainSize has
            // no sentinel of its own.
            if (m_UsedVolatileSize < 0)
            {
                var offsetStorage = m_RootPart.OffsetStorage;
                // in case of potential offset errors, handle this gracefully by assuming no extension memory is in use
                if (InitialBlockVolatileSize + InitialBlockRetainSize == 0 || !offsetStorage.HasOffsets)
                {
                    m_UsedVolatileSize = 0;
                    m_UsedRetainSize = 0;
                    return;
                }
                var memoryLayout = new BlockMemoryLayout(m_RootPart);
                RealmSizes sizes = memoryLayout.SizeInUse;
                // Used size is the layout in use minus the baseline, for example 120 bytes in use
                // minus 100 initial gives 20.
                m_UsedVolatileSize = sizes.VolatileAreaSize / 8 - InitialBlockVolatileSize;
                m_UsedRetainSize = sizes.RetainAreaSize / 8 - InitialBlockRetainSize;
            }
        }

        /// <summary>
        /// Refreshes the used sizes by forcing recalculation the next time an usedSize-property 
        /// is read.
        /// </summary>
        public void RefreshUsedSizes()
        {
            // Marking only the volatile field is enough, because CheckUsedSize recomputes both
            // values from that one flag.
            m_UsedVolatileSize = -1;
        }

        /// <summary>
        /// Resets this data into unactivated state.
        /// </summary>
        /// <param name="setDefaultVolatileSize">if set to <c>true</c> [set default volatile size].</param>
        public void Reset(bool setDefaultVolatileSize)
        {
            IsActivated = false;
            // Data created outside Create gets the default volatile size only when the caller asks
            // for it.
            VolatileSize = setDefaultVolatileSize ? GetDefaultVolatileSize(m_RootPart.Declaration) : 0;
            RetainSize = 0;
            RetainEnabled = false;
            InitialBlockVolatileSize = 0;
            InitialBlockRetainSize = 0;
            RefreshUsedSizes();
        }

        /// <summary>
        /// Creates an instance.
        /// </summary>
        /// <param name="decl">The declaration.</param>
        /// <param name="root">The Xml root.</param>
        public static ExtensionMemoryData Create(IDeclaration decl, IXmlPartRoot root = null)
        {
            if (!decl.Features.SupportsExtensionMemory(throwException: false))
            {
                return null;
            }
            // Only blocks with symbolic access only get a default reserve; the rest start at 0.
            var volatileSize = decl.SymbolicAccessOnly
                             ? GetDefaultVolatileSize(decl)
                             : 0;
            return new ExtensionMemoryData(root ?? decl.RootPart) { VolatileSize = volatileSize};
        }

        /// <summary>
        /// Returns the default volatile size.
        /// The dll has an internal shortcut to use extension memory always, set GlobalContext.DefaultExtensionMemorySize >= 0.
        /// </summary>
        private static int GetDefaultVolatileSize(IDeclaration decl)
        {
            var volatileSize = GlobalContext.DefaultExtensionMemorySize;
            // The global override applies only under NUnit tests; otherwise the platform setting
            // is always read.
            if (volatileSize < 0 || !BlockInterfaceContext.NUnitTest)
            {
                volatileSize = decl.PLC.Services.Settings.GetValue<int>(SettingKeyExtensionMemory);
            }
            return volatileSize;
        }
        
        private ExtensionMemoryData(IXmlPartRoot rootPart)
        {
            if (rootPart == null)
            {
                throw new ArgumentNullException(nameof(rootPart));
            }
            m_RootPart = rootPart;
            // -1 forces the used sizes to be calculated on first read.
            m_UsedVolatileSize = -1;
        }

        /// <summary>
        /// Serialize this instance into the Xml representation.
        /// </summary>
        /// <param name="xw">The XmlWriter used to write out the IFR.</param>
        internal void ToXml(System.Xml.XmlWriter xw)
        {
            xw.WriteStartElement("ExtensionMemory");
            xw.WriteAttribute("Active", IsActivated);
            xw.WriteAttribute("Recompile", Recompile);
            xw.WriteAttribute("VolatileSize", VolatileSize);
            xw.WriteAttribute("RetainEnabled", RetainEnabled);
            xw.WriteAttribute("RetainSize", RetainSize);
            xw.WriteAttribute("InitialVolatileSize", InitialBlockVolatileSize);
            xw.WriteAttribute("InitialRetainSize", InitialBlockRetainSize);
            xw.WriteEndElement();
        }

        /// <summary>
        /// Parses the xml representation and deserializes this instance.
        /// </summary>
        /// <param name="rootPart">The root part.</param>
        /// <param name="reader">The reader. Note that the reader is placed at the first subnode. There are still all attributes from above available.</param>
        internal static ExtensionMemoryData FromXml(XmlPartRoot rootPart, System.Xml.XmlReader reader)
        {
            ExtensionMemoryData result = new ExtensionMemoryData(rootPart)
            {
                m_IsActivated = reader.ParseBoolAttribute("Active", defaultValue: false, throwIfAttributeDoesNotExist: false),
                Recompile = reader.ParseBoolAttribute("Recompile", defaultValue: false, throwIfAttributeDoesNotExist: false),
                VolatileSize = reader.ParseIntAttribute("VolatileSize", defaultValue: 0, throwIfAttributeDoesNotExist: false),
                RetainEnabled = reader.ParseBoolAttribute("RetainEnabled", defaultValue: false, throwIfAttributeDoesNotExist: false),
                RetainSize = reader.ParseIntAttribute("RetainSize", defaultValue: 0, throwIfAttributeDoesNotExist: false),
                InitialBlockVolatileSize = reader.ParseIntAttribute("InitialVolatileSize", defaultValue: 0, throwIfAttributeDoesNotExist: false),
                InitialBlockRetainSize = reader.ParseIntAttribute("InitialRetainSize", defaultValue: 0, throwIfAttributeDoesNotExist: false),
            };
            // Moves past the element, so the caller's reader continues at the next sibling.
            reader.Skip();
            return result;
        }
    }
}
