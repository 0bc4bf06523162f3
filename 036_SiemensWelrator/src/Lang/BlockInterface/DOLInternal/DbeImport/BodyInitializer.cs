/*
 * Immutable value types for data block import. BodyInitializer pairs an access path with an
 * initial value, a comment, an MLC id and three HMI flags, and RequiredBlock holds a name and
 * version pair.
 */
#region Using

using System;
using MemberRoot = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberRoot;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

#endregion Using

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport
{
	public struct BodyInitializer
	{
		public BodyInitializer(AccessPath accessPath, string value, Automation.ObjectFrame.CoreTextAttribute comment, string mlcCommentId)
		{
			AccessPath = new AccessPath(accessPath);
			Value = value;
			Comment = comment;
			// This constructor sets the HMI flags to accessible, visible and writable.
			HmiAccessible = true;
			HmiReadonly = false;
			HmiVisible = true;
			MlcId = mlcCommentId;
		}

		public BodyInitializer(AccessPath accessPath, Automation.ObjectFrame.CoreTextAttribute comment, bool isHmiAccessible, bool isHmiVisible, bool isHmiReadonly, string mlcCommentId)
		{
			AccessPath = new AccessPath(accessPath);
			// This constructor carries HMI flags but no value, so Value is the empty string.
			Value = string.Empty;
			Comment = comment;
			MlcId = mlcCommentId;
			HmiAccessible = isHmiAccessible;
			HmiReadonly = isHmiReadonly;
			HmiVisible = isHmiVisible;
		}

		public AccessPath AccessPath { get; }
		public string Value { get; }
		public Automation.ObjectFrame.CoreTextAttribute Comment { get; }
		public string MlcId { get; }
		public bool HmiAccessible { get; }
		public bool HmiVisible { get; }
		public bool HmiReadonly { get; }
	}

	public struct RequiredBlock
	{
		public string Name { get; }
		public string Version { get; }

		public RequiredBlock(string name, string version)
		{
			Name = name;
			Version = version;
		}
	}
}
