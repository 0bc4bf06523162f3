/*
 * Provides a value object that implements ISplSwType from a type class, a number and a name,
 * together with a factory that hands such objects out. Equals compares Name with an
 * invariant-culture, case-sensitive comparison, then Rid, then TypeClass. GetHashCode mixes the
 * same three values. The factory is reached through one lazily created shared instance and keeps
 * no cache.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Messages;
using Siemens.Welrator.Lang.Toolbox.IxsaLor;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.Lang.API.TypeSystem
{

	internal sealed class SplTypeCompatibilityWrapper : ISplSwType
	{
		readonly string m_Name;
		readonly uint m_Number;
		readonly TypeClass m_TypeClass;

		internal SplTypeCompatibilityWrapper(TypeClass typeClass, uint number, string name)
		{
			m_Number = number;
			m_Name = name;
			m_TypeClass = typeClass;
		}

		public string Name { get { return m_Name; } }

		public TypeClass TypeClass { get { return m_TypeClass; } }

		/// <summary>
		/// Rid returns the number that was passed to the constructor.
		/// </summary>
		public uint Rid { get { return m_Number; } }

		public override bool Equals(object obj)
		{
			ISplSwType type = obj as ISplSwType;
			if (type == null)
			{
				return false;
			}

			// Delegates to the typed overload, so a wrapper can equal any ISplSwType
			// implementation, not only this class.
			return this.Equals(type);
		}

		public bool Equals(ISplSwType type)
		{
			if (type == null)
			{
				return false;
			}

			if (String.Equals(type.Name, this.Name, StringComparison.InvariantCulture) == false)
			{
				return false;
			}

			if (type.Rid != this.Rid)
			{
				return false;
			}

			if (type.TypeClass != this.TypeClass)
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			int hash = 17;

			// Uses the usual 17/23 multiply-add mix; for example, hash = ((17*23 +
			// h(TypeClass))*23 + h(Name))*23 + h(Rid).
			hash = hash * 23 + this.TypeClass.GetHashCode();
			// A null Name is skipped rather than dereferenced, so a nameless wrapper hashes on
			// TypeClass and Rid alone.
			if (this.Name != null)
			{
				hash = hash * 23 + this.Name.GetHashCode();
			}
			hash = hash * 23 + this.Rid.GetHashCode();

			return hash;
		}

	}

	internal class SplTypeCompatibilityWrapperFactory : ISplTypeCompatibilityWrapperFactory
	{
		//singleton holder
		private static ISplTypeCompatibilityWrapperFactory s_Factory;

		private SplTypeCompatibilityWrapperFactory()
		{
		}

		public static ISplTypeCompatibilityWrapperFactory Instance
		{
			get
			{
				// The single factory is created on the first read of Instance and returned on
				// every later read.
				if (s_Factory == null)
				{
					s_Factory = new SplTypeCompatibilityWrapperFactory();
				}
				return s_Factory;
			}
		}

		/// <summary>
		/// Builds a new wrapper on every call, so two calls with the same arguments give distinct
		/// objects that compare equal.
		/// </summary>
		public ISplSwType CreateType(TypeClass type, uint number, string name)
		{
			return new SplTypeCompatibilityWrapper(type, number, name);
		}
	}

}
