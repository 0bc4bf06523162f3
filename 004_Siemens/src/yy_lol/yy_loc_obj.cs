using System.CodeDom.Compiler;

namespace yy_lol
{
    /// <summary>
    /// Small Yacc++ object to record a character source location.
    /// </summary>
    [GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_loc_obj : yy_loc_print_obj, yy_loc_ptr
	{
		/// <summary>Construct a loc object with specified previous loc object pointer</summary>
		public yy_loc_obj(yy_loc_ptr yy_new_prev)
		{
			this.yy_prev = yy_new_prev;
		}
		
		/// <summary>Construct a loc object with NULL previous loc object pointer</summary>
		public yy_loc_obj():this(null)
		{
		}
		
		/// <summary>
		/// Access previous source location object in location stack, if any
		/// </summary>
		public virtual yy_loc_ptr yy_loc_prev()
		{
			return yy_prev;
		}
		
		/// <summary>
		/// Set previous source location object in location stack, if any
		/// </summary>
		public virtual yy_loc_ptr yy_loc_prev(yy_loc_ptr yy_new_prev)
		{
			return yy_prev = yy_new_prev;
		}



		#region Protected Instance Variables

		/// <summary>
		/// previous source location in a location stack, if any
		/// </summary>
		protected yy_loc_ptr  yy_prev;
		#endregion

    }

	/// <summary>
	/// Yacc++ default source location object class
	/// The default has an optional message as source location
	/// </summary>
	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_loc_dflt_obj : yy_loc_obj
	{
		/// <summary>Construct a minimal default location object</summary>
		public yy_loc_dflt_obj()
		{
			this.yy_loc_dflt_msg = null;
		}

		/// <summary>
		/// Construct a location object with a custom default message
		/// to emit in output
		/// </summary>
		public yy_loc_dflt_obj(string yy_msg)
		{
			this.yy_loc_dflt_msg = yy_msg;
		}

		/// <summary>
		/// Access the location message
		/// </summary>
		public string yy_loc_msg()
		{
			return yy_loc_dflt_msg;
		}

		/// <summary>
		/// Set the location message
		/// </summary>
		public virtual string yy_loc_msg(string yy_msg)
		{
			yy_loc_dflt_msg = yy_msg;
			return yy_loc_dflt_msg;
		}

		public override bool yy_loc_print_self(yy_err_ptr yy_this_err)
		{
			if (yy_loc_dflt_msg != null && yy_this_err != null)
				return 0 != yy_this_err.yy_err_puts(yy_loc_dflt_msg);
			else
				return false;
		}

		#region Private Instance Variables

		/// <summary>
		/// Field yy_loc_dflt_msg.
		/// </summary>
		private string yy_loc_dflt_msg;
		#endregion

	}

	/// <summary>
	/// Tiny Yacc++ parent source location class
	/// </summary>
	public class yy_loc_print_obj : yy_const, yy_loc_print_ptr
	{
		/// <summary>
		///  Define virtual source location printing method
		/// </summary>
		public virtual bool yy_loc_print_self(yy_err_ptr yy_this_err)
		{
			return false;
		}

		/// <summary>
		///  Define virtual source location printing method
		/// </summary>
		public virtual bool yy_loc_print_self()
		{
			return false;
		}
	}

    /// <summary>
    /// Yacc++ source location stack class
    /// The source location described is the top meaning active state.
    /// The linked list has the history of previous states in it.
    /// </summary>
    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_loc_stack_obj : yy_loc_print_obj, yy_loc_stack_ptr
	{
		/// <summary>Construct a yy_loc_stack_obj object with initializaton</summary>
		public yy_loc_stack_obj(yy_loc_ptr yy_loc)
		{
			this.yy_top = yy_loc;
		}
		
		/// <summary>Construct a yy_loc_stack_obj object with a default location on top</summary>
		public yy_loc_stack_obj()
		{
			this.yy_top = new yy_loc_dflt_obj();
		}
		
		/// <summary>Remove top state info and pop stack one element if not last list element</summary>
		public virtual void yy_loc_stack_pop()
		{
			if (yy_top != null && yy_top.yy_loc_prev() != null)
			{
				yy_loc_ptr temp = yy_top.yy_loc_prev();		// from yy_loc_stack popped
				yy_top.yy_loc_prev((yy_loc_ptr) null);	// detach
				yy_top = temp;
			}
		}
		
		/// <summary>
		/// Print state info at top of stack
		/// </summary>
		public override bool yy_loc_print_self(yy_err_ptr yy_this_err)
		{
			if (yy_loc_stack_top() != null)
			{
				return ((yy_loc_print_ptr) yy_loc_stack_top()).yy_loc_print_self(yy_this_err);
			}
			return false;
		}
		
		/// <summary>
		/// Push specified state onto stack
		/// </summary>
		public virtual void yy_loc_stack_push(yy_loc_ptr yy_loc)
		{
			yy_loc.yy_loc_prev(this.yy_top);	// link the current top below the new state
			yy_top = yy_loc;					// new state becomes top
		}
		
		/// <summary>Access the state info at top of stack</summary>
		public virtual yy_loc_ptr yy_loc_stack_top()
		{
			return yy_top;
		}
		
		/// <summary>Source location member for native Yacc++ errors, at top of stack</summary>
		protected yy_loc_ptr yy_top;
	}
}
