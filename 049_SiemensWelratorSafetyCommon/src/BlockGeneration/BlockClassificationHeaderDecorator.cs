/*
 * Carries a block's classification through block creation by hiding it in the header name.
 * DecorateInitialValues appends a fixed marker and the identity's role, origin, group and block
 * name, separated by semicolons, to the HeaderName entry of the initial values used for creation.
 * TryUndecorateInitialValues later finds the marker in the created object's header name, decodes
 * the four fields into an FBlockIdentity and writes the header name back without the suffix.
 * Undecorating removes the marker, so a second call on the same object returns false.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class BlockClassificationHeaderDecorator : IBlockClassificationHeaderDecorator
	{
		private const string DecorationField = "HeaderName";

		private const string DecorationIdentifier = "@Safety-Temporary-Information@ShouldBeVisibleOnlyDuringBlockCreation@Rentenix.Simatic.Safety.Common.BlockGeneration.BlockClassificationHeaderDecorator=";

		/// <summary>
		/// Facade through which the header of a core object's IECPL object is read and rewritten.
		/// </summary>
		private readonly IIecplInfoPublicFacade m_IecplInfoFacade;

		public BlockClassificationHeaderDecorator(IIecplInfoPublicFacade iecplInfoFacade)
		{
			m_IecplInfoFacade = iecplInfoFacade;
		}

		public void DecorateInitialValues(NameObjectCollection initialValues, FBlockIdentity identity)
		{
			// A missing HeaderName entry counts as an empty string, so the decorated value is then
			// just the marker and the coded identity.
			string initialValue = GetInitialValue("HeaderName", initialValues);
			// Undecorating splits at the first marker, so a doubly decorated value would leave
			// more than four fields after it; the call is refused instead.
			if (initialValue.Contains("@Safety-Temporary-Information@ShouldBeVisibleOnlyDuringBlockCreation@Rentenix.Simatic.Safety.Common.BlockGeneration.BlockClassificationHeaderDecorator="))
			{
				throw new InvalidOperationException("initialValues are already decorated.");
			}
			initialValues["HeaderName"] = initialValue + "@Safety-Temporary-Information@ShouldBeVisibleOnlyDuringBlockCreation@Rentenix.Simatic.Safety.Common.BlockGeneration.BlockClassificationHeaderDecorator=" + CodeBlockIdentity(identity);
		}

		public bool TryUndecorateInitialValues(ICoreObject coreObject, out FBlockIdentity identity)
		{
			identity = null;
			string headerName = GetHeaderName(coreObject);
			// A null header name gives -1, so the method returns false and identity stays null.
			int markerIndex = headerName?.IndexOf("@Safety-Temporary-Information@ShouldBeVisibleOnlyDuringBlockCreation@Rentenix.Simatic.Safety.Common.BlockGeneration.BlockClassificationHeaderDecorator=", StringComparison.InvariantCulture) ?? (-1);
			if (markerIndex >= 0)
			{
				// Example: "Main" + marker + "A;B;C;D" gives markerIndex 4 and codedData
				// "A;B;C;D", and the header is reset to "Main".
				string codedData = headerName.Substring(markerIndex + "@Safety-Temporary-Information@ShouldBeVisibleOnlyDuringBlockCreation@Rentenix.Simatic.Safety.Common.BlockGeneration.BlockClassificationHeaderDecorator=".Length);
				// Decoding runs before the header is rewritten, so if it throws the object keeps
				// its decorated header.
				identity = DecodeIdentity(codedData);
				SetHeaderName(coreObject, headerName.Substring(0, markerIndex));
				return true;
			}
			return false;
		}

		private string CodeBlockIdentity(FBlockIdentity identity)
		{
			// Enum values are written by their ToString names, and DecodeIdentity parses them back
			// in this same field order.
			return $"{identity.Role};{identity.Origin};{identity.Group};{identity.BlockName}";
		}

		private FBlockIdentity DecodeIdentity(string codedData)
		{
			string[] fields = codedData.Split(';');
			// Exactly four fields are required; any extra semicolon after the marker makes
			// decoding fail.
			if (fields.Length != 4)
			{
				throw new InvalidOperationException("Can not decode identity: " + codedData);
			}
			BlockMainRole role = Parse<BlockMainRole>(fields[0]);
			BlockOrigin origin = Parse<BlockOrigin>(fields[1]);
			BlockGroup group = Parse<BlockGroup>(fields[2]);
			BlockName blockName = Parse<BlockName>(fields[3]);
			return new FBlockIdentity(role, origin, group, blockName);
		}

		private T Parse<T>(string value)
		{
			// Enum.Parse throws when the text names no member of T, so an altered suffix ends in
			// an exception rather than a default identity.
			return (T)Enum.Parse(typeof(T), value);
		}

		private string GetInitialValue(string decorationField, NameObjectCollection initialValues)
		{
			object initialValue = initialValues[decorationField] ?? "";
			return initialValue.ToString();
		}

		private string GetHeaderName(ICoreObject coreObject)
		{
			return m_IecplInfoFacade.GetIECPLObject(coreObject).Header.HeaderName;
		}

		private void SetHeaderName(ICoreObject coreObject, string value)
		{
			m_IecplInfoFacade.GetIECPLObject(coreObject).Header.SetHeaderName(value);
		}
	}
}
