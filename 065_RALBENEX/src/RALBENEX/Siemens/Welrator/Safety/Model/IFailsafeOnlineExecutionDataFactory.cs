namespace RALBENEX.Siemens.Welrator.Safety.Model
{
	using global::Siemens.Automation.ObjectFrame;
	using global::Siemens.Automation.ObjectFrame.Private;
	using global::Siemens.Automation.ObjectFrame.Meta;
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFailsafeOnlineExecutionDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
	{
		public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
		{
			return new IFailsafeOnlineExecutionDataImplementation(obj);
		}
	}
}
