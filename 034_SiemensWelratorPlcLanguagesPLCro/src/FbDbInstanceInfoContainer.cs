using Siemens.Welrator.Lang.IdentManager.DOLExternal.CoreConnection;
using Siemens.Welrator.PlcLanguages.PlcController.DatetimeConsistency;
using System.Windows.Forms;
using Siemens.Automation;
using Siemens.Automation.BaseBuildingBlocks;
using Siemens.Automation.BaseBuildingBlocks.ObjectFrame;
using Siemens.Automation.BaseBuildingBlocks.ObjectFrame.Extensions;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.HmiTags;
using Siemens.Welrator.PlcLanguages.Languages.Model;
using Siemens.Welrator.PlcLanguages.PLCrossRef.Meta;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ViewDefinition;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.ReferenceData;
using Siemens.Welrator.Lang.Model.Variables;
using Siemens.Welrator.Lang.PLModel.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Block;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.General;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Pt;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Stores information about the fb according to a db instance
    /// </summary>
    public class FbDbInstanceInfoContainer
    {
        #region private member variables

        /// <summary>
        /// Contains the associated FB
        /// </summary>
        private ICoreObject m_FbBlock;

        /// <summary>
        /// Contains the db ident
        /// </summary>
        private IDBBlock m_DbIdent;

        /// <summary>
        /// Contains the db block
        /// </summary>
        private ICoreObject m_DbBlock;

        /// <summary>
        /// Contains the fb ident
        /// </summary>
        private IIdent m_FbIdent;

        /// <summary>
        /// Contains the fb caller location
        /// </summary>
        private XRefLocationInfoContainer m_XRefLocationInfo;

        /// <summary>
        /// Contains the fb caller address
        /// </summary>
        private string m_DbAddress;
        #endregion

        #region internal properties

        /// <summary>
        /// Gets or sets the address of the instance db.
        /// </summary>
        /// <value>The instance DB's address.</value>
        internal string DbAddress
        {
            get
            {
                // This is set from outside and never validated, so it may be null.
                return m_DbAddress;
            }

            set
            {
                m_DbAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets the caller location of the instance db.
        /// </summary>
        /// <value>The location of the instance DB.</value>
        internal XRefLocationInfoContainer XRefLocationInfo
        {
            get
            {
                return m_XRefLocationInfo;
            }

            set
            {
                m_XRefLocationInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the Ident of the Fb according to the instance db's location.
        /// </summary>
        /// <value>The FB ident.</value>
        internal IIdent FbIdent
        {
            get
            {
                // An ident that has been deleted reads as null, so callers must recheck after the
                // model changes.
                return (m_FbIdent != null && m_FbIdent.IsDeleted == false) ?
                    this.m_FbIdent : null;
            }

            set
            {
                m_FbIdent = value;
            }
        }

        /// <summary>
        /// Gets or sets the FB according to the instance db's location.
        /// </summary>
        /// <value>The FB according to the instance db.</value>
        internal ICoreObject FbBlock
        {
            get
            {
                // An FB that is being deleted or is already deleted reads as null, while the
                // stored reference is kept.
                return (m_FbBlock != null && m_FbBlock.IsDeleting == false && m_FbBlock.IsDeleted == false) ?
                    this.m_FbBlock : null;
            }

            set
            {
                m_FbBlock = value;
            }
        }

        /// <summary>
        /// Gets or sets the ident of the instance db according to <see cref="FbIdent"/>.
        /// </summary>
        /// <value>The db ident.</value>
        internal IDBBlock DbIdent
        {
            get
            {
                // A deleted DB ident reads as null, just like FbIdent.
                return (m_DbIdent != null && m_DbIdent.IsDeleted == false) ?
                    this.m_DbIdent : null;
            }

            set
            {
                m_DbIdent = value;
            }
        }

        /// <summary>
        /// Gets or sets the corresponsing instance db.
        /// </summary>
        /// <value>The corresponding instance db.</value>
        internal ICoreObject DbBlock
        {
            get
            {
                // A DB that is being deleted or is already deleted reads as null.
                return (this.m_DbBlock != null && this.m_DbBlock.IsDeleting == false && this.m_DbBlock.IsDeleted == false) ?
                    this.m_DbBlock : null;
            }

            set
            {
                m_DbBlock = value;
            }
        }
        #endregion
    }
}
