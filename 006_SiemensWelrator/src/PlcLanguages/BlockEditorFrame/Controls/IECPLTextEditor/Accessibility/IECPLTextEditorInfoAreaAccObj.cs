/*
 * Accessible object for one info overlay column of the editor, such as the absolute, debug or
 * comment column, that exposes one line object per row as its children. The child list is rebuilt
 * from the line tree on every child query, so it follows the current view and nothing is cached.
 * Bounds come from the overlay manager, shifted by the parent's bounds. Next and Previous ask the
 * parent for the neighbouring indexes.
 */
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Siemens.Automation.CommonServices.TextEditor.Accessibility;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
	/// <summary>
	/// Represents the info area of a text editor in IEC language
	/// </summary>
	public class IECPLTextEditorInfoAreaAccObj : AccessibleObject
	{
		#region attributes
		private readonly AccessibleObject m_Owner;
		private readonly IECPLTextEditor m_TextViewCtrl;
		private readonly string m_AreaTypeName;
		/// <summary>
		/// Index of this area among its parent's children, used by Next and Previous navigation.
		/// </summary>
		private readonly int m_ID;
		#endregion

		#region public methods
		public IECPLTextEditorInfoAreaAccObj(AccessibleObject owner, IECPLTextEditor textViewCtrl, string areaTypeName, int id)
		{
			m_Owner = owner;
			m_TextViewCtrl = textViewCtrl;
			m_AreaTypeName = areaTypeName;
			m_ID = id;
		}
		#endregion

		#region public properties
		public string AreaTypeName
		{
			get
			{
				return m_AreaTypeName;
			}
		}
		#endregion

		#region override properties
		public override Rectangle Bounds
		{
			get
			{
				// The overlay rectangle is shifted by the parent's position. For example, an
				// overlay at (10, 0) with the parent at (200, 300) gives (210, 300).
				Rectangle rect = m_TextViewCtrl.OverlayManager.GetOverlayRectByName(m_AreaTypeName);
				Rectangle parentRect = this.Parent.Bounds;
				rect.X += parentRect.X;
				rect.Y += parentRect.Y;

				return rect;
			}
		}

		public override string Description
		{
			get
			{
				StringBuilder description = new StringBuilder();

				// Area names other than these three give an empty description, and Name follows
				// the same three cases.
				switch (AreaTypeName)
				{
					case "AbsolutInfoOverlay":
					{
						description.Append("#AD.IEC:IECPLTextEditorAbsoluteInfoArea");
					}
					break;
					case "DebugOverlay":
					{
						description.Append("#AD.IEC:IECPLTextEditorDebugInfoArea");
					}
					break;
					case "CommentOverlay":
					{
						description.Append("#AD.IEC:IECPLTextEditorCommentInfoArea");
					}
					break;
				}

				return description.ToString();
			}
		}
		#endregion

		#region override methods
		public override AccessibleObject GetChild(int index)
		{
			ArrayList childList = GetChildList();

			// Out-of-range indexes, including negative ones, return null instead of throwing.
			if (index >= 0 && index < childList.Count)
			{
				return childList[index] as AccessibleObject;
			}
			return null;
		}

		public override int GetChildCount()
		{
			return GetChildList().Count;
		}

		public override AccessibleObject GetFocused()
		{
			// The caret row is used directly as the child index, and child i belongs to visible
			// row i. A caret row outside the list gives null.
			AccessibleObject retVal = GetChild(m_TextViewCtrl.CaretPositionRC.Y);
			return retVal;
		}

		public override string Name
		{
			get
			{
				StringBuilder name = new StringBuilder();

				switch (AreaTypeName)
				{
					case "AbsolutInfoOverlay":
					{
						name.Append("AbsoluteInfoArea");
					}
					break;
					case "DebugOverlay":
					{
						name.Append("DebugInfoArea");
					}
					break;
					case "CommentOverlay":
					{
						name.Append("CommentInfoArea");
					}
					break;
				}

				return name.ToString();
			}
		}

		public override AccessibleObject Navigate(AccessibleNavigation navdir)
		{
			AccessibleObject accObj = null;

			switch (navdir)
			{
				case AccessibleNavigation.FirstChild:
				{
					accObj = GetChild(0);
				}
				break;
				case AccessibleNavigation.LastChild:
				{
					// With no children this asks for index -1 and returns null. Directions not
					// handled here, such as Up or Down, also give null.
					accObj = GetChild(GetChildList().Count - 1);
				}
				break;
				case AccessibleNavigation.Next:
				{
					accObj = Parent.GetChild(m_ID + 1);
				}
				break;
				case AccessibleNavigation.Previous:
				{
					accObj = Parent.GetChild(m_ID - 1);
				}
				break;
			}

			return accObj;
		}

		public override AccessibleObject Parent
		{
			get
			{
				return m_Owner;
			}
		}

		public override AccessibleRole Role
		{
			get
			{
				return AccessibleRole.Client;
			}
		}

		public override void Select(AccessibleSelection flags)
		{
		}
		public override AccessibleStates State
		{
			get
			{
				AccessibleStates state = AccessibleStates.None;

				// The state carries only the offscreen flag from the shared editor helper.
				state |= AbstractEditorAccObj.GetOffscreenState(m_TextViewCtrl, this);

				return state;
			}
		}
		#endregion

		#region protected methods

		/// <summary>
		/// Fills an ArrayList with IECPLTextEditorInfoAreaLineAccObj objects.
		/// </summary>
		/// <param name="childList">ArrayList to fill</param>
		/// <param name="owner">Owner of the IECPLTextEditorInfoAreaLineAccObj objects</param>
		/// <param name="textViewCtrl">Text editor control</param>
		protected virtual void CreateInfoAreaLineObjects(ArrayList childList, AccessibleObject owner, IECPLTextEditor textViewCtrl)
		{
			if (textViewCtrl == null)
			{
				throw new System.ArgumentNullException("textViewCtrl");
			}

			int logLineNo = -2;
			int vLineNo = 0;

			do
			{
				// Each visible row whose logical number is above -2 gets a child, including -1
				// rows that have no logical line. The first value of -2 or lower ends the walk.
				// For example, rows 0 to 4 returning 0, 1, -1, 2, -2 yield four children with ids
				// 0 to 3.
				logLineNo = textViewCtrl.ViewLogic.PLTree.GetLogicalLineNo(vLineNo);
				if (logLineNo > -2)
				{
					childList.Add(new IECPLTextEditorInfoAreaLineAccObj(this, textViewCtrl, vLineNo, childList.Count));
				}
				++vLineNo;
			} while (logLineNo > -2);
		}
		#endregion

		#region private methods

		/// <summary>
		/// Fills an ArrayList with IECPLTextEditorInfoAreaLineAccObj objects and returns it.
		/// </summary>
		private ArrayList GetChildList()
		{
			// A new list is built on every call.
			ArrayList childList = new ArrayList();
			CreateInfoAreaLineObjects(childList, this, m_TextViewCtrl);
			return childList;
		}
		#endregion
	}
}
