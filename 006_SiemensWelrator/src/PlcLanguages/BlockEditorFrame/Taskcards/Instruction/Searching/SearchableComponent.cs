/*
 * Searches a tree of components by asking each child in turn and returning the first non-empty
 * result. Down searches the children in order and Up searches them in reverse. With
 * IncludeCurrentFocus, the search starts at the first child that is active. Each later child is
 * searched from its own start (Down) or its own end (Up). Active and Focused let each node report
 * where the focus currently lies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	internal class SearchableComponent : ISearchableComponent, ISearchable
	{
		private readonly IEnumerable<ISearchableComponent> m_Components;

		/// <summary>
		/// True when this node is focused itself, or when any child reports active, checked
		/// recursively down the tree.
		/// </summary>
		public bool Active
		{
			get
			{
				if (Focused)
				{
					return true;
				}

				return m_Components.Any(component => component.Active);
			}
		}

		public virtual bool Focused
		{
			get { return false; }
		}

		public SearchableComponent()
			: this(Enumerable.Empty<ISearchableComponent>())
		{
		}

		public SearchableComponent(IEnumerable<ISearchableComponent> components)
		{
			m_Components = components;
		}

		public virtual SearchResult SearchNext(string searchText, SearchDirection direction, SearchMode mode)
		{
			// When the focus sits on this node itself and not inside a child, the whole range is
			// searched, from the first child going down or from the last child going up.
			if (mode == SearchMode.IncludeCurrentFocus && Focused)
			{
				mode = direction == SearchDirection.Down
					? SearchMode.IncludeFirstFocus
					: SearchMode.IncludeLastFocus;
			}

			var components = GetComponents(direction, mode);

			foreach (var component in components)
			{
				var result = component.SearchNext(searchText, direction, mode);
				if (result.IsEmpty == false)
				{
					return result;
				}

				// After the first child is searched, later children are searched in full, so the
				// current-focus starting point applies only once.
				mode = direction == SearchDirection.Down
					? SearchMode.IncludeFirstFocus
					: SearchMode.IncludeLastFocus;
			}

			return SearchResult.Empty;
		}

		/// <summary>
		/// Picks the children to search and their order. With children A, B, C and B active, Down
		/// with current focus gives B, C, and Up with current focus gives B, A. Down with
		/// IncludeLastFocus, and Up with IncludeFirstFocus, give no children at all.
		/// </summary>
		private IEnumerable<ISearchable> GetComponents(
			SearchDirection direction,
			SearchMode mode)
		{
			switch (direction)
			{
				case SearchDirection.Down:
					switch (mode)
					{
						case SearchMode.IncludeFirstFocus:
							return m_Components;

						case SearchMode.IncludeCurrentFocus:
							if (Active == false)
							{
								return m_Components;
							}

							return m_Components
								.SkipWhile(component => component.Active == false);

						case SearchMode.IncludeLastFocus:
							return Enumerable.Empty<ISearchable>();

						default:
							throw new ArgumentException(
								"Unknown enumeration value",
								nameof(mode));
					}

				case SearchDirection.Up:
					switch (mode)
					{
						case SearchMode.IncludeFirstFocus:
							return Enumerable.Empty<ISearchable>();

						case SearchMode.IncludeCurrentFocus:
							if (Active == false)
							{
								return m_Components.Reverse();
							}

							return m_Components.Reverse()
								.SkipWhile(component => component.Active == false);

						case SearchMode.IncludeLastFocus:
							return m_Components.Reverse();

						default:
							throw new ArgumentException(
								"Unknown enumeration value",
								nameof(mode));
					}

				default:
					throw new ArgumentException(
						"Unknown enumeration value",
						nameof(direction));
			}
		}
	}
}
