/*
 * Base for member DTOs that pairs a required compile-interface member with a lazily resolved
 * runtime group. The member lives in a PropertyStore created through CreateStore. The runtime
 * group is looked up by the derived class's TryGetRuntimegroup on first read and cached in a
 * field. Derived classes supply the required property list, which this class passes through
 * unchanged as GetRequiredProperties.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Compiler.BlockSupply
{
	/// <summary>
	/// The self-referencing constraint with new() requires each derived class to have a public
	/// parameterless constructor.
	/// </summary>
	internal abstract class MemberDtoBase<T> : DtoBase<T>
		where T: MemberDtoBase<T>, new()
	{
		private readonly PropertyStore<ICompileInterfaceMember> m_DataMember;
        private IFRuntimegroup m_Runtimegroup;

        protected MemberDtoBase()
		{
			m_DataMember = CreateStore<ICompileInterfaceMember>(nameof(DataMember));
        }

        protected abstract IEnumerable<IPropertyStore> GetMemberDtoProperties();

		private bool HasDataMember => m_DataMember.Value != null;

		public ICompileInterfaceMember DataMember
		{
			get
			{
				// Reading DataMember before it is set throws instead of returning null.
				if (!HasDataMember)
				{
					throw new InvalidOperationException($"This store has no {nameof(DataMember)}, call {nameof(HasDataMember)} before accessing {nameof(DataMember)}");
				}
				return m_DataMember.Value;
			}

			set => m_DataMember.Value = value;
        }

        protected abstract bool TryGetRuntimegroup(out IFRuntimegroup runtimegroup);

        private bool HasRuntimegroup
        {
            get
            {
                if (m_Runtimegroup != null)
                {
                    return true;
                }
                // The out argument writes straight into the cache field, so a failed lookup that
                // leaves it null is retried on the next read.
                return TryGetRuntimegroup(out m_Runtimegroup);
            }
        }

        public IFRuntimegroup Runtimegroup
        {
            get
            {
               if (!HasRuntimegroup)
               {
                   throw new FailsafeException("This MemberDtoBase has no runtimegroup");
                }
                return m_Runtimegroup;
            }
        }

        protected sealed override IEnumerable<IPropertyStore> GetRequiredProperties()
		{
			// Sealed so every derived class states its required stores only through
			// GetMemberDtoProperties; m_DataMember is not added here.
			return GetMemberDtoProperties();
		}
	}
}
