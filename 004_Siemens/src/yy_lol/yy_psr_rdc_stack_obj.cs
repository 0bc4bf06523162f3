using System.CodeDom.Compiler;

namespace yy_lol
{
	/// <summary>
	/// The parser's reduce stack: for each pending reduction the state it returns to, the start
	/// of its right-hand side on the value stack and its result. Like the reference stack it
	/// extends, entries are counted from 1 (slot 0 holds the nil result) and the top is the last
	/// pushed. The reduction being executed and, while the stack is empty, the state to return to
	/// are kept apart.
	/// </summary>
	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_psr_rdc_stack_obj : yy_ref_stack_obj
	{
		protected int[] yy_psr_rdc_state_area;
		protected int[] yy_psr_rdc_start_area;
		protected int yy_this_psr_rdc;
		protected int yy_this_psr_rdc_state;

		public yy_psr_rdc_stack_obj(yy_ref_factory_ptr yy_new_ref_factory, int yy_new_psr_rdc_max) : base(yy_new_ref_factory, yy_new_psr_rdc_max)
		{
			yy_psr_rdc_state_area = null;
			yy_psr_rdc_start_area = null;
			yy_this_psr_rdc = 0;
			yy_this_psr_rdc_state = 0;
		}

		public override void yy_finish_ctor()
		{
			base.yy_finish_ctor();
			yy_psr_rdc_state_area = new int[yy_ref_stack_max + 1];
			yy_psr_rdc_start_area = new int[yy_ref_stack_max + 1];
		}

		public override void yy_ref_stack_grow(int yy_new_ref_stack_top)
		{
			base.yy_ref_stack_grow(yy_new_ref_stack_top);
			yy_psr_rdc_state_area = yy_psr_rdc_grow(yy_psr_rdc_state_area);
			yy_psr_rdc_start_area = yy_psr_rdc_grow(yy_psr_rdc_start_area);
		}

		private int[] yy_psr_rdc_grow(int[] yy_old_area)
		{
			if (yy_old_area != null && yy_old_area.Length > yy_ref_stack_max)
			{
				return yy_old_area;
			}

			int[] yy_new_area = new int[yy_ref_stack_max + 1];
			if (yy_old_area != null)
			{
				System.Array.Copy(yy_old_area, yy_new_area, yy_old_area.Length);
			}

			return yy_new_area;
		}

		/// <summary>the reduction (production number) being executed</summary>
		public int yy_psr_rdc()
		{
			return yy_this_psr_rdc;
		}

		public int yy_psr_rdc(int yy_new_type)
		{
			return yy_this_psr_rdc = yy_new_type;
		}

		public int yy_psr_rdc_stack_entries()
		{
			return yy_ref_stack_entries();
		}

		public void yy_psr_rdc_stack_pop(int yy_pop_count)
		{
			yy_ref_stack_pop(yy_pop_count);
		}

		public void yy_psr_rdc_stack_push(int yy_new_psr_rdc_state, int yy_new_psr_rdc_start, yy_ref_obj yy_new_psr_rdc_rslt)
		{
			yy_ref_stack_push(yy_new_psr_rdc_rslt);
			yy_psr_rdc_state_area = yy_psr_rdc_grow(yy_psr_rdc_state_area);
			yy_psr_rdc_start_area = yy_psr_rdc_grow(yy_psr_rdc_start_area);
			yy_psr_rdc_state_area[yy_ref_stack_ix] = yy_new_psr_rdc_state;
			yy_psr_rdc_start_area[yy_ref_stack_ix] = yy_new_psr_rdc_start;
		}

		/// <summary>
		/// Pushes only onto an empty stack, so the outermost reduction is recorded once.
		/// </summary>
		public void yy_psr_rdc_stack_push_if_empty(int yy_new_psr_rdc_state, int yy_new_psr_rdc_start, yy_ref_obj yy_new_psr_rdc_rslt)
		{
			if (yy_ref_stack_empty())
			{
				yy_psr_rdc_stack_push(yy_new_psr_rdc_state, yy_new_psr_rdc_start, yy_new_psr_rdc_rslt);
			}
		}

		public virtual void yy_psr_rdc_stack_rewind()
		{
			yy_ref_stack_rewind();
		}

		public int yy_psr_rdc_start()
		{
			return yy_psr_rdc_start(yy_ref_stack_ix);
		}

		public int yy_psr_rdc_start(int yy_ix)
		{
			return yy_ix > 0 ? yy_psr_rdc_start_area[yy_ix] : 0;
		}

		/// <summary>the state of the top reduction, or the state to return to while the stack is empty</summary>
		public int yy_psr_rdc_state()
		{
			return yy_ref_stack_empty() ? yy_this_psr_rdc_state : yy_psr_rdc_state_area[yy_ref_stack_ix];
		}

		public int yy_psr_rdc_state(int yy_ix)
		{
			return yy_ix > 0 ? yy_psr_rdc_state_area[yy_ix] : yy_this_psr_rdc_state;
		}

		public int yy_psr_set_rdc_state(int yy_new_psr_rdc_state)
		{
			if (yy_ref_stack_empty())
			{
				return yy_this_psr_rdc_state = yy_new_psr_rdc_state;
			}

			return yy_psr_rdc_state_area[yy_ref_stack_ix] = yy_new_psr_rdc_state;
		}

		public yy_ref_obj yy_psr_rslt()
		{
			return yy_ref_stack_top();
		}

		public yy_ref_obj yy_psr_rslt(yy_ref_obj yy_new_ref_ptr)
		{
			((yy_ref_access_ptr)yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_ix, yy_new_ref_ptr);
			return yy_ref_stack_top();
		}

		public yy_ref_obj yy_psr_rslt(int yy_ix)
		{
			return yy_ref_stack(yy_ix);
		}

		public int yy_psr_rslt_int(int yy_ix)
		{
			return yy_ref_stack_int(yy_ix);
		}

		public object yy_psr_rslt_ptr(int yy_ix)
		{
			return yy_ref_stack_as_ptr(yy_ix);
		}

		public object yy_psr_rslt_ptr(int yy_ix, object yy_new_psr_rslt_ptr)
		{
			return yy_ref_stack_as_ptr(yy_ix, yy_new_psr_rslt_ptr);
		}

		public int yy_psr_rslt_type(int yy_ix)
		{
			return yy_ref_stack_type(yy_ix);
		}
	}
}
