using System.Collections.Generic;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.Umac.BL;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.Basics.Collections.Generic; 
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
    /// <summary>
    /// Specifies the extension memory conflicts.
    /// </summary>
    internal sealed class ExtensionMemoryComparison : BaseComparison
    {
        /// <summary>
        /// Specifies the extension memory.
        /// </summary>
        private readonly IMemberView m_Interface;

        /// <summary>
        /// Specifies the container to get the unique identifier.
        /// </summary>
        private IList<object> m_UId;

        /// <summary>
        /// Gets the interface of the block.
        /// </summary>
        internal IMemberView Interface
        {
            get { return m_Interface; }
        }

        /// <summary>
        /// Gets the extension memory access.
        /// </summary>
        internal ExtensionMemoryManager ExtensionMemoryAccess
        {
            // The manager is looked up again on every access rather than cached, so each check
            // reads the current state of the declaration behind Interface.
            get { return Utilities.GetDeclaration(Interface).StorageManager.GetExtensionMemoryManager(true); }
        }

        /// <summary>
        /// Initializes a new instance of the ExtensionMemoryComparison class.
        /// </summary>
        /// <param name="root">Specifies the interface of the block.</param>
        public ExtensionMemoryComparison(IMemberView root, Siemens.Automation.Basics.NameObjectCollection options) : base(options)
        {
            m_Interface = root;
        }

        /// <summary>
        /// Gets the children of this comparison object.
        /// </summary>
        /// <value>
        /// Always null.
        /// </value>
        public override List<IBaseComparison> Children
        {
            get { return null; }
        }


        /// <summary>
        /// Checks the extension memory settings.
        /// </summary>
        /// <param name="evaluateTo">The other object to compare against.</param>
        /// <param name="classicOnline">This is an online compare on a S7-300/400 CPU</param>
        /// <returns>
        /// True if the objects have identical extension memory settings.
        /// Otherwise false.
        /// </returns>
        public override bool Equivalent(IBaseComparison evaluateTo, bool classicOnline)
        {
            var result = false;
                        
            var rhs = evaluateTo as ExtensionMemoryComparison;

            // Both sides are reset before checking so a conflict left over from an earlier
            // comparison cannot make this one fail; when rhs is not an ExtensionMemoryComparison
            // only this side is reset and the result is false.
            ClearConflict();
            if (rhs != null)
            {
                rhs.ClearConflict();

                // All four checks always run, so every differing setting is recorded; the conflict
                // stored on each side is whatever the last failing check set.
                CheckExtensionMemoryEnabled(rhs);
                CheckExtensionMemoryVolatileSize(rhs);
                CheckRetainedExtensionMemoryEnabled(rhs);
                CheckExtensionMemoryRetainSize(rhs);

                // Only rhs is tested because every check sets the same conflict on both sides
                // through the nested SetConflict call.
                if (rhs.Conflict == Reporter.ConflictType.NoConflict)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the container to get the unique id for the underlying member.
        /// </summary>
        public override object UniqueIdentifier
        {
            get
            {
                // The list is built once on first use and then reused, so it always holds the
                // interface given to the constructor.
                if (m_UId == null)
                {
                    m_UId = new PEList<object>
                    {
                        Interface
                    };
                }

                return m_UId;
            }
        }

        /// <summary>
        /// Combines type name and path for debugging.
        /// </summary>
        /// <returns>
        /// A string that displays members name and type.
        /// </returns>
        public override string ToString()
        {
            return base.ToString() + " : " + (Interface == null ? "" : Interface.ToString());
        }

        /// <summary>
        /// Checks the extension memory.
        /// </summary>
        /// <param name="rhs">Specifies the extension memory.</param>
        private void CheckExtensionMemoryEnabled(ExtensionMemoryComparison rhs)
        {
            if (ExtensionMemoryAccess.IsActivated != rhs.ExtensionMemoryAccess.IsActivated)
            {
                // The conflict is set on rhs first and its returned value is then set on this
                // side, which keeps both objects reporting the same conflict.
                SetConflict(rhs.SetConflict(Reporter.ConflictType.ExtensionMemoryActive));
            }
        }

        /// <summary>
        /// Checks the retentive extension memory.
        /// </summary>
        /// <param name="rhs">Specifies the retentive extension memory.</param>
        private void CheckRetainedExtensionMemoryEnabled(ExtensionMemoryComparison rhs)
        {
            if (ExtensionMemoryAccess.RetainEnabled != rhs.ExtensionMemoryAccess.RetainEnabled)
            {
                SetConflict(rhs.SetConflict(Reporter.ConflictType.ExtensionMemoryPropertyRetainEnabled));
            }
        }

        /// <summary>
        /// Checks the retain size.
        /// </summary>
        /// <param name="rhs">Specifies the retain size.</param>
        private void CheckExtensionMemoryRetainSize(ExtensionMemoryComparison rhs)
        {
            if (ExtensionMemoryAccess.RetainSize != rhs.ExtensionMemoryAccess.RetainSize)
            {
                SetConflict(rhs.SetConflict(Reporter.ConflictType.ExtensionMemoryPropertyRetainSize));
            }
        }

        /// <summary>
        /// Checks the volatile size.
        /// </summary>
        /// <param name="rhs">Specifies the volatile size.</param>
        private void CheckExtensionMemoryVolatileSize(ExtensionMemoryComparison rhs)
        {
            if (ExtensionMemoryAccess.VolatileSize != rhs.ExtensionMemoryAccess.VolatileSize)
            {
                SetConflict(rhs.SetConflict(Reporter.ConflictType.ExtensionMemoryPropertyVolatileSize));
            }
        }

        /// <summary>
        /// Clears the conflict state.
        /// </summary>
        private void ClearConflict()
        {
            SetConflict(Reporter.ConflictType.NoConflict);
        }

        /// <summary>
        /// Marks this side alone with a block type conflict; rhs is left unchanged.
        /// </summary>
        public void SetTypeConflict()
        {
            SetConflict(Reporter.ConflictType.BlockType);
        }
    }
}
