/*
 * Presents a tag table object through the tag table description interfaces. The name and default
 * flag are read from the wrapped table on each call, while the online ID is built once in the
 * constructor from the table name and its container's unit name. Both equality overloads compare
 * that stored ID with the other object's Id using the == operator.
 */
using System;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    /// <summary>
    /// BaseTagTable.
    /// </summary>
    internal class BaseTagTable : ITagTableDescription
    {
        private readonly VelvoTroTagTable m_TagTable = null;
        private readonly OnlineID m_OnlineId = null;

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="tagTable"></param>
        public BaseTagTable(VelvoTroTagTable tagTable)
        {
            // A null table is rejected here, before the ID is built from it.
            m_TagTable = tagTable ?? throw new ArgumentNullException(nameof(tagTable));
            // The ID is captured now, so it keeps the name at construction even if the table's
            // Name later changes. The table's container must be non-null at this point.
            m_OnlineId = new TagTableID(m_TagTable.Name, m_TagTable.TagTablesContainer.UnitName);
        }

        /// <summary>
        /// Name.
        /// </summary>
        string IObjectDescription.Name
        {
            get
            {
                return m_TagTable.Name;
            }
        }

        /// <summary>
        /// Id.
        /// </summary>
        OnlineID IObjectDescription.Id
        {
            get
            {
                return m_OnlineId;
            }
            set
            {

            }
        }

        /// <summary>
        /// IsDefault.
        /// </summary>
        bool ITagTableDescription.IsDefault
        {
            get
            {
                return m_TagTable.IsDefault;
            }
        }

        /// <summary>
        /// Equals operator.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        bool IEquatable<IObjectDescription>.Equals(IObjectDescription other)
        {
            // Returning early on null keeps the Id read below from dereferencing it.
            if (other == null)
            {
                return false;
            }

            return m_OnlineId == (other as IObjectDescription).Id;
        }

        /// <summary>
        /// Equals operator.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        bool IEquatable<ITagTableDescription>.Equals(ITagTableDescription other)
        {
            if (other == null)
            {
                return false;
            }

            // This compares by the same stored ID as the general overload, so both views of
            // equality agree.
            return m_OnlineId == (other as IObjectDescription).Id;
        }
    }
}
