/*
 * Extends the protection element factory with four builders. They make a value converter for a
 * target TypeClass, an interface variable creator, a tree protection for a coded tree with
 * progress feedback, and the failsafe coded protection implementation for a FOM package.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory
{
    internal interface IFailsafeCodedProtectionFactory : ICodedProtectionProtectionElementFactory
    {


        ICodedProtectionValueConverter CreateValueConverter(TypeClass targetType);


        IInterfaceVariableCreator CreateInterfaceCreator();

        ICodedTreeProtection CreateCodedTreeProtection(ICodedTree codedTree, IProgressFeedback progressFeedback);
        IFailsafeCodedProtection CreateFailsafeCodedProtectionImplementation(IFomPackage fomPackage);
        /// <summary>
        /// The only member without a result, and it takes no arguments.
        /// </summary>
        void CleanCache();
    }
}
