/*
 * Turns one block into a DeclarationDataInfo that holds its name, namespace flag, block class and
 * object id. The data comes either from a row of a value query or directly from a block core
 * object. Both paths reject incomplete data the same way: a block class of 0, or a missing name,
 * namespace flag or id, throws InvalidOperationException. The private Read helpers convert single
 * query values and throw on null.
 */
using System;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.Blocks.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider {

	internal class ResultValueReader : IResultValueReader {
		
		#region Constants

		/// <summary>
		/// These are the result column names a query row is matched against, and each value's
		/// IResultInfo.Name must equal one of these four strings.
		/// </summary>
		private const string s_NamespaceResultInfo = "Siemens.Automation.DomainModel.INamespaceElementAttributes.HasNamespace";
		
		private const string s_NameResultInfo = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
		
		private const string s_BlockClassResultInfo = "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockSourceData.BlockType";

		private const string s_CoreObjectIdResultInfo = "ObjectIdReference";

		#endregion
		
		#region Implementation of IResultValueReader

		DeclarationDataInfo IResultValueReader.ReadValue(IResultReader reader) {
			if (reader == null) {
				throw new ArgumentNullException("reader");
			}
			string name = null;
			bool? hasNamespace = null;
			// 0 marks a block class that has not been read, and it is checked after the loop.
			BlockClass blockClass = 0;
			string coreObjectId = null;
			// Columns may come in any order, because each one is routed by its name; an unknown
			// column aborts the whole row.
			for (var valueIndex = 0; valueIndex < reader.ValueCount; valueIndex++) {
				IResultInfo resultInfo = reader.ValueInfo(valueIndex);
				object value = reader[valueIndex];
				switch (resultInfo.Name) {
					case (s_NamespaceResultInfo):
						hasNamespace = ReadHasNamespaceAttribute(value);
						break;
					case (s_NameResultInfo):
						name = ReadFullyQualifiedName(value);
						break;
					case (s_BlockClassResultInfo):
						blockClass = ReadBlockClass(value);
						break;
					case (s_CoreObjectIdResultInfo):
						coreObjectId = ReadObjectId(value);
						break;
					default:
						throw new System.InvalidOperationException("Unhandled query expression result value!");
				}
			}
			// A column that never appeared leaves its variable at null or 0, so a row that lacks
			// any of the four values is rejected here.
			if (blockClass == 0 || name == null || hasNamespace == null || coreObjectId == null) {
				throw new System.InvalidOperationException("Invalid query expression result value(s)!");
			}
			return new DeclarationDataInfo(name, hasNamespace.Value, blockClass, coreObjectId);
		}
		
		DeclarationDataInfo IResultValueReader.ReadValue(ICoreObject block) {
			if (block == null) {
				throw new ArgumentNullException("block");
			}
			var name = block.GetName();
			var namespaceElementAttributes = block.GetAttributeSet<INamespaceElementAttributes>();
			// A missing INamespaceElementAttributes set leaves hasNamespace null, which the check
			// below rejects.
			var hasNamespace = namespaceElementAttributes?.HasNamespace;
			var blockClass = (BlockClass) 0;
			var sourceData = block.GetAttributeSet<IGeneralBlockSourceData>();
			// Without IGeneralBlockSourceData the block class stays 0, so the block is rejected.
			if (sourceData != null) {
				blockClass = sourceData.BlockType.ToBlockClass();
			}
			var coreObjectId = block.Id.ToString();
			if (blockClass == 0 || name == null || hasNamespace == null || coreObjectId == null) {
				throw new System.InvalidOperationException("Invalid core object attribute value(s)!");
			}
			return new DeclarationDataInfo(name, hasNamespace.Value, blockClass, coreObjectId);
		}

		#endregion

		#region Private methods

		private string ReadFullyQualifiedName(object value) {
			if (value == null) {
				throw new System.ArgumentNullException("value");
			}
			return value.ToString();
		}
		
		private bool ReadHasNamespaceAttribute(object value) {
			if (value == null) {
				throw new System.ArgumentNullException("value");
			}
			// Boolean.Parse accepts only "true" or "false" in any letter case; any other text
			// throws FormatException.
			return System.Boolean.Parse(value.ToString());
		}

		private BlockClass ReadBlockClass(object value) {
			if (value == null) {
				throw new System.ArgumentNullException("value");
			}
			// The value must be a CoreEnum. Its string value is parsed against the BlockClass
			// names ignoring case, and text that matches no member throws ArgumentException.
			return (BlockClass) System.Enum.Parse(typeof(BlockClass), ((CoreEnum) value).GetValue(), true);
		}

		private string ReadObjectId(object value) {
			if (value == null) {
				throw new System.ArgumentNullException("value");
			}
			return value.ToString();
		}
		#endregion
	}
}
