/*
 * Collects, for one set of part changes, the idents to change, delete and create. The part changes
 * are fixed at construction and must not be null, while the three lists start empty and are filled
 * by callers.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal sealed class XmlPartIdentChanges
    {

        internal XmlPartIdentChanges(XmlPartChanges partChanges)
        {
            if (partChanges == null)
            {
                throw new ArgumentNullException("partChanges");
            }

            PartChanges = partChanges;
        }

        public XmlPartChanges PartChanges { get; private set; }

        /// <summary>
        /// Each entry pairs an existing ident with its newly loaded counterpart and the
        /// IdentAttributes recorded as ChangeKinds.
        /// </summary>
        public IList<XmlPartIdentChangeInfo> ChangedIdents { get; } = new List<XmlPartIdentChangeInfo>();

        public IList<IIdent> DeletedIdents { get; } = new List<IIdent>();

        public IList<IIdent> CreateIdents { get; } = new List<IIdent>();


        /// <summary>
        /// Record of one ident change, with values fixed by the constructor, which accepts null
        /// arguments: the ident to update, the newly loaded ident and the change kinds.
        /// </summary>
        internal sealed class XmlPartIdentChangeInfo
        {
            public XmlPartIdentChangeInfo(IIdent identToBeChanged, IIdent newLoadedIdent, IdentAttributes changeKinds)
            {
                IdentToBeChanged = identToBeChanged;
                NewLoadedIdent = newLoadedIdent;
                ChangeKinds = changeKinds;
            }

            public IIdent IdentToBeChanged
            {
                get;
                private set;
            }

            public IIdent NewLoadedIdent
            {
                get;
                private set;
            }

            public IdentAttributes ChangeKinds
            {
                get;
                private set;
            }
        }
    }
}
