#pragma warning disable 1591 // missing XML comment

using System;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame.Meta.Runtime;
using Siemens.Automation.CommonServices.InternalProcessingInstructionFile;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.Base;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.IPI;

namespace RALBENEX.Siemens.Welrator.Lang.IPI.Target.Model
{
#region Implementation for interface IIpiStructureItem

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class IIpiStructureItemImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.IPI.Target.Model.IIpiStructureItem, global::Siemens.Automation.ObjectFrame.IAttributeSet
{

	internal IIpiStructureItemImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
	: base(myCoreObject, (AttributeSetId)2174980)
	{
	}

	public uint BaseId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeUInt32(0); } } set { base.ProtectedSetAttributeWithStateHandling(0, value, true, true, true); } }
	public uint Id { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeUInt32(1); } } set { base.ProtectedSetAttributeWithStateHandling(1, value, true, true, true); } }
}

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class IIpiStructureItemFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
{
	public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
	{
		return new IIpiStructureItemImplementation(obj);
	}
}
#endregion

#region Implementation for interface IIpiTargetInstance

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class IIpiTargetInstanceImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.IPI.Target.Model.IIpiTargetInstance, global::Siemens.Automation.ObjectFrame.IAttributeSet
{

	internal IIpiTargetInstanceImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
	: base(myCoreObject, (AttributeSetId)2174979)
	{
	}

	public global::Siemens.Automation.ObjectFrame.CoreArrayByte CommentModified { get { using (StateEnterForRead()) { return (global::Siemens.Automation.ObjectFrame.CoreArrayByte)base.ProtectedGetAttribute(0); } } set { base.ProtectedSetAttributeWithStateHandling(0, value, true, true, true); } }
	public string InstanceType { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeString(1); } } set { base.ProtectedSetAttributeWithStateHandling(1, value, true, true, true); } }
	public System.DateTime InterfaceModified { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeDateTime(2); } } set { base.ProtectedSetAttributeWithStateHandling(2, value, true, true, true); } }
	public System.Guid IpiInstanceId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeGuid(3); } } set { base.ProtectedSetAttributeWithStateHandling(3, value, true, true, true); } }
	public System.Guid IpiTypeId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeGuid(4); } } set { base.ProtectedSetAttributeWithStateHandling(4, value, true, true, true); } }
	public System.DateTime Modified { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeDateTime(5); } } set { base.ProtectedSetAttributeWithStateHandling(5, value, true, true, true); } }
	public int Number { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeInt32(6); } } set { base.ProtectedSetAttributeWithStateHandling(6, value, true, true, true); } }
	public uint RId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeUInt32(7); } } set { base.ProtectedSetAttributeWithStateHandling(7, value, true, true, true); } }
}

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class IIpiTargetInstanceFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
{
	public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
	{
		return new IIpiTargetInstanceImplementation(obj);
	}
}
#endregion

#region Implementation for interface IIpiTargetType

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class IIpiTargetTypeImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.IPI.Target.Model.IIpiTargetType, global::Siemens.Automation.ObjectFrame.IAttributeSet
{

	internal IIpiTargetTypeImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
	: base(myCoreObject, (AttributeSetId)2174981)
	{
	}

	public global::Siemens.Automation.ObjectFrame.CoreArrayByte CommentModified { get { using (StateEnterForRead()) { return (global::Siemens.Automation.ObjectFrame.CoreArrayByte)base.ProtectedGetAttribute(0); } } set { base.ProtectedSetAttributeWithStateHandling(0, value, true, true, true); } }
	public System.DateTime InterfaceModified { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeDateTime(1); } } set { base.ProtectedSetAttributeWithStateHandling(1, value, true, true, true); } }
	public System.Guid IpiTypeId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeGuid(2); } } set { base.ProtectedSetAttributeWithStateHandling(2, value, true, true, true); } }
	public System.DateTime Modified { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeDateTime(3); } } set { base.ProtectedSetAttributeWithStateHandling(3, value, true, true, true); } }
	public int Number { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeInt32(4); } } set { base.ProtectedSetAttributeWithStateHandling(4, value, true, true, true); } }
}

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class IIpiTargetTypeFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
{
	public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
	{
		return new IIpiTargetTypeImplementation(obj);
	}
}
#endregion

}

#pragma warning restore 1591 // missing XML comment
