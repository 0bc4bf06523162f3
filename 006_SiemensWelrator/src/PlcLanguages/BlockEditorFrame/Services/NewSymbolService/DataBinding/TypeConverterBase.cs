/*
 * Adapts a typed string conversion to the System.ComponentModel TypeConverter contract. The public
 * overrides are sealed and route string conversions and standard-value requests to the protected
 * members that each subclass fills in. Only string is accepted as a source or target type, and
 * standard values are off unless a subclass turns them on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	internal abstract class TypeConverterBase<T> : TypeConverter
	{
		private readonly NewSymbolObject m_NewSymbolObject;

		#region Abstract

		protected abstract T ConvertFrom(string value);
		protected abstract string ConvertTo(T value);

		#endregion

		#region Constructors
		protected TypeConverterBase(NewSymbolObject newSymbolObject)
		{
			// Every conversion reads NewSymbolObject, so it is required at construction.
			if (newSymbolObject == null)
				throw new ArgumentNullException("newSymbolObject");

			m_NewSymbolObject = newSymbolObject;
		}
		#endregion

		#region Properties

		protected NewSymbolObject NewSymbolObject
		{ get { return m_NewSymbolObject; } }

		#endregion

		#region TypeConverter overrides (sealed)

		public sealed override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public sealed override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string);
		}

		public sealed override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var sValue = value as string;
			if (sValue != null)
			{
				return ConvertFrom(sValue);
			}

			// Non-string input falls through to the base TypeConverter, which throws
			// NotSupportedException.
			return base.ConvertFrom(context, culture, value);
		}

		public sealed override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// value is cast to T without a type check, so a value of another type throws
				// InvalidCastException.
				return ConvertTo((T)value);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public sealed override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return GetStandardValuesSupportedInternal();
		}

		public sealed override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			IEnumerable<T> standardValues = GetStandardValuesInternal();
			if (standardValues == null)
			{
				// A null list from the subclass is passed on as null, not as an empty collection.
				return null;
			}

			// ToArray takes a snapshot, so later changes to the source sequence do not alter the
			// returned collection.
			return new StandardValuesCollection(standardValues.ToArray());
		}

		protected virtual bool GetStandardValuesSupportedInternal()
		{
			return false;
		}

		protected virtual IEnumerable<T> GetStandardValuesInternal()
		{
			return null;
		}

		#endregion
	}
}
