#pragma warning disable 1591 // missing XML comment

using System;
using System.CodeDom.Compiler;
using System.IO;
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

namespace RALBENEX.Siemens.Welrator.Lang.IPI.File.Model
{
#region Implementation for interface IIpiInstance

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class IIpiInstanceImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.IPI.File.Model.IIpiInstance, global::Siemens.Automation.ObjectFrame.IAttributeSet
{

	internal IIpiInstanceImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
	: base(myCoreObject, (AttributeSetId)2174977)
	{
	}

	public string InstanceType { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeString(0); } } set { base.ProtectedSetAttributeWithStateHandling(0, value, true, true, true); } }
	public System.Guid IpiInstanceId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeGuid(1); } } set { base.ProtectedSetAttributeWithStateHandling(1, value, true, true, true); } }
	public int Number { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeInt32(2); } } set { base.ProtectedSetAttributeWithStateHandling(2, value, true, true, true); } }
	public uint RId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeUInt32(3); } } set { base.ProtectedSetAttributeWithStateHandling(3, value, true, true, true); } }
}

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class IIpiInstanceFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
{
	public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
	{
		return new IIpiInstanceImplementation(obj);
	}
}
#endregion

#region Implementation for interface IIpiType

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class IIpiTypeImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.IPI.File.Model.IIpiType, global::Siemens.Automation.ObjectFrame.IAttributeSet
{

	internal IIpiTypeImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject)
	: base(myCoreObject, (AttributeSetId)2174978)
	{
	}

	public string BlockType { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeString(0); } } set { base.ProtectedSetAttributeWithStateHandling(0, value, true, true, true); } }
	public global::Siemens.Welrator.Lang.IPI.File.Model.TypeCategoryEnum Category { get { using (StateEnterForRead()) { return (global::Siemens.Welrator.Lang.IPI.File.Model.TypeCategoryEnum)base.ProtectedGetAttributeEnumInt32(1); } } set { base.ProtectedSetAttributeWithStateHandling(1, value, true, true, true); } }
	public global::Siemens.Automation.ObjectFrame.CoreArrayByte CommentModified { get { using (StateEnterForRead()) { return (global::Siemens.Automation.ObjectFrame.CoreArrayByte)base.ProtectedGetAttribute(2); } } set { base.ProtectedSetAttributeWithStateHandling(2, value, true, true, true); } }
	public global::Siemens.Automation.ObjectFrame.CoreXmlBlob Interface { get { using (StateEnterForRead()) { return (global::Siemens.Automation.ObjectFrame.CoreXmlBlob)base.ProtectedGetAttribute(3); } } set { base.ProtectedSetAttributeWithStateHandling(3, value, true, true, true); } }
	public System.Guid InterfaceId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeGuid(4); } } set { base.ProtectedSetAttributeWithStateHandling(4, value, true, true, true); } }
	public System.DateTime InterfaceModified { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeDateTime(5); } } set { base.ProtectedSetAttributeWithStateHandling(5, value, true, true, true); } }
	public System.Guid IpiTypeId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeGuid(6); } } set { base.ProtectedSetAttributeWithStateHandling(6, value, true, true, true); } }
	public bool IsOptimizedBlock { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeBool(7); } } set { base.ProtectedSetAttributeWithStateHandling(7, value, true, true, true); } }
	public System.DateTime Modified { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeDateTime(8); } } set { base.ProtectedSetAttributeWithStateHandling(8, value, true, true, true); } }
	public int Number { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeInt32(9); } } set { base.ProtectedSetAttributeWithStateHandling(9, value, true, true, true); } }
	public System.Guid TypeId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeGuid(10); } } set { base.ProtectedSetAttributeWithStateHandling(10, value, true, true, true); } }
	public System.Guid VersionId { get { using (StateEnterForRead()) { return base.ProtectedGetAttributeGuid(11); } } set { base.ProtectedSetAttributeWithStateHandling(11, value, true, true, true); } }
}

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class IIpiTypeFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory
{
	public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
	{
		return new IIpiTypeImplementation(obj);
	}
}
#endregion

#region Enumeration implementation for enum TypeCategoryEnum

[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
internal sealed class TypeCategoryEnumFactory : global::Siemens.Automation.ObjectFrame.Private.IEnumerationFactory
{
	public object CreateEnumeration(int value)
	{
		return (global::Siemens.Welrator.Lang.IPI.File.Model.TypeCategoryEnum)value;
	}
}

#endregion
}

#pragma warning restore 1591 // missing XML comment
