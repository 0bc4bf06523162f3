/*
 * Decides, for identifiers whose external context is a block, whether the referenced block
 * involves any block carrying the IsTycoBlock flag. GetValueCore turns the identifier into a
 * failsafe ident and builds a block reference from it. It then branches on the kind of reference:
 * a failsafe IFInstructionReference is checked over its DerivedFBlocks, and a
 * StandardInstructionReference over its LibraryBlocks. In both cases the flags come from the
 * library know-how's block interface member information.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// Prevents the parameter check for instances when an FC/FB is inserted into the
    /// program
    /// </summary>
    internal class FHackIgnoreTemplateParameterCheckForInstances : DomainPropertyBase<IIdent>
    {
        private readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly IBlCommonFactory m_BlCommonFactory;
        public FHackIgnoreTemplateParameterCheckForInstances(ILibraryKnowHowPlus libraryKnowHowPlus, IFomTechnicalCoreObjectsBlFactory failsafeObjectFactory, IBlCommonFactory blCommonFactory)
        {
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
            m_FomTechnicalCoreObjectsBlFactory = failsafeObjectFactory;
            m_BlCommonFactory = blCommonFactory;
        }

        #region Overrides of DomainPropertyBase<IIdent>
        /// <inherit cref="DomainPropertyBase{T}"/>
        public override ClassifierResult HasProperty(IIdent subject)
        {
            // A null subject is out of domain; otherwise membership depends only on
            // ContextObject_IsABlock of the identifier's external context.
            return subject != null && subject.IdentManager.ExternalContext.ContextObject_IsABlock ? ClassifierResult.IsInDomain : ClassifierResult.IsNotInDomain;
        }

        protected override object GetValueCore(IIdent subject)
        {
            // Null is rejected with an exception here, while HasProperty reports the same input as
            // IsNotInDomain.
            if (subject == null)
                throw new ArgumentNullException("subject");

            var blockRef = m_FomTechnicalCoreObjectsBlFactory.CreateBlockReference(m_BlCommonFactory.CreateFailsafeIdent(subject));
            var fBlkRef = blockRef as IFInstructionReference;

            // A reference that is neither failsafe nor standard ends in InvalidOperationException
            // rather than a false result.
            if (fBlkRef == null)
            {
                var stdInstances = blockRef as StandardInstructionReference;

                if (!(blockRef is StandardInstructionReference))
                {
                    throw new InvalidOperationException("instructionReference");
                }

                // Any stops at the first library block with the flag and yields false for an empty
                // LibraryBlocks sequence.
                return stdInstances.LibraryBlocks.Any(t => m_LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetBlockFlags(t)
                    .HasFlag(Interface.KnowHow.BlockFlags.IsTycoBlock));
            }

            // The same test runs over the derived F-blocks; for example, three derived blocks of
            // which only the second has IsTycoBlock yield true.
            return fBlkRef.DerivedFBlocks.Any(t => m_LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetBlockFlags(t)
                .HasFlag(Interface.KnowHow.BlockFlags.IsTycoBlock));
        }
        #endregion
    }
}
