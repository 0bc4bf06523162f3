/*
 * Creates navigators that point at one member property inside a block's interface. Goto builds an
 * edit-object command through CreateGotoCommand.ToMember and runs it with the working context's
 * command processor. CanGoto only checks that the block is not deleted, and LocationText builds a
 * display text and caches it.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Definitions;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	public static class CreateLocationNavigator
	{
		public static ILocationNavigator ToMember(ICoreObject iecplObject, MemberID memberID, MemberProperty memberProperty)
		{
			return new DefaultLocationNavigator(iecplObject, memberID, memberProperty);
		}

		sealed class DefaultLocationNavigator : ILocationNavigatorInternal
		{
			readonly ICoreObject m_Block;
			readonly MemberID m_Mid;
			readonly MemberProperty m_Property;
			MultiLanguageString m_LocationText;

			public DefaultLocationNavigator(
				ICoreObject block, MemberID mid, MemberProperty property)
			{
				if (block == null)
					throw new ArgumentNullException("block");

				m_Block = block;
				m_Mid = mid;
				m_Property = property;
			}

			/// <summary>
			/// Every navigator reports equality with any object.
			/// </summary>
			int IComparable.CompareTo(object obj)
			{
				return 0;
			}

			void ILocationNavigator.Goto(IWorkingContext wc, IMessageCell message)
			{
				// Without a working context nothing happens; the message argument is not used.
				if (wc == null) return;
				var cmd = CreateGotoCommand.ToMember(wc, m_Block, m_Mid, m_Property);
				var commandProcessor = WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(wc);
				commandProcessor.Execute(cmd);
			}

			bool ILocationNavigator.CanGoto(IWorkingContext workingContext)
			{
				// The constructor rejects a null block, so the result depends on IsDeleted.
				return m_Block != null && !m_Block.IsDeleted;
			}

			MultiLanguageString ILocationNavigator.LocationText
			{
				get
				{
					// The text is cached only once it is built; when the block's IECPL object is
					// not found the default text is returned without caching, so a later read
					// tries again.
					if (m_LocationText == null)
					{
						var piBlock = IecplUtilities.GetIECPLObject(m_Block);
						if (piBlock == null)
						{
							// In case we couldn't check the object we return the default
							// message silently, re-throwing an exception here would not be user friendly
							return Definitions.Feedback.DefaultLocationText;
						}

						var type = piBlock.Blocktype;
						// Any property other than None gives a generic text, ClassLocationText for
						// F_library_type blocks and DefaultLocationText otherwise; only None
						// builds a heading with the block name.
						if (m_Property != MemberProperty.None)
						{
							m_LocationText = type == Lang.Types.DOLExternal.TypeSystem.BlockClass.F_library_type
																	 ? Definitions.Feedback.ClassLocationText
							                 : Definitions.Feedback.DefaultLocationText;
						}
						else
						{
							// Appends the block number to the block class name, except for
							// F_SLib_depent_type, where appending null leaves the class name
							// alone; a class named X with number 3 gives X3.
							var blockType = type + (type == Lang.Types.DOLExternal.TypeSystem.BlockClass.F_SLib_depent_type ? null : piBlock.Number.ToString());
							m_LocationText = new MultiLanguageString("HeadingBlockLocationText",
								"Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService",
								new object[] { piBlock.Name, blockType });
						}
					}
					return m_LocationText;
				}
			}

			/// <summary>
			/// Subscriptions are discarded, so Changed never fires.
			/// </summary>
			event EventHandler ILocationNavigator.Changed { add { } remove { } }

			public MemberID MemberID { get { return m_Mid; } }
			public MemberProperty MemberProperty { get { return m_Property; } }
		}
	}
}
