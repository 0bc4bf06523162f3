using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using IdentDOLInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal;
using PlcLanguages = Siemens.Welrator.PlcLanguages;

#pragma warning disable 1591
#pragma warning disable 6054
#pragma warning disable 6055
#pragma warning disable 6058
#pragma warning disable 6059
#pragma warning disable 6062
#pragma warning disable 6063
#pragma warning disable 6250
namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    /// <summary>
    /// Base Class of FLDiagram.DOLModel classes
    /// </summary>
    internal class NetElement
    {
        /// <summary>
        /// Each element starts with its own Layer holding the static default at construction.
        /// </summary>
        private FLDInterface.IFLDLayer m_Layer = new Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Layer();
        private int m_UId;
        private FLDInterface.IFLDViewInfo m_ViewInfo;
        private FLDInterface.IFLDNet m_Net;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="NetElement" /> Klasse.
        /// </summary>
        /// <param name="key">The key.</param>
        public NetElement(int key)
        {
            m_UId = key;
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="NetElement" /> Klasse.
        /// </summary>
        public NetElement()
        {
            // -1 is used as the uid of an element created without a key.
            m_UId = -1;
        }

        /// <summary>
        /// Gets or sets the uid.
        /// </summary>
        /// <value>The uid.</value>
        public int UId
        {
            get
            {
                return m_UId;
            }
            protected set
            {
                m_UId = value;
            }
        }

        /// <summary>
        /// Returns the V11/V12 UId
        /// as Key oject for the sort in the dictionary.
        /// </summary>
        /// <returns></returns>
        public object GetKey()
        {
            // Boxes the uid, so keys compare by value. All keyless elements share the key -1.
            return m_UId;
        }

        /// <summary>
        /// Gets or sets the view info.
        /// V12 interface implementation
        /// </summary>
        /// <value>The view info.</value>
        public FLDInterface.IFLDViewInfo ViewInfo
        {
            get
            {
                return m_ViewInfo;
            }
            set
            {
                m_ViewInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the m_Layer.
        /// </summary>
        /// <value>The m_Layer.</value>
        public FLDInterface.IFLDLayer Layer
        {
            get
            {
                return m_Layer;
            }
            set
            {
                m_Layer = value;
            }
        }

        /// <summary>
        /// Gets or sets the net.
        /// </summary>
        /// <value>The net.</value>
        public FLDInterface.IFLDNet Net
        {
            get
            {
                return m_Net;
            }
            set
            {
                m_Net = value;
            }
        }

        /// <summary>
        /// Gets the code unit. Helper for Migration
        /// </summary>
        /// <value>The code unit.</value>
        internal PlcLanguages.BlockLogic.ICompileUnit CompileUnit
        {
            // These helpers return null while the element is not attached to a net. Once attached,
            // they assume the net's Dependency is set.
            get
            {
                FLDInterface.IFLDNet net = Net;
                if (net == null)
                {
                    return null;
                }
                return net.Dependency.CompileUnit;
            }
        }

        /// <summary>
        /// Gets the parent block. Helper for Migration
        /// </summary>
        /// <value>The parent block.</value>
        internal PlcLanguages.BlockLogic.IBlock Parent
        {
            get
            {
                FLDInterface.IFLDNet net = Net;
                if (net == null)
                {
                    return null;
                }
                return net.Dependency.Parent;
            }
        }

        /// <summary>
        /// Gets the identifier manager.
        /// </summary>
        /// <value>
        /// The identifier manager.
        /// </value>
        internal IdentDOLInternal.Workflow.IIdentManager IdentManager
        {
            get
            {
                FLDInterface.IFLDNet net = Net;
                if (net == null)
                {
                    return null;
                }
                return net.Dependency.IdentManager;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [classic target].
        /// </summary>
        /// <value><c>true</c> if [classic target]; otherwise, <c>false</c>.</value>
        public bool ClassicTarget
        {
            get
            {
                // False while the element is detached from any net.
                return Net != null && Net.ClassicTarget;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [plus target].
        /// </summary>
        /// <value><c>true</c> if [plus target]; otherwise, <c>false</c>.</value>
        public bool PlusTarget
        {
            get
            {
                return Net != null && Net.PlusTarget;
            }
        }
    }
}
#pragma warning restore 1591
#pragma warning restore 6054
#pragma warning restore 6055
#pragma warning restore 6058
#pragma warning restore 6059
#pragma warning restore 6062
#pragma warning restore 6063
#pragma warning restore 6250
