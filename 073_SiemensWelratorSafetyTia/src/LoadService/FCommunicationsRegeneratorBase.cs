/*
 * Base for regenerators that need the UDT behind an F-block's communication interface member.
 * Derived classes supply Regenerate and call TryGetCommunicationUdt with a communication cover
 * schema. The member-information lookup given to the constructor is shared with them through a
 * protected property.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class FCommunicationsRegeneratorBase : IDataRegenerator
    {
        #region Dependency injection

        protected FCommunicationsRegeneratorBase(
            IBlockInterfaceMemberInformations blockInterfaceMemberInformations)
        {
            // Null is rejected here, so TryGetCommunicationUdt can use the lookup without checking
            // it.
            if (blockInterfaceMemberInformations == null)
            {
                throw new ArgumentNullException(nameof(blockInterfaceMemberInformations));
            }

            this.BlockInterfaceMemberInformations = blockInterfaceMemberInformations;
        }

        #endregion

        #region Properties

        protected IBlockInterfaceMemberInformations
            BlockInterfaceMemberInformations
        { get; }

        #endregion

        #region IDataRegenerator implementation

        public abstract bool Regenerate();

        #endregion

        #region Protected methods

        protected bool TryGetCommunicationUdt(
            ICommunicationCoverSchema schema,
            out IUdt udt)
        {
            udt = null;
            // Single throws InvalidOperationException when the block has no member with a
            // Communication algorithm attribute, or has more than one, so that case ends in an
            // exception rather than a false result.
            IMemberInfo communicationInterfaceMember = this
                .BlockInterfaceMemberInformations.GetMemberInfosFor(schema.FBlock)
                .Single(t => t.AlgorithmAttribute?.Type == AlgorithmAttributeType.Communication);
            ICompileInterfaceMember compileInterfaceMemberForCommunication =
                schema.FBlock.CompileInterface.GetChildByNameOrDefault(
                    communicationInterfaceMember.Name);
            // The out value stays null and false is returned when the compile interface has no
            // child of that name, when the child is not a UDT, or when its Udt is null.
            if (compileInterfaceMemberForCommunication != null &&
                compileInterfaceMemberForCommunication.IsUdt)
            {
                udt = compileInterfaceMemberForCommunication.Udt;
            }

            return udt != null;
        }

        #endregion
    }
}
