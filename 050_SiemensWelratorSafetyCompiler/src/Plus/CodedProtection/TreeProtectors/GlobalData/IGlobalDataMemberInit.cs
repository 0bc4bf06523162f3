/*
 * Initializes a global data member from a BSignature, from a constant that overwrites it, or from
 * a BSignature plus an instance BSignature for static init only, and initializes a CCorr member in
 * a coded tree with a given value.
 */
using Siemens.Welrator.Safety.Interface.Trees;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	interface IGlobalDataMemberInit
	{
		void InitGlobalDataMember(IEvtalinbleValue evtalinbleValue, long bsignature);

		void InitGlobalDataMemberOverwriteConstant(IEvtalinbleValue evtalinbleValue, long constant);

		void InitCCorrMember(ICodedTree codedTree, ICompileInterfaceMember cCorrInterfaceMember, long value);

        void InitGlobalDataMemberStaticInitOnly(IEvtalinbleValue evtalinbleValue, long bsignature, long instanceBsignature);
	}
}
