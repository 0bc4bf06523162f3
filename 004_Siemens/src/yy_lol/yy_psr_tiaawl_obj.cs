/*
 * Builds and manages yy_ref_obj values and slot arrays for the parser: creating objects and
 * arrays, growing arrays while keeping their leading and trailing entries, and copying or reading
 * array slots. Objects created with no arguments get type -3, and a null source is replaced by a
 * fresh (0, 0) object. yy_ref_factory_array_deref fills an empty slot, while the int, pointer and
 * type readers return 0 or null for one and leave it empty. The data size hooks report zero, and
 * save and restore hand the data pointer back unchanged.
 */
using System;
namespace yy_lol{
public partial class yy_psr_tiaawl_obj : yy_psr_obj_small, yy_psr_tiaawl_ptr, yy_psr_ptr_small, yy_psr_ptr, yy_ref_factory_ptr, yy_ref_access_ptr, yy_ref_memento_ptr, yy_ref_dl_ptr {

    /// <summary>
    /// Default objects carry type -3, which is also what empty slots are filled with elsewhere in
    /// this class.
    /// </summary>
    public override yy_ref_obj yy_ref_factory_new_obj() {
        yy_ref_obj yy_new_ptr = new yy_ref_obj(-3);
        if (yy_new_ptr == null) {
            yy_err_report(406);
        }
        return yy_new_ptr;
    }
    public override yy_ref_obj yy_ref_factory_new_obj(int yy_type) {
        yy_ref_obj yy_new_ptr = new yy_ref_obj(yy_type);
        if (yy_new_ptr == null) {
            yy_err_report(406);
        }
        return yy_new_ptr;
    }
    public override yy_ref_obj yy_ref_factory_new_obj(int yy_type, int yy_int) {
        yy_ref_obj yy_new_ptr = new yy_ref_obj(yy_type, yy_int);
        if (yy_new_ptr == null) {
            yy_err_report(406);
        }
        return yy_new_ptr;
    }
    /// <summary>
    /// Allocates one slot more than asked, so a size of 4 yields indices 0 through 4.
    /// </summary>
    public override yy_ref_obj[] yy_ref_factory_new_array(int yy_size) {
        yy_ref_obj[] yy_new_array = new yy_ref_obj[yy_size + 1];
        if (yy_new_array == null) {
            yy_err_report(406);
        }
        return yy_new_array;
    }
    public override void yy_ref_factory_ast_delete(yy_ref_obj[] yy_ref) {
        if (yy_ref != null) {
            yy_ref = null;
        }
    }
    public void yy_ref_factory_delete(yy_ref_obj yy_ref) {
        if (yy_ref != null) {
            yy_ref = null;
        }
    }
    public void yy_ref_factory_delete_array(yy_ref_obj[] yy_array) {
        if (yy_array != null) {
            yy_array = null;
        }
    }
    public override yy_ref_obj[] yy_ref_factory_grow_array(int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size) {
        return yy_ref_factory_grow_array(yy_new_size, yy_old_array, yy_old_size, 0, 0);
    }
    public override yy_ref_obj[] yy_ref_factory_grow_array(int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size, int yy_copy_bottom) {
        return yy_ref_factory_grow_array(yy_new_size, yy_old_array, yy_old_size, yy_copy_bottom, 0);
    }
    /// <summary>
    /// Keeps the first yy_copy_bottom and last yy_copy_top entries of the old array and leaves the
    /// middle slots null; the counts must fit both arrays or indexing throws.
    /// </summary>
    public override yy_ref_obj[] yy_ref_factory_grow_array(int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size, int yy_copy_bottom, int yy_copy_top) {
        int yy_n;
        yy_ref_obj[] yy_new_array = new yy_ref_obj[yy_new_size];
        if (yy_new_array == null) {
            yy_err_report(406);
            return null;
        }
        // Leading entries keep their indices, e.g. a bottom count of 2 copies old[0] and old[1] to
        // new[0] and new[1].
        for (yy_n = 0; yy_n < yy_copy_bottom; yy_n++) {
            yy_new_array[yy_n] = yy_old_array[yy_n];
        }
        for (yy_n = 0; yy_n < yy_copy_top; yy_n++) {
            // Trailing entries are aligned to the end: new size 10, old size 6 and top 3 copy
            // old[3..5] into new[7..9].
            yy_new_array[yy_new_size - yy_copy_top + yy_n] = yy_old_array[yy_old_size - yy_copy_top + yy_n];
        }
        return yy_new_array;
    }
    /// <summary>
    /// Works through yy_assign on an existing target: a null source resets it with a (0, 0) object,
    /// otherwise it takes the source's contents.
    /// </summary>
    public override void yy_ref_factory_assign(yy_ref_obj yy_target, yy_ref_obj yy_source) {
        if (yy_source == null) {
            if (yy_target == null) {
                yy_target = yy_ref_factory_new_obj();
            }
            else {
                yy_target.yy_assign(new yy_ref_obj(0, 0));
            }
        }
        else {
            if (yy_target == null) {
                yy_target = yy_ref_factory_new_obj();
            }
            yy_target.yy_assign(yy_source);
        }
    }
    /// <summary>
    /// A null source slot leaves the target holding a fresh object; otherwise the target slot gets
    /// a new yy_ref_obj built from the source slot, so the two slots hold distinct objects.
    /// </summary>
    public override void yy_ref_factory_array_assign(yy_ref_obj[] yy_array, int yy_target, int yy_source) {
        if (yy_array[yy_source] == null) {
            if (yy_array[yy_target] == null) {
                yy_array[yy_target] = yy_ref_factory_new_obj();;
            }
            else {
                yy_array[yy_target] = new yy_ref_obj(0, 0);
            }
        }
        else {
            if (yy_array[yy_target] == null) {
                yy_array[yy_target] = yy_ref_factory_new_obj();;
            }
            yy_array[yy_target] = new yy_ref_obj(yy_array[yy_source]);
        }
    }
    /// <summary>
    /// Same as the index form, but the source object comes from outside the array.
    /// </summary>
    public override void yy_ref_factory_array_assign(yy_ref_obj[] yy_array, int yy_target, yy_ref_obj yy_source) {
        if (yy_source == null) {
            if (yy_array[yy_target] == null) {
                yy_array[yy_target] = yy_ref_factory_new_obj();
            }
            else {
                yy_array[yy_target] = new yy_ref_obj(0, 0);
            }
        }
        else {
            if (yy_array[yy_target] == null) {
                yy_array[yy_target] = yy_ref_factory_new_obj();
            }
            yy_array[yy_target] = new yy_ref_obj(yy_source);
        }
    }
    /// <summary>
    /// Fills an empty slot before returning it, so later reads of this index see the same object.
    /// </summary>
    public override yy_ref_obj yy_ref_factory_array_deref(yy_ref_obj[] yy_array, int yy_source) {
        if (yy_array[yy_source] == null) {
            yy_array[yy_source] = yy_ref_factory_new_obj();;
        }
        return yy_array[yy_source];
    }
    /// <summary>
    /// An empty slot reads as 0 and stays empty; the pointer and type readers below follow the same
    /// rule.
    /// </summary>
    public override int yy_ref_factory_array_deref_int(yy_ref_obj[] yy_array, int yy_source) {
        if (yy_array[yy_source] == null) {
            return 0;
        }
        return yy_array[yy_source].yy_int();
    }
    public override object yy_ref_factory_array_deref_ptr(yy_ref_obj[] yy_array, int yy_source) {
        if (yy_array[yy_source] == null) {
            return null;
        }
        return yy_array[yy_source].yy_ptr();
    }
    public override int yy_ref_factory_array_deref_type(yy_ref_obj[] yy_array, int yy_source) {
        if (yy_array[yy_source] == null) {
            return 0;
        }
        return yy_array[yy_source].yy_type();
    }
    /// <summary>
    /// The expected size here is 0; any other size makes it turn the caller's line number and SS_
    /// into strings and report error 408 with both file names, then return 0 anyway.
    /// </summary>
    public override int yy_ref_obj_size(int yy_ref_size, String yy_file, int yy_lineno) {
        int yy_my_size = 0;
        if (yy_my_size != yy_ref_size) {
            String yy_number_string;
            yy_err.yy_err_number_string (out yy_number_string,yy_lineno);
            String yy_number_string0;
            yy_err.yy_err_number_string (out yy_number_string0,SS_);
            yy_err_report(408, "yy_mypsr.cs", yy_number_string0, yy_file, yy_number_string);
        }
        return yy_my_size;
    }
    /// <summary>
    /// Hands the data pointer back as given; the array and index are not used.
    /// </summary>
    public override object yy_ref_restore_data(object yy_data_ptr, yy_ref_obj[] yy_array, int yy_target) {
        return yy_data_ptr;
    }
    public override object yy_ref_save_data(object yy_data_ptr, yy_ref_obj[] yy_array, int yy_source) {
        return yy_data_ptr;
    }
    /// <summary>
    /// Zero, matching the size yy_ref_obj_size expects.
    /// </summary>
    public override int yy_ref_sizeof_data() {
        return 0;
    }
}
}
