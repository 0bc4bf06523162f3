/*
 * Variant of FixedBSignatureDeterminer that takes each member's section from a coded interface
 * guideline rather than from the member itself. The multiplicand or addend choice therefore
 * follows the guideline's sections, while all other rules stay in the base class.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    internal class FixedBSignatureDeterminerGuideline : FixedBSignatureDeterminer
    {
        private readonly ICodedInterfaceGuideline m_InterfaceGuideline;

        public FixedBSignatureDeterminerGuideline(IOfflineBlockBase blockBase, ICodedInterfaceGuideline interfaceGuideline)
            : base(blockBase)
        {
            // The base constructor has already rejected a null block, so this check runs second.
            if (interfaceGuideline == null)
            {
                throw new ArgumentNullException("interfaceGuideline");
            }
            m_InterfaceGuideline = interfaceGuideline;
        }

        protected override Section GetSectionOf(IInterfaceMember member)
        {
            return m_InterfaceGuideline.GetSectionOf(member);
        }
    }
}
