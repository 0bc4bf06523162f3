using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	/// <summary>
	/// A map which maps interface values to their <see cref="ITempBSignatureAssignerDescription"/>'s.
	/// </summary>
	internal class VariableToBSignatureAssignerDescriptionMap : IVariableToBSignatureAssignerDescriptionMap
	{
		private ITempBSignatureAssignerDescription m_MacroCacheBSignatureAssignerDescription;
		private readonly ICodedTreeFactory m_CodedTreeFactory;
		private readonly Dictionary<IInterfaceValue, ITempBSignatureAssignerDescription> m_DescriptionMap;

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableToBSignatureAssignerDescriptionMap"/> class.
		/// </summary>
		/// <param name="codedTreeFactory">
		/// The factory which creates new descriptions.
		/// </param>
		public VariableToBSignatureAssignerDescriptionMap(ICodedTreeFactory codedTreeFactory)
		{
			if (codedTreeFactory == null)
			{
				throw new System.ArgumentNullException("codedTreeFactory");
			}
			m_CodedTreeFactory = codedTreeFactory;
			// Keys are compared ignoring type, so the same variable seen with different types maps
			// to one description.
			m_DescriptionMap = new Dictionary<IInterfaceValue, ITempBSignatureAssignerDescription>(ValueEqualityComparer.InterfaceValueWithoutType);
		}

		/// <summary>
		/// Resets the map.
		/// </summary>
		public void Reset()
		{
			m_DescriptionMap.Clear();
			// A fresh cache description each reset; until Reset is first called,
			// GetCacheDescription returns null.
			m_MacroCacheBSignatureAssignerDescription = m_CodedTreeFactory.CreateMacroCacheBSignatureAssignerDescription();
		}

		/// <summary>
		/// Adds a new description to the map.
		/// </summary>
		/// <param name="variable">
		/// The variable the description is connected to.
		/// </param>
		/// <param name="description">
		/// The description.
		/// </param>
		public void AddDescription(IInterfaceValue variable, ITempBSignatureAssignerDescription description)
		{
			// Throws if the variable already has a description.
			m_DescriptionMap.Add(variable, description);
		}

		/// <summary>
		/// Gets the description for the current macro cache.
		/// </summary>
		/// <returns>
		/// The description.
		/// </returns>
		public ITempBSignatureAssignerDescription GetCacheDescription()
		{
			return m_MacroCacheBSignatureAssignerDescription;
		}

		/// <summary>
		/// Gets the description for the given variable.
		/// </summary>
		/// <remarks>
		/// If no description for the variable is available a new description is created.
		/// </remarks>
		/// <param name="variable">
		/// The variable to get the description of.
		/// </param>
		/// <returns>
		/// The description.
		/// </returns>
		public ITempBSignatureAssignerDescription GetOrCreateDescription(IInterfaceValue variable)
		{
			if (!m_DescriptionMap.TryGetValue(variable, out var assignerDescription))
			{
				assignerDescription = m_CodedTreeFactory.CreatePureTempBSignatureAssignerDescription(variable);
				m_DescriptionMap.Add(variable, assignerDescription);
			}
			return assignerDescription;
		}
	}
}
