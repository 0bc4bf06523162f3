/*
 * Builds IQualifierIdentifier values from interface members, blocks, labels, constants and tags;
 * an interface member yields a sequence of qualifiers, while each of the other inputs yields one.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded.Factory
{
    internal interface IUserInterfaceQualifierIdentifierFactory
    {
        IEnumerable<IQualifierIdentifier> CreateFullyQualifiedIdentifier(IInterfaceMember dataMember, bool isReference = false);
        IQualifierIdentifier CreateQualifierFor(IOfflineBlockBase block);
        IQualifierIdentifier CreateQualifierForLabel(string labelIdentifier);
        IQualifierIdentifier CreateQualifierForConstant(string constantIdentifier);
        /// <summary>
        /// A constant can be given either as identifier text or as a numeric long value.
        /// </summary>
        IQualifierIdentifier CreateQualifierForConstant(long constantValue);
        IQualifierIdentifier CreateQualifierForTag(string tagIdentifier);
    }
}
