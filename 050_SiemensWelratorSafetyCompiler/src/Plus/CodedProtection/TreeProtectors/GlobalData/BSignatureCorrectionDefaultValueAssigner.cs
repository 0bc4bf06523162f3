/*
 * Walks an instruction tree and gives each macro instruction's B-signature correction parameters
 * that have no value yet a default value from the injected factory. The walk starts at the initial
 * block with true as its data. Parameters that already hold a value are left as they are.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{

    internal class BSignatureCorrectionDefaultValueAssigner : TreeProtectorRecursiveVisitorBase<bool>
    {
        private readonly ICodedProtectionValueFactory m_InterfaceValueFactory;

        public BSignatureCorrectionDefaultValueAssigner( ICodedProtectionValueFactory interfaceValueFactory )
        {
            m_InterfaceValueFactory = interfaceValueFactory;
        }

        protected override void ProtectInitialBlock( IInstructionBlock instructionBlock )
        {
            if( instructionBlock == null )
                throw new ArgumentNullException( nameof(instructionBlock) );

            instructionBlock.Visit( this, true );
        }

        protected override bool Accept( bool data, IMacroInstruction macro )
        {
            if( macro == null )
                throw new ArgumentNullException( nameof(macro) );

            // The factory is called once for each parameter that has no value, and OfType skips
            // parameters of any other kind.
            foreach( var t in macro.AllParameters.OfType<IBSignatureCorrectionParameter>().Where( t => !t.HasValue ) )
                t.Value = m_InterfaceValueFactory.CreateDefaultBSignatureCorrectionValue();
            return true;
        }
    }
}
