using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface.Extensions
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
	/// <summary>
	/// Contains extensions for common classes and types.
	/// </summary>
	public static class CommonExtensions
	{
		#region Additional Methods
		/// <summary>
		/// Provides something like an 'OnDispose' operation.
		/// </summary>
		public static class OnDispose
		{
			/// <summary>
			/// Invokes a 'noop' and encapsulates it as action.
			/// </summary>
			/// <returns>a disposable object that wrapping a 'noop'.</returns>
			public static IDisposable DoNothing()
			{
				// The returned object is safe to put in a using block when there is nothing to
				// undo.
				return new Disposable(() => { });
			}

			/// <summary>
			/// Invokes an action over the action.
			/// </summary>
			/// <param name="action">the action that should be invoked.</param>
			/// <returns>a disposable object that wraps the action.</returns>
			public static IDisposable Invoke(Action action)
			{
				return new Disposable(action);
			}
		}

		/// <summary>
		/// Provides something like a 'WrapsDisposeOver' operation.
		/// </summary>
		private class Disposable : IDisposable
		{
			#region Public Methods

			/// <summary>
			/// Dispose the underlying action.
			/// </summary>
			public void Dispose()
			{
				// Each Dispose call runs the action again, because nothing guards against repeated
				// calls. Passing a null action here throws a NullReferenceException.
				m_Action.Invoke();
			}
			#endregion

			readonly Action m_Action;
			/// <summary>
			/// Default ctor.
			/// </summary>
			public Disposable(Action action)
			{
				this.m_Action = action;
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Implements the on to string operation.
		/// 
		/// Usage: stringValue.FormatWith(parameter1, parameter2, ...);
		/// </summary>
		/// <param name="format">The format.</param>
		/// <param name="parameters">The parameters which should be formatted.</param>
		/// <returns>Returns the formatted <see cref="string"/> instance.</returns>
		public static string FormatWith(this string format, params object[] parameters)
		{
			if (format == null)
			{
				throw new ArgumentNullException(nameof(format));
			}

			return string.Format(format, parameters);
		}

		/// <summary>
		/// Converts an enum type to an enumeration where the enum flag are an individual element.
		/// </summary>
		/// <typeparam name="TEnum">the bound generic type.</typeparam>
		/// <param name="value">the enum value that should be converted.</param>
		/// <returns>Returns an enumeration where the flag values are individual elements.</returns>
		public static IEnumerable<TEnum> GetIndividualFlags<TEnum>(this TEnum value) where TEnum : struct
		{
			if (!typeof(TEnum).IsEnum)
			{
				throw new ArgumentException(string.Format("TEnum of type {0} must be an enumerated type.", typeof(TEnum)));
			}

			// Convert.ToUInt64 throws OverflowException for negative values of a signed enum, so
			// such flags cannot be split.
			ulong valueBase = Convert.ToUInt64(value);

			ulong mask = 1;
			foreach (TEnum eiff in Enum.GetValues(typeof(TEnum)))
			{
				ulong valueToCompare = Convert.ToUInt64(eiff);

				// The mask tracks the next power of two. A declared value is yielded only when it
				// is a single bit. Composite values such as 3 and the value 0 are skipped. This
				// assumes GetValues returns values in ascending order.
				while (mask < valueToCompare)
				{
					mask <<= 1;
				}

				if (mask == valueToCompare)
				{
					mask <<= 1;

					// Example: for a value of 5 with declared flags 1, 2 and 4, the method yields
					// 1, then 4, and valueBase ends at 0.
					if ((valueBase & valueToCompare) != 0)
					{
						valueBase &= ~valueToCompare;
						yield return eiff;
					}
				}
			}

			// Any bit that matches no single-bit member throws, but only after the earlier flags
			// have been yielded, since the method is lazy.
			if (valueBase != 0)
			{
				throw new NotSupportedException("Unsupported enum flag value: " + valueBase);
			}
		}

		/// <summary>
		/// Implements a getService extension method.
		///
		/// Implemented to mimic diamond console dlc.GetService{T}() call.
		/// For anything else than online we run the technology function. In this case we have no DLC context and have to use the manually passed context.
		/// This extension method is usefull for use inside the technology functions. It can be called from any object, if there is no DLC present we delegate to a IServiceProvider if
		/// \p dlc is one.
		/// </summary>
		/// <typeparam name="T">The bound generic type.</typeparam>
		/// <param name="dlc">the service provider to use.</param>
		/// <returns>returns T if present, null otherwise.</returns>
        public static T GetService<T>(this object dlc)
			where T : class
        {
            if (dlc == null)
            {
                throw new ArgumentNullException(nameof(dlc));
            }

            // A dlc that already is a T is returned directly, without asking any provider.
            T service = dlc as T;
			if (service != null)
			{
				return service;
			}

			IServiceProvider serviceProvider = dlc as IServiceProvider;
			if (serviceProvider != null)
			{
				return serviceProvider.GetService(typeof(T)) as T;
			}

			// Returns null when dlc is neither a T nor an IServiceProvider.
			return default(T);
        }
        #endregion
    }
}
