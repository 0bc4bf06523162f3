using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.Tag;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interface.Utilities.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using Option = Siemens.Welrator.Safety.Interface.Utilities.Option;



namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// This class is a valid ReferencedObject of several <see cref="IFailsafeObject"/>s referencing <see cref="Ident.ISimpleAccessWrapper"/>s.
    /// This class cannot be registered to InnerFblock.RegisterReferencedObject() because a <see cref="Ident.ISimpleAccessWrapper"/> stores its own name-ident
    /// which causes a mismatch with this class's ident (name-ident or ident-ident comparison is performed in InnerFblock.RegisterReferencedObject()).
    /// This class exists for overridding indent in a DO-Based Project environment. This class should not be used if not in DO-Based environment.
    /// This class is similar to <see cref="FblockReference"/> because both classes implement <see cref="IUdtReference"/> and <see cref="IFBlockReference"/>. 
    /// However, instead using DB idents used in DO-Classic, this class uses <see cref="Ident.ISimpleAccessWrapper"/> (<see cref="ITag"/>)
    /// </summary>
    internal class TagAccessReference : IUdtReference, IFBlockReference, IEquatable<IFBlockReference>
    {
        private readonly ISimpleAccessWrapper m_SimpleAccessIdent;

        public string Name => Ident.Name;
        public IIdentWrapper Ident => m_SimpleAccessIdent;
        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        public TagAccessReference(ISimpleAccessWrapper simpleAccess, IFailsafeObjectFactory failsafeObjectFactory)
        {

            m_SimpleAccessIdent = simpleAccess ?? throw new ArgumentNullException(nameof(simpleAccess));
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            // Computed once in the constructor and stored as a list, so each read of ParentUdts
            // gives the same result.
            ParentUdts = GetParentUdtsEarlyBecauseIdentIsRegistered();

        }
        /// <summary>
        /// Only another TagAccessReference with an equal Ident is equal. Null and other types give
        /// false.
        /// </summary>
        public bool Equals(IFBlockReference other)
            => (other as TagAccessReference) is TagAccessReference tagAccessReference
            ? Ident.Equals(tagAccessReference.Ident)
            : false;

        public override bool Equals(object obj) => Equals(obj as IFBlockReference);
        public override int GetHashCode() => Ident.GetHashCode();

        public IEnumerable<IUdt> ParentUdts { get; }

        /// <summary>
        /// Names the UDTs the access passes through: nested UDTs named by the access in reverse
        /// order, then the tag's own UDT last, minus the UDT this reference points to. If A
        /// contains B and C, both used, the result is C, B, A.
        /// </summary>
        private IEnumerable<IUdt> GetParentUdtsEarlyBecauseIdentIsRegistered()
        {
            // An access that is not structured passes through no UDTs, so the result is empty.
            if (!(Ident is ISimpleAccessWrapper simpleAccessWrapper &&
                    Ident.IecplIdent is IStructuredTagAccess structuredTagAccess))
            {
                return Enumerable.Empty<IUdt>();
            }

            // A tag without a UDT gives None, which also ends in an empty result.
            var maybeTagUdt = simpleAccessWrapper.Tag.Bind(tag => tag.TryGetUdtOfTag(out IUdt udt)
                ? Option.Some(udt)
                : Option.None<IUdt>());

            // Matches by type name only. Access objects without a type are skipped.
            var usedUdtNamesByTagAccess = new HashSet<string>(structuredTagAccess.AccessObjects.Where(t => t.Type?.TypeClass == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Udt).Select(t => t.Type.Name));

            // refUdt stays null when there is no UDT, so the filter below then removes nothing.
            this.HasUdt(out IUdt refUdt);

            return maybeTagUdt
                .Map(udt => udt.TypeInterface.AllNestedUdts
                .Where(t => usedUdtNamesByTagAccess.Contains(t.Name))
                .Reverse()
                .Append(udt)
                .Where(t => t != refUdt))
                .ValueOr(Enumerable.Empty<IUdt>())
                .Distinct()
                .ToList();
        }

        public bool HasUdt(out IUdt udt)
        {
            udt = null;

            if (Ident.HasUdt)
            {
                udt = Ident.Udt;
            }

            return udt != null;
        }

        public bool IsDbOfUdtReference => false;

        /// <summary>
        /// IsDbOfUdtReference is always false, so callers must check it before calling this.
        /// </summary>
        public IOfflineBlockBase GetDbOfUDtIfIsDbOfUdtReference() => throw new NotSupportedException();
    }
}
