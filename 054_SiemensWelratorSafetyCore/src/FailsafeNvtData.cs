/*
 * Describes one use of a named value type inside a failsafe block as an immutable record. The
 * constructor used decides which properties are set: type only, type with a value string, or a
 * named value supplying type, name and value. Type is always non-null, while FBlock is stored
 * without a check.
 */
namespace Siemens.Welrator.Safety.Core
{
	using System;

	using Siemens.Welrator.Safety.Interface;
	using Siemens.Welrator.Safety.Interface.FOM;

	using Siemens.Welrator.Hwcn.Itf;
	using Siemens.Welrator.Lang.DataType.BasicItf;
	using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
	using Siemens.Welrator.Lang.PLI.DataType.NamedValueTypes.DOLExternal;

	public class FailsafeNvtData
	{
		public string ValueName { get; }

		public string Value { get; }

		public INamedValueType Type { get; }

		public IFBlock FBlock { get; }

		/// <summary>
		/// True only for records built from an INamedValue.
		/// </summary>
		public bool HasValueName => ValueName != null;

		/// <summary>
		/// True for the value-string and INamedValue constructors, false for the type-only one.
		/// </summary>
		public bool HasValue => Value != null;

		public FailsafeNvtData(INamedValueType namedValueType, IFBlock fBlock)
		{
			this.Type = namedValueType ?? throw new ArgumentNullException(nameof(namedValueType));
			this.FBlock = fBlock;
		}

		public FailsafeNvtData(INamedValueType namedValueType, string value, IFBlock fBlock)
		{
			this.Type = namedValueType ?? throw new ArgumentNullException(nameof(namedValueType));
			this.Value = value ?? throw new ArgumentNullException(nameof(value));
			this.FBlock = fBlock;
		}

		public FailsafeNvtData(INamedValue namedValue, IFBlock fBlock)
		{
			// A null named value, a null type, a null name or a null value string each throw
			// ArgumentNullException naming namedValue.
			this.Type = namedValue?.NamedValueType ?? throw new ArgumentNullException(nameof(namedValue));
			this.ValueName = namedValue.Name ?? throw new ArgumentNullException(nameof(namedValue));
			this.Value = namedValue.Value.ValueString ?? throw new ArgumentNullException(nameof(namedValue));
			this.FBlock = fBlock;
		}
	}
}
