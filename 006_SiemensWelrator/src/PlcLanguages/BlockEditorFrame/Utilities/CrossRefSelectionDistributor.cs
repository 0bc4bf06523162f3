/*
 * Republishes another provider's selection as browsable elements for cross-reference search. The
 * constructor subscribes to the wrapped provider's SelectionChanged, and Dispose(true) removes
 * that handler. On each change, the primary selection and every selected component are turned into
 * idents by the first strategy that accepts them. The idents are deduplicated by RefId, deleted
 * ones are dropped, and the rest are mapped through the resolver, deduplicated again and
 * published. The compile-unit strategy returns all idents of a network, and the default strategy
 * returns the single IIdent a selection serves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
	/// <summary>
	/// Define a selection provider for cross reference search
	///  Listen on selection changes in editors
	///  Resolve selection and fetch ident on current selection : selection must adapt IIdent !
	///  Open crossref search : on selection changes
	/// </summary>
	internal sealed class CrossRefSelectionDistributor : LocalSelectionProvider
	{
		private readonly ILocalSelectionProvider m_LocalSelectionProvider;
		private readonly Func<IIdent, IBrowsable> m_BrowsableResolver;
		private readonly IIdentFetchStrategy[] m_IdentFetchStrategies;

		/// <summary>
		/// Provide an IdentFetchStrategy for <see cref="ICompileUnit"/>.
		/// </summary>
		public static IIdentFetchStrategy GetIdentStrategyForCompileUnit(ICompileUnitCollection compileUnitCollection, IIdentManagerExternal identManager)
		{
			return new CompileUnitIdentFetchStrategy(compileUnitCollection, identManager);
		}

		/// <summary>
		/// Provide the Default IdentFetchStrategy.
		/// Used as a fallback in the UI.
		/// </summary>
		public static IIdentFetchStrategy GetDefaultIdentStrategy()
		{
			return new DefaultIdentFetchStrategy();
		}

		/// <summary>
		/// The order of the strategies is their priority; a null array becomes empty, so every
		/// selection then yields no idents.
		/// </summary>
		public CrossRefSelectionDistributor(ILocalSelectionProvider localSelectionProvider, Func<IIdent, IBrowsable> browsableResolver, params IIdentFetchStrategy[] identFetchStrategies)
		{
			if(localSelectionProvider == null) {
				throw new ArgumentNullException(nameof(localSelectionProvider));
			}

			if(browsableResolver == null) {
				throw new ArgumentNullException(nameof(browsableResolver));
			}

			m_LocalSelectionProvider = localSelectionProvider;
			m_BrowsableResolver = browsableResolver;
			m_IdentFetchStrategies = identFetchStrategies ?? new IIdentFetchStrategy[0];

			// This handler must be removed in Dispose, or the wrapped provider keeps calling this
			// instance.
			m_LocalSelectionProvider.SelectionChanged += OnSelectionChanged;
		}

		public override object WorkedOnObject => m_LocalSelectionProvider.WorkedOnObject;

		protected override void Dispose(bool disposing)
		{
			if(disposing) {
				m_LocalSelectionProvider.SelectionChanged -= OnSelectionChanged;
			}

			base.Dispose(disposing);
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			var workedOnObject = m_LocalSelectionProvider.WorkedOnObject as ICoreObject;
			// While the worked-on core object is deleted or being deleted, the published selection
			// is left as it was.
			if(workedOnObject != null && (workedOnObject.IsDeleted || workedOnObject.IsDeleting)) {
				return;
			}

			var primarySelection = m_LocalSelectionProvider.PrimarySelection;
			var selectedComponents = m_LocalSelectionProvider.GetSelectedComponents().OfType<object>();
			// Primary-selection idents come first, and DistinctBy keeps the first of each RefId,
			// so primary A,B plus components B,C gives A,B,C.
			var idents =
				GetIdents(primarySelection)
				.Concat(selectedComponents.SelectMany(GetIdents))
				.DistinctBy(a => a.RefId)
				.Where(a => !a.IsDeleted);

			// Two idents can resolve to the same browsable element, so the results are
			// deduplicated again.
			var browsableElements = idents.Select(m_BrowsableResolver).Distinct();

			// ToList runs the whole lazy chain once, here, before the list is published.
			SetSelectedComponents(browsableElements.ToList());
		}

		private IEnumerable<IIdent> GetIdents(object selection)
		{
			// The first strategy that returns true wins, even with an empty result; null
			// strategies are skipped.
			foreach(var strategy in m_IdentFetchStrategies) {
				if(strategy != null && strategy.TryGetIdents(selection, out var idents)) {
					return idents;
				}
			}

			return Enumerable.Empty<IIdent>();
		}

		internal interface IIdentFetchStrategy
		{
			/// <summary>
			/// Returns true and sets idents only when the strategy handles this kind of selection;
			/// false lets the next strategy try.
			/// </summary>
			bool TryGetIdents(object selection, out IEnumerable<IIdent> idents);
		}

		private class CompileUnitIdentFetchStrategy : IIdentFetchStrategy
		{
			private readonly ICompileUnitCollection m_CompileUnitCollection;
			private readonly IIdentManagerExternal m_IdentManager;

			public CompileUnitIdentFetchStrategy(ICompileUnitCollection compileUnitCollection, IIdentManagerExternal identManager)
			{
				if(compileUnitCollection == null) {
					throw new ArgumentNullException(nameof(compileUnitCollection));
				}

				if(identManager == null) {
					throw new ArgumentNullException(nameof(identManager));
				}

				m_CompileUnitCollection = compileUnitCollection;
				m_IdentManager = identManager;
			}

			public bool TryGetIdents(object selection, out IEnumerable<IIdent> idents)
			{
				idents = Enumerable.Empty<IIdent>();

				ICompileUnit compileUnit;
				var coreObject = selection as ICoreObject;
				if(coreObject != null) {
					// A core object is looked up in the compile-unit collection; any other
					// selection is asked for its ICompileUnit service.
					compileUnit = m_CompileUnitCollection[coreObject];
				} else {
					compileUnit = (selection as IServiceProvider)?.GetService<ICompileUnit>();
				}

				if(compileUnit == null) {
					return false;
				}

				// Takes all idents the ident manager lists for the unit's network, keeping only
				// IIdent values without duplicates.
				idents = m_IdentManager.GetIdentsOfNetwork(compileUnit.RefID).OfType<IIdent>().Distinct();

				return true;
			}
		}

		private class DefaultIdentFetchStrategy : IIdentFetchStrategy
		{
			public bool TryGetIdents(object selection, out IEnumerable<IIdent> idents)
			{
				// The out value must be set before the early returns, so it starts as an empty
				// sequence.
				idents = Enumerable.Empty<IIdent>();

				var serviceProvider = selection as IServiceProvider;
				if(serviceProvider == null) {
					return false;
				}

				var singleIdent = serviceProvider.GetService<IIdent>();
				if(singleIdent == null) {
					return false;
				}

				idents = new[] { singleIdent };

				return true;
			}
		}
	}
}
