namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;

#endregion

	/// <summary>
	/// Base for user controls allowing to be customized by attribues. Any instance of
	/// this class keeps track about its children for decoration. Within the
	/// Dispose call the references to children will be freed too.
	/// </summary>
	[ToolboxBitmap( typeof( System.Windows.Forms.UserControl ) )]
	public class UserControl : System.Windows.Forms.UserControl, IDecorator, IAutotestSupport
	{
		private bool		panWindow;
		private TestInfoHolder		testInfoHolder = new TestInfoHolder();

		/// <summary>
		/// An instance supporting composite decorator types (for example a caption
		/// and within one of its sides auto hiding or a synchronization marker). For the sake
		/// of simplicity the interface to this instance is wrapped by the both decoration
		/// property accessors (decoration type and decoration attributes).
		/// </summary>
		protected DecoratorHost		decoratorHost;
		/// <summary>
		/// Local access on decorator type to avoid a conversion within the paint event.
		/// </summary>
		protected DecoratorType		decoratorType;
		/// <summary>
		/// Local access on decorator attributes to avoid a conversion within the paint event.
		/// </summary>
		protected DecoratorStyle	decoratorStyle;
		/// <summary>
		/// Width of an additional border in the background color
		/// of the control inside the decorator (if any).
		/// </summary>
		private int					decoratorSpacing;

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public UserControl()
		{
			decoratorHost	  = new DecoratorHost();
			decoratorType	  = DecoratorType.None;
			decoratorStyle	  = DecoratorStyle.Auto;
			decoratorSpacing  = 0;
		}

		/// <summary>
		/// If true, window panning is enabled. This allows to set the focus position of an
		/// auto-scolling window via API.
		/// </summary>
		[DefaultValue(false)]
		public bool PanningWindow
		{
			get
			{
				return panWindow;
			}
			set
			{
				panWindow = value;
			}
		}

		/// <summary>
		/// Sets the focus to a child control of this instance or to any child, recursively. 
		/// </summary>
		/// <param name="name">Name of the child control to be focused.</param>
		public void FocusChildControl( string name )
		{
			// Only the first match in depth-first order receives the focus; when no child has the
			// name, nothing happens and no error is raised.
			FocusChildControl( Controls, name );
		}

		/// <summary>
		/// Setter for auto test info member variable
		/// </summary>
		/// <param name="info">text of the autotest info tooltip</param>
		public void SetAutotestInfo( string info )
		{
			if( null != testInfoHolder )
				testInfoHolder.TestInfoText = info;
		}
		/// <summary>
		/// Setter for auto test id member variable
		/// </summary>
		/// <param name="id">autotest id</param>
		public void SetAutotestId( string id )
		{
			if( null != testInfoHolder )
				testInfoHolder.AutotestId = id;
		}

		/// <summary>
		/// Gets/sets the type of the decoration to be used for the entire instance.
		/// </summary>
		[Category( "Decorator" ),
		 Description( "Specify the type of the decoration to be used. The decoration type specifies mainly the location of the decoration (inside/outside)." ),
		 DefaultValue( DecoratorType.None )]
		public virtual DecoratorType DecorationType
		{
			get
			{
				return decoratorType;
			}
			set
			{
				// Derived controls may override SetDecorationType to replace the requested type;
				// the field stores the resolved value, not the request.
				decoratorType = SetDecorationType( value );
			}
		}

		/// <summary>
		/// Gets/sets the style attribute of the decorator to be used for this instance.
		/// </summary>
		[Category( "Decorator" ),
		 Description( "Specify the decoration style to be used for this control." ),
		 DefaultValue( DecoratorStyle.Auto )]
		public virtual DecoratorStyle DecorationStyle
		{
			get
			{
				return decoratorStyle;
			}
			set
			{
				// The stored style is whatever SetDecorationStyle returns, so the getter may give
				// back a different value than was set.
				decoratorStyle = SetDecorationStyle( value );
			}
		}

		/// <summary>
		/// Gets/sets the spacing within the decorator.
		/// </summary>
		[Category( "Decorator" ),
		 Description( "Specify the width of an additional border in the background color of the control " +
					  "in between the control and the decorator." ),
		 DefaultValue( 0 )]
		public virtual int DecorationSpacing
		{
			get
			{
				return decoratorSpacing;
			}
			set
			{
				decoratorSpacing = value;
			}
		}

		/// <summary>
		/// Determines the decoration type. This allows for some controls to force a different type.
		/// </summary>
		/// <param name="newValue">requested decorator type</param>
		/// <returns>resolved decorator type</returns>
		protected virtual DecoratorType SetDecorationType( DecoratorType newValue )
		{
			return newValue;
		}

		/// <summary>
		/// Determines the decoration atyle. This allows for some controls to force a different style.
		/// </summary>
		/// <param name="newValue">requested decorator style</param>
		/// <returns>resolved decorator style</returns>
		protected virtual DecoratorStyle SetDecorationStyle( DecoratorStyle newValue )
		{
			return newValue;
		}

		/// <summary>
		/// Dispose function. This call disposes the childcontrol collection and data members.
		/// </summary>
		protected override void Dispose( bool fDisposing )
		{
			if ( fDisposing )
			{
				if ( null != decoratorHost )
				{
					// The host is cleared and set to null before the base dispose runs, because
					// the base dispose removes child controls; the null checks in OnControlRemoved
					// and in the paint handlers then skip the host.
					decoratorHost.Clear();
					decoratorHost = null;
				}
			}

			base.Dispose(fDisposing);
		}
		/// <summary>
		/// Add a control (to the childcontrol collection).
		/// </summary>
		protected override void OnControlAdded( ControlEventArgs e )
		{
			base.OnControlAdded( e );

			if ( null != decoratorHost )
			{
				// Every child added after construction is registered with the host, which keeps
				// the host's children in step with the Controls collection.
				decoratorHost.Add( e.Control );
			}
		}

		/// <summary>
		/// Remove a control (from the childcontrol collection).
		/// </summary>
		protected override void OnControlRemoved( ControlEventArgs e )		
		{
			// The child is removed from the decorator host before the base raises ControlRemoved,
			// so handlers of that event no longer find it among the decorated children.
			if ( null != decoratorHost )
			{
				decoratorHost.Remove( e.Control );
			}
			
			base.OnControlRemoved(e);
		}

		/// <summary>
		/// The user control is a decorator host. Accordingly, the decorators need to be 'painted'.
		/// </summary>
		/// <param name="pe">painting arguments</param>
		protected override void OnPaint( PaintEventArgs pe )
		{
			base.OnPaint( pe );

			// The inner decoration is drawn after the base paint and across the full control size
			// starting at the origin, so it lies on top of the client area.
			if( decoratorType == DecoratorType.Inside ) 
				DecoratorPaint.PaintInnerDecorator( pe.Graphics,
													decoratorStyle,
													new Point(0,0),
													this.Size );

			if ( null != decoratorHost )
			{
				decoratorHost.Paint( pe );
			}
		}

		/// <summary>
		/// The user control is a decorator host. Accordingly, the decorators need to be 'painted'.
		/// </summary>
		/// <param name="pe">painting arguments</param>
		protected override void OnPaintBackground( PaintEventArgs pe )
		{
			base.OnPaintBackground( pe );

			if ( null != decoratorHost )
			{
				// The host paints here and again in OnPaint, so decorators appear both with the
				// background and with the foreground.
				decoratorHost.Paint( pe );
			}
		}

		/// <summary>
		/// Invalidates this control whenever the size changes.
		/// </summary>
		/// <param name="e">event arguments</param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize( e );

			// The whole control is invalidated on every resize because the inner decoration is
			// drawn over the full control size.
			Invalidate();
		}


		/// <summary>
		/// Sets the testInfoHolders handle
		/// </summary>
		protected override void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );

			if( null != testInfoHolder )
				testInfoHolder.Handle = Handle;
		}
		/// <summary>
		/// Releases the testInfoHolders handle
		/// </summary>
		protected override void OnHandleDestroyed( EventArgs e )
		{
			if( null != testInfoHolder )
				testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed( e );
		}
		/// <summary>
		/// This property needs to be hidden for tool development and
		/// reimplemented to realize the support for horizontal and vertical
		/// scrollbars.
		/// </summary>
		public override bool AutoScroll
		{
			set
			{
				// Both scrollbar flags are reset before the base setter runs, so the base decides
				// afresh which scrollbars to show.
				HScroll = false;
				VScroll = false;
				base.AutoScroll = value;
			}
		}

		/// <summary>
		/// Sets the focus of a child control with a given name. The search is done indirectly by
		/// depth first.
		/// </summary>
		/// <param name="controls">control collection</param>
		/// <param name="name">name of control to be focused</param>
		/// <returns>whether a control has been focused</returns>
		private bool FocusChildControl( Control.ControlCollection controls, string name )
		{
			foreach( Control child in controls )
			{
				// The name is compared before the child's own children are searched, so a parent
				// whose name matches wins over a deeper control of the same name.
				if( name == child.Name )
				{
					child.Focus();
					return true;
				}

				if ( child.HasChildren &&
					 FocusChildControl( child.Controls, name ) )
				{
					return true;
				}
			}
			return false;
		}

		#region IDecorator Members

		bool IDecorator.Visible
		{
			get { return this.Visible; }
		}

		#endregion
	}
}
