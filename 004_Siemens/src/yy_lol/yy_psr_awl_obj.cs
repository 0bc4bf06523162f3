/*
 * Creates yy_ref_obj values and arrays, grows arrays by copying their ends, copies values between
 * array slots, and reads slots with defaults for empty entries. Empty (null) slots are tolerated:
 * yy_ref_factory_array_deref fills them with a default object, while the int, type and pointer
 * readers return 0 or null without creating one. The size check expects an extra data size of
 * zero, which matches yy_ref_sizeof_data, and the save and restore hooks hand the data pointer
 * back unchanged.
 */
namespace yy_lol
{
	public partial class yy_psr_awl_obj : yy_psr_obj_small, yy_psr_awl_ptr, yy_psr_ptr_small, yy_psr_ptr, yy_ref_factory_ptr, yy_ref_access_ptr, yy_ref_memento_ptr, yy_ref_dl_ptr
	{
		/// <summary>
		/// Passed to yy_err_number_string to build one of the number strings in the 408 report from
		/// yy_ref_obj_size.
		/// </summary>
		public const int SS_ = 169;

		/// <summary>
		/// Default object used by the assign and deref methods whenever they must fill an empty
		/// slot.
		/// </summary>
		public override yy_ref_obj yy_ref_factory_new_obj()
		{
			yy_ref_obj yy_ref_obj = new yy_ref_obj(-3);
			if (yy_ref_obj == null)
			{
				yy_err_report(406);
			}

			return yy_ref_obj;
		}

		public override yy_ref_obj yy_ref_factory_new_obj(int yy_type)
		{
			yy_ref_obj yy_ref_obj = new yy_ref_obj(yy_type);
			if (yy_ref_obj == null)
			{
				yy_err_report(406);
			}

			return yy_ref_obj;
		}

		public override yy_ref_obj yy_ref_factory_new_obj(int yy_type, int yy_int)
		{
			yy_ref_obj yy_ref_obj = new yy_ref_obj(yy_type, yy_int);
			if (yy_ref_obj == null)
			{
				yy_err_report(406);
			}

			return yy_ref_obj;
		}

		public override yy_ref_obj[] yy_ref_factory_new_array(int yy_size)
		{
			// One extra slot is allocated, so indexes 0 through yy_size are valid; a size of 4
			// gives 5 slots.
			yy_ref_obj[] yy_new_array = new yy_ref_obj[yy_size + 1];
			if (yy_new_array == null)
			{
				yy_err_report(406);
			}

			return yy_new_array;
		}

		public override void yy_ref_factory_ast_delete(yy_ref_obj[] yy_ref)
		{
			if (yy_ref != null)
			{
				yy_ref = null;
			}
		}

		public void yy_ref_factory_delete(yy_ref_obj yy_ref)
		{
			if (yy_ref != null)
			{
				yy_ref = null;
			}
		}

		public void yy_ref_factory_delete_array(yy_ref_obj[] yy_array)
		{
			if (yy_array != null)
			{
				yy_array = null;
			}
		}

		/// <summary>
		/// With no copy counts given, both counts default to 0, so the result is an all-null array
		/// of the new size.
		/// </summary>
		public override yy_ref_obj[] yy_ref_factory_grow_array(int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size)
		{
			return yy_ref_factory_grow_array(yy_new_size, yy_old_array, yy_old_size, 0);
		}

		public override yy_ref_obj[] yy_ref_factory_grow_array(int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size, int yy_copy_bottom)
		{
			return yy_ref_factory_grow_array(yy_new_size, yy_old_array, yy_old_size, yy_copy_bottom, 0);
		}

		public override yy_ref_obj[] yy_ref_factory_grow_array(int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size, int yy_copy_bottom, int yy_copy_top)
		{
			yy_ref_obj[] yy_new_array = new yy_ref_obj[yy_new_size];
			if (yy_new_array == null)
			{
				yy_err_report(406);
				return null;
			}

			// Copies the first yy_copy_bottom entries to the same indexes; both counts must not
			// exceed either array's size, or indexing throws.
			for (int i = 0; i < yy_copy_bottom; i++)
			{
				yy_new_array[i] = yy_old_array[i];
			}

			// Copies the last yy_copy_top entries to the end of the new array: with new size 8,
			// old size 5 and top 2, old[3] and old[4] land in new[6] and new[7]. Slots between the
			// two copied regions stay null.
			for (int j = 0; j < yy_copy_top; j++)
			{
				yy_new_array[yy_new_size - yy_copy_top + j] = yy_old_array[yy_old_size - yy_copy_top + j];
			}

			return yy_new_array;
		}

		public override void yy_ref_factory_assign(yy_ref_obj yy_target, yy_ref_obj yy_source)
		{
			if (yy_source == null)
			{
				if (yy_target == null)
				{
					yy_target = yy_ref_factory_new_obj();
				}
				else
				{
					// A null source resets an existing target to a value built from (0, 0).
					yy_target.yy_assign(new yy_ref_obj(0, 0));
				}
			}
			else if (yy_target == null)
			{
				yy_target = yy_ref_factory_new_obj();
				yy_target = new yy_ref_obj(yy_source);
			}
			else
			{
				yy_target.yy_assign(yy_source);
			}
		}

		public override void yy_ref_factory_array_assign(yy_ref_obj[] yy_array, int yy_target, int yy_source)
		{
			if (yy_array[yy_source] == null)
			{
				if (yy_array[yy_target] == null)
				{
					yy_array[yy_target] = yy_ref_factory_new_obj();
				}
				else
				{
					// The slot gets a new object rather than changing the old one, so other
					// holders of the old object keep its value.
					yy_array[yy_target] = new yy_ref_obj(0, 0);
				}
			}
			else if (yy_array[yy_target] == null)
			{
				yy_array[yy_target] = yy_ref_factory_new_obj();
				yy_array[yy_target] = new yy_ref_obj(yy_array[yy_source]);
			}
			else
			{
				// Stores a fresh copy, so later changes to the source slot do not show through the
				// target slot.
				yy_array[yy_target] = new yy_ref_obj(yy_array[yy_source]);
			}
		}

		public override void yy_ref_factory_array_assign(yy_ref_obj[] yy_array, int yy_target, yy_ref_obj yy_source)
		{
			if (yy_source == null)
			{
				if (yy_array[yy_target] == null)
				{
					yy_array[yy_target] = yy_ref_factory_new_obj();
				}
				else
				{
					yy_array[yy_target] = new yy_ref_obj(0, 0);
				}
			}
			else if (yy_array[yy_target] == null)
			{
				yy_array[yy_target] = yy_ref_factory_new_obj();
				yy_array[yy_target] = new yy_ref_obj(yy_source);
			}
			else
			{
				// The slot receives a copy, not yy_source itself.
				yy_array[yy_target] = new yy_ref_obj(yy_source);
			}
		}

		public override yy_ref_obj yy_ref_factory_array_deref(yy_ref_obj[] yy_array, int yy_source)
		{
			// Fills the slot on first read, so the caller receives the stored object and later
			// reads return that same object.
			if (yy_array[yy_source] == null)
			{
				yy_array[yy_source] = yy_ref_factory_new_obj();
			}

			return yy_array[yy_source];
		}

		public override int yy_ref_factory_array_deref_int(yy_ref_obj[] yy_array, int yy_source)
		{
			// Unlike yy_ref_factory_array_deref, an empty slot yields 0 here and stays empty.
			if (yy_array[yy_source] == null)
			{
				return 0;
			}

			return yy_array[yy_source].yy_int();
		}

		public override object yy_ref_factory_array_deref_ptr(yy_ref_obj[] yy_array, int yy_source)
		{
			if (yy_array[yy_source] == null)
			{
				return null;
			}

			return yy_array[yy_source].yy_ptr();
		}

		public override int yy_ref_factory_array_deref_type(yy_ref_obj[] yy_array, int yy_source)
		{
			if (yy_array[yy_source] == null)
			{
				return 0;
			}

			return yy_array[yy_source].yy_type();
		}

		public override int yy_ref_obj_size(int yy_ref_size, string yy_file, int yy_lineno)
		{
			// Extra per-object data is expected to be zero bytes; any other yy_ref_size reports
			// error 408 with the caller's file and line, yet 0 is still returned.
			int yy_my_size = 0;
			if (yy_my_size != yy_ref_size)
			{
				yy_err.yy_err_number_string(out string num_str, yy_lineno);
				yy_err.yy_err_number_string(out string num_str2, SS_);
				yy_err_report(408, "yy_mypsr.cs", num_str2, yy_file, num_str);
			}

			return yy_my_size;
		}

		public override object yy_ref_restore_data(object yy_data_ptr, yy_ref_obj[] yy_array, int yy_target)
		{
			// Ignores the array and index and returns the pointer as given, as does
			// yy_ref_save_data.
			return yy_data_ptr;
		}

		public override object yy_ref_save_data(object yy_data_ptr, yy_ref_obj[] yy_array, int yy_source)
		{
			return yy_data_ptr;
		}

		public override int yy_ref_sizeof_data()
		{
			return 0;
		}
	}
}
