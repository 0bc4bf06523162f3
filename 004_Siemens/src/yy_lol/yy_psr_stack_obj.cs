using System.CodeDom.Compiler;

namespace @yy_lol {
    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_psr_stack_obj : yy_ref_stack_obj {
        protected const int yy_en_empty_layout = 0;
        protected const int yy_en_left_only_layout = 1;
        protected const int yy_en_left_rt_layout = 2;
        protected const int yy_en_right_rt_layout = 3;

        private const int yy_psr_stack_initial_max = 8192;
        private const int yy_nil_referent_defn_id = -2;

        protected int yy_this_psr_stack_layout;
        protected int yy_psr_stack_rt_ix;


        public yy_psr_stack_obj(yy_ref_factory_ptr yy_new_ref_factory, int yy_new_psr_left_max) : base(yy_new_ref_factory, yy_new_psr_left_max) {
            yy_this_psr_stack_layout = yy_en_empty_layout;
            yy_psr_stack_rt_ix = 0;
        }


        public yy_psr_stack_obj(yy_ref_factory_ptr yy_new_ref_factory) : this(yy_new_ref_factory, yy_psr_stack_initial_max) {
        }


        public override void yy_ref_stack_check_grow() {
            yy_psr_rt_check_grow();
        }

        public override void yy_ref_stack_grow(int yy_new_ref_stack_top) {
            yy_ref_obj[] yy_local_new_area;
            int yy_local_new_area_size;

            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return;
                }
                case yy_en_left_only_layout: {
                    yy_local_new_area_size = yy_ref_stack_max < 1 ? 1 : yy_ref_stack_max;

                    while (yy_local_new_area_size < yy_new_ref_stack_top) {
                        yy_local_new_area_size += yy_local_new_area_size;
                    }

                    if (yy_ref_stack_area == null) {
                        yy_ref_stack_area = yy_ref_factory.yy_ref_factory_new_array(yy_local_new_area_size);

                        if (yy_ref_stack_area == null) {
                            yy_err.yy_err_report(yy_err_num_no_memory_, new object[] { });
                            return;
                        }

                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, 0, yy_ref_factory.yy_ref_factory_new_obj(yy_nil_referent_defn_id));
                        yy_ref_stack_max = yy_local_new_area_size;
                        return;
                    }

                    yy_local_new_area = yy_ref_factory.yy_ref_factory_grow_array(yy_local_new_area_size, yy_ref_stack_area, yy_ref_stack_max, yy_ref_stack_ix, yy_psr_stack_rt_ix);

                    if (yy_local_new_area == null) {
                        yy_err.yy_err_report(yy_err_num_no_memory_, new object[] { });
                        return;
                    }

                    yy_ref_stack_area = yy_local_new_area;
                    yy_ref_stack_max = yy_local_new_area_size;
                    return;
                }
                case yy_en_left_rt_layout: {
                    yy_this_psr_stack_layout = yy_en_left_rt_layout;

                    yy_local_new_area_size = yy_ref_stack_max < 1 ? 1 : yy_ref_stack_max;

                    while (yy_local_new_area_size < yy_new_ref_stack_top) {
                        yy_local_new_area_size += yy_local_new_area_size;
                    }

                    if (yy_ref_stack_area == null) {
                        yy_ref_stack_area = yy_ref_factory.yy_ref_factory_new_array(yy_local_new_area_size);

                        if (yy_ref_stack_area == null) {
                            yy_err.yy_err_report(yy_err_num_no_memory_, new object[] { });
                            return;
                        }

                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, 0, yy_ref_factory.yy_ref_factory_new_obj(yy_nil_referent_defn_id));
                        yy_ref_stack_max = yy_local_new_area_size;
                        return;
                    }

                    yy_local_new_area = yy_ref_factory.yy_ref_factory_grow_array(yy_local_new_area_size, yy_ref_stack_area, yy_ref_stack_max, yy_ref_stack_ix + 1, yy_psr_stack_rt_ix - 1);

                    if (yy_local_new_area == null) {
                        yy_err.yy_err_report(yy_err_num_no_memory_, new object[] { });
                        return;
                    }

                    yy_ref_stack_area = yy_local_new_area;
                    yy_ref_stack_max = yy_local_new_area_size;
                    return;
                }
                case yy_en_right_rt_layout: {
                    yy_local_new_area_size = yy_ref_stack_max < 1 ? 1 : yy_ref_stack_max;

                    while (yy_local_new_area_size < yy_new_ref_stack_top) {
                        yy_local_new_area_size += yy_local_new_area_size;
                    }

                    if (yy_ref_stack_area == null) {
                        yy_ref_stack_area = yy_ref_factory.yy_ref_factory_new_array(yy_local_new_area_size);

                        if (yy_ref_stack_area == null) {
                            yy_err.yy_err_report(yy_err_num_no_memory_, new object[] { });
                            return;
                        }

                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, 0, yy_ref_factory.yy_ref_factory_new_obj(yy_nil_referent_defn_id));
                        yy_ref_stack_max = yy_local_new_area_size;
                        return;
                    }

                    yy_local_new_area = yy_ref_factory.yy_ref_factory_grow_array(yy_local_new_area_size, yy_ref_stack_area, yy_ref_stack_max, yy_ref_stack_ix, yy_psr_stack_rt_ix);

                    if (yy_local_new_area == null) {
                        yy_err.yy_err_report(yy_err_num_no_memory_, new object[] { });
                        return;
                    }

                    yy_ref_stack_area = yy_local_new_area;
                    yy_ref_stack_max = yy_local_new_area_size;
                    return;
                }
            }
            return;
        }


        public virtual void yy_psr_ign() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return;
                }
                case yy_en_left_only_layout: {
                    return;
                }
                case yy_en_left_rt_layout: {
                    if (((yy_ref_dl_ptr) yy_ref_factory).yy_ref_dl_ign()) {
                        yy_ref_factory.yy_ref_dl_rslt_if_eq(yy_ref_factory.yy_ref_factory_array_deref_ptr(yy_ref_stack_area, yy_ref_stack_ix));

                        yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_ix);
                        yy_local_ref_obj.yy_ptr(null);
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_ix, yy_local_ref_obj);
                    }

                    if (--yy_psr_stack_rt_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_left_only_layout;
                        return;
                    }

                    if (yy_ref_stack_ix + yy_psr_stack_rt_ix < yy_ref_stack_max) {
                        yy_this_psr_stack_layout = yy_en_right_rt_layout;
                    }

                    return;
                }
                case yy_en_right_rt_layout: {
                    if (((yy_ref_dl_ptr) yy_ref_factory).yy_ref_dl_ign()) {
                        yy_ref_factory.yy_ref_dl_rslt_if_eq(yy_ref_factory.yy_ref_factory_array_deref_ptr(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix));

                        yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix);
                        yy_local_ref_obj.yy_ptr(null);
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix, yy_local_ref_obj);
                    }

                    if (--yy_psr_stack_rt_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_left_only_layout;
                    }

                    return;
                }
            }
            return;
        }

        public virtual void yy_psr_ign_dl() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return;
                }
                case yy_en_left_only_layout: {
                    return;
                }
                case yy_en_left_rt_layout: {
                    yy_ref_factory.yy_ref_dl_rslt_if_eq(yy_ref_factory.yy_ref_factory_array_deref_ptr(yy_ref_stack_area, yy_ref_stack_ix));

                    yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_ix);
                    yy_local_ref_obj.yy_ptr(null);
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_ix, yy_local_ref_obj);

                    if (--yy_psr_stack_rt_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_left_only_layout;
                        return;
                    }

                    if (yy_ref_stack_ix + yy_psr_stack_rt_ix < yy_ref_stack_max) {
                        yy_this_psr_stack_layout = yy_en_right_rt_layout;
                    }

                    return;
                }
                case yy_en_right_rt_layout: {
                    yy_ref_factory.yy_ref_dl_rslt_if_eq(yy_ref_factory.yy_ref_factory_array_deref_ptr(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix));

                    yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix);
                    yy_local_ref_obj.yy_ptr(null);
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix, yy_local_ref_obj);

                    if (--yy_psr_stack_rt_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_left_only_layout;
                    }

                    return;
                }
            }
            return;
        }

        public virtual void yy_psr_ign_no_dl() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return;
                }
                case yy_en_left_only_layout: {
                    return;
                }
                case yy_en_left_rt_layout: {
                    if (--yy_psr_stack_rt_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_left_only_layout;
                        return;
                    }

                    if (yy_ref_stack_ix + yy_psr_stack_rt_ix < yy_ref_stack_max) {
                        yy_this_psr_stack_layout = yy_en_right_rt_layout;
                    }

                    return;
                }
                case yy_en_right_rt_layout: {
                    if (--yy_psr_stack_rt_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_left_only_layout;
                    }

                    return;
                }
            }
            return;
        }

        public virtual bool yy_psr_ign_leave_empty() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return false;
                }
                case yy_en_left_only_layout: {
                    return false;
                }
                case yy_en_left_rt_layout: {
                    if (((yy_ref_dl_ptr) yy_ref_factory).yy_ref_dl_ign()) {
                        yy_ref_factory.yy_ref_dl_rslt_if_eq(yy_ref_factory.yy_ref_factory_array_deref_ptr(yy_ref_stack_area, yy_ref_stack_ix));

                        yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_ix);
                        yy_local_ref_obj.yy_ptr(null);
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_ix, yy_local_ref_obj);
                    }

                    if (yy_psr_stack_rt_ix == 1) {
                        return true;
                    }

                    if (--yy_psr_stack_rt_ix + yy_ref_stack_ix < yy_ref_stack_max) {
                        yy_this_psr_stack_layout = yy_en_right_rt_layout;
                    }

                    return false;
                }
                case yy_en_right_rt_layout: {
                    if (((yy_ref_dl_ptr) yy_ref_factory).yy_ref_dl_ign()) {
                        yy_ref_factory.yy_ref_dl_rslt_if_eq(yy_ref_factory.yy_ref_factory_array_deref_ptr(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix));

                        yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix);
                        yy_local_ref_obj.yy_ptr(null);
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix, yy_local_ref_obj);
                    }

                    if (yy_psr_stack_rt_ix == 1) {
                        yy_this_psr_stack_layout = yy_en_left_rt_layout;
                        return true;
                    }

                    --yy_psr_stack_rt_ix;
                    return false;
                }
            }
            return false;
        }

        public virtual bool yy_psr_ign_dl_leave_empty() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return false;
                }
                case yy_en_left_only_layout: {
                    return false;
                }
                case yy_en_left_rt_layout: {
                    yy_ref_factory.yy_ref_dl_rslt_if_eq(yy_ref_factory.yy_ref_factory_array_deref_ptr(yy_ref_stack_area, yy_ref_stack_ix));

                    yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_ix);
                    yy_local_ref_obj.yy_ptr(null);
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_ix, yy_local_ref_obj);

                    if (yy_psr_stack_rt_ix == 1) {
                        return true;
                    }

                    if (--yy_psr_stack_rt_ix + yy_ref_stack_ix < yy_ref_stack_max) {
                        yy_this_psr_stack_layout = yy_en_right_rt_layout;
                    }

                    return false;
                }
                case yy_en_right_rt_layout: {
                    yy_ref_factory.yy_ref_dl_rslt_if_eq(yy_ref_factory.yy_ref_factory_array_deref_ptr(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix));

                    yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix);
                    yy_local_ref_obj.yy_ptr(null);
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix, yy_local_ref_obj);

                    if (yy_psr_stack_rt_ix == 1) {
                        yy_this_psr_stack_layout = yy_en_left_rt_layout;
                        return true;
                    }

                    --yy_psr_stack_rt_ix;
                    return false;
                }
            }
            return false;
        }

        public virtual bool yy_psr_ign_no_dl_leave_empty() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return false;
                }
                case yy_en_left_only_layout: {
                    return false;
                }
                case yy_en_left_rt_layout: {
                    if (yy_psr_stack_rt_ix == 1) {
                        return true;
                    }

                    if (--yy_psr_stack_rt_ix + yy_ref_stack_ix < yy_ref_stack_max) {
                        yy_this_psr_stack_layout = yy_en_right_rt_layout;
                    }

                    return false;
                }
                case yy_en_right_rt_layout: {
                    if (yy_psr_stack_rt_ix == 1) {
                        yy_this_psr_stack_layout = yy_en_left_rt_layout;
                        return true;
                    }

                    --yy_psr_stack_rt_ix;
                    return false;
                }
            }
            return false;
        }

        public virtual void yy_psr_shf() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return;
                }
                case yy_en_left_only_layout: {
                    return;
                }
                case yy_en_left_rt_layout: {
                    yy_ref_stack_ix++;

                    if (--yy_psr_stack_rt_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_left_only_layout;
                        return;
                    }

                    if (yy_ref_stack_ix + yy_psr_stack_rt_ix < yy_ref_stack_max) {
                        yy_this_psr_stack_layout = yy_en_right_rt_layout;
                    }

                    return;
                }
                case yy_en_right_rt_layout: {
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_ix, yy_ref_stack_max - yy_psr_stack_rt_ix);
                    yy_ref_stack_ix++;

                    if (--yy_psr_stack_rt_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_left_only_layout;
                    }

                    return;
                }
            }
            return;
        }

        public virtual void yy_psr_stack_rewind() {
            yy_ref_stack_ix = 0;
            yy_psr_stack_rt_ix = 0;
            yy_this_psr_stack_layout = yy_en_empty_layout;
        }

        public virtual int yy_psr_left_entries() {
            return yy_ref_stack_entries();
        }

        public virtual yy_ref_obj yy_psr_left_entry(int yy_ix) {
            return yy_ref_stack(yy_ix);
        }

        public virtual yy_ref_obj yy_psr_left_entry(int yy_ix, yy_ref_obj yy_new_psr_left_entry) {
            ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ix, yy_new_psr_left_entry);
            return yy_ref_stack(yy_ix);
        }

        public virtual int yy_psr_left_int(int yy_ix) {
            return yy_ref_stack_int(yy_ix);
        }

        public virtual void yy_psr_left_pop(int yy_pop_count) {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return;
                }
                case yy_en_left_rt_layout: {
                    if (yy_ref_stack_ix + yy_psr_stack_rt_ix < yy_ref_stack_max) {
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix, yy_ref_stack_ix);
                    }

                    yy_this_psr_stack_layout = yy_en_right_rt_layout;
                    break;
                }
                case yy_en_right_rt_layout: {
                    break;
                }
                case yy_en_left_only_layout: {
                    if (yy_pop_count < yy_ref_stack_ix) {
                        yy_ref_stack_ix -= yy_pop_count;
                        return;
                    }

                    yy_ref_stack_ix = 0;
                    yy_this_psr_stack_layout = yy_en_empty_layout;
                    return;
                }
                default: {
                    return;
                }
            }

            if (yy_pop_count < yy_ref_stack_ix) {
                yy_ref_stack_ix -= yy_pop_count;
                return;
            }

            yy_ref_stack_ix = 0;
            return;
        }

        public virtual void yy_psr_left_pop_to(int yy_new_psr_left_top) {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return;
                }
                case yy_en_left_only_layout: {
                    break;
                }
                case yy_en_left_rt_layout: {
                    if (yy_ref_stack_ix == yy_new_psr_left_top) {
                        return;
                    }

                    if (yy_ref_stack_ix + yy_psr_stack_rt_ix < yy_ref_stack_max) {
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix, yy_ref_stack_ix);
                    }

                    yy_this_psr_stack_layout = yy_en_right_rt_layout;
                    break;
                }
                case yy_en_right_rt_layout: {
                    break;
                }
                default: {
                    return;
                }
            }

            yy_ref_stack_ix = yy_new_psr_left_top;
            return;
        }

        public virtual void yy_psr_left_remove(int yy_ix, int yy_remove_count) {
            int yy_ttsep_local;

            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return;
                }
                case yy_en_left_rt_layout: {
                    if (yy_ref_stack_ix + yy_psr_stack_rt_ix < yy_ref_stack_max) {
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix, yy_ref_stack_ix);
                    }

                    yy_this_psr_stack_layout = yy_en_right_rt_layout;
                    break;
                }
                case yy_en_right_rt_layout: {
                    break;
                }
                case yy_en_left_only_layout: {
                    if (yy_remove_count < yy_ref_stack_ix) {
                        yy_ref_stack_ix -= yy_remove_count;

                        for (yy_ttsep_local = yy_ix; yy_ttsep_local < yy_ref_stack_ix; yy_ttsep_local++) {
                            ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ttsep_local, yy_ttsep_local + yy_remove_count);
                        }

                        return;
                    }

                    yy_ref_stack_ix = 0;
                    yy_this_psr_stack_layout = yy_en_empty_layout;
                    return;
                }
                default: {
                    return;
                }
            }

            if (yy_remove_count < yy_ref_stack_ix) {
                yy_ref_stack_ix -= yy_remove_count;

                for (yy_ttsep_local = yy_ix; yy_ttsep_local < yy_ref_stack_ix; yy_ttsep_local++) {
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ttsep_local, yy_ttsep_local + yy_remove_count);
                }

                return;
            }

            yy_ref_stack_ix = 0;
            return;
        }

        public virtual int yy_psr_left_type(int yy_ix) {
            return yy_ref_stack_type(yy_ix);
        }

        public virtual void yy_psr_rt_check_grow() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return;
                }
                case yy_en_left_only_layout: {
                    yy_ref_stack_check_grow(yy_ref_stack_ix + 1);
                    return;
                }
                case yy_en_left_rt_layout: {
                    yy_ref_stack_check_grow(yy_ref_stack_ix + yy_psr_stack_rt_ix + 1);
                    return;
                }
                case yy_en_right_rt_layout: {
                    yy_ref_stack_check_grow(yy_ref_stack_ix + yy_psr_stack_rt_ix + 1);
                    return;
                }
            }
            return;
        }

        public virtual void yy_psr_rt_create() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout:
                case yy_en_left_only_layout: {
                    yy_psr_rt_create_rt_empty();
                    return;
                }
                case yy_en_left_rt_layout: {
                    yy_ref_stack_check_grow(yy_ref_stack_ix + yy_psr_stack_rt_ix + 1);
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix, yy_ref_stack_ix);
                    yy_psr_stack_rt_ix++;

                    return;
                }
                case yy_en_right_rt_layout: {
                    yy_ref_stack_check_grow(yy_ref_stack_ix + yy_psr_stack_rt_ix + 1);
                    yy_psr_stack_rt_ix++;
                    yy_this_psr_stack_layout = yy_en_left_rt_layout;
                    return;
                }
            }
            return;
        }

        public virtual void yy_psr_rt_create_if_empty() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout:
                case yy_en_left_only_layout: {
                    yy_psr_rt_create_rt_empty();
                    return;
                }
                case yy_en_left_rt_layout:
                case yy_en_right_rt_layout: {
                    return;
                }
            }
            return;
        }

        public virtual void yy_psr_rt_create_rt_empty() {
            yy_ref_stack_check_grow(yy_ref_stack_ix + 1);
            yy_this_psr_stack_layout = yy_en_left_rt_layout;
            yy_psr_stack_rt_ix = 1;
        }

        public virtual bool yy_psr_rt_empty() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout:
                case yy_en_left_only_layout: {
                    return true;
                }
                case yy_en_left_rt_layout:
                case yy_en_right_rt_layout: {
                    return false;
                }
            }
            return true;
        }

        public virtual int yy_psr_rt_entries() {
            return yy_psr_stack_rt_ix;
        }

        public virtual int yy_psr_rt_int() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return 0;
                }
                case yy_en_left_only_layout: {
                    return 0;
                }
                case yy_en_left_rt_layout: {
                    return yy_ref_stack_int(yy_ref_stack_ix);
                }
                case yy_en_right_rt_layout: {
                    return yy_ref_stack_int(yy_ref_stack_max - yy_psr_stack_rt_ix);
                }
            }
            return 0;
        }

        public virtual int yy_psr_rt_int(int yy_ix) {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return 0;
                }
                case yy_en_left_only_layout: {
                    return 0;
                }
                case yy_en_left_rt_layout: {
                    if (yy_ix == 0) {
                        return yy_ref_stack_int(yy_ref_stack_ix);
                    }

                    return yy_ref_stack_int(yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix);
                }
                case yy_en_right_rt_layout: {
                    return yy_ref_stack_int(yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix);
                }
            }
            return 0;
        }

        public virtual int yy_psr_rt_set_int(int yy_value) {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return 0;
                }
                case yy_en_left_only_layout: {
                    return 0;
                }
                case yy_en_left_rt_layout: {
                    yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_ix);
                    yy_local_ref_obj.yy_int(yy_value);
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_ix, yy_local_ref_obj);

                    return yy_value;
                }
                case yy_en_right_rt_layout: {
                    yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix);
                    yy_local_ref_obj.yy_int(yy_value);
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix, yy_local_ref_obj);

                    return yy_value;
                }
            }
            return 0;
        }

        public virtual int yy_psr_rt_set_int(int yy_ix, int yy_value) {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return 0;
                }
                case yy_en_left_only_layout: {
                    return 0;
                }
                case yy_en_left_rt_layout: {
                    if (yy_ix == 0) {
                        yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_ix);
                        yy_local_ref_obj.yy_int(yy_value);
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_ix, yy_local_ref_obj);
                    } else {
                        yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix);
                        yy_local_ref_obj.yy_int(yy_value);
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix, yy_local_ref_obj);
                    }

                    return yy_value;
                }
                case yy_en_right_rt_layout: {
                    yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix);
                    yy_local_ref_obj.yy_int(yy_value);
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix, yy_local_ref_obj);

                    return yy_value;
                }
            }
            return 0;
        }

        public virtual void yy_psr_rt_pop(int yy_pop_count) {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout:
                case yy_en_left_only_layout: {
                    return;
                }
                case yy_en_left_rt_layout: {
                    if (yy_pop_count < yy_psr_stack_rt_ix) {
                        yy_psr_stack_rt_ix -= yy_pop_count;
                        yy_this_psr_stack_layout = yy_en_right_rt_layout;
                        return;
                    }

                    if (yy_ref_stack_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_empty_layout;
                        yy_psr_stack_rt_ix = 0;
                        return;
                    }

                    yy_this_psr_stack_layout = yy_en_left_only_layout;
                    yy_psr_stack_rt_ix = 0;
                    return;
                }
                case yy_en_right_rt_layout: {
                    if (yy_pop_count < yy_psr_stack_rt_ix) {
                        yy_psr_stack_rt_ix -= yy_pop_count;
                        return;
                    }

                    if (yy_ref_stack_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_empty_layout;
                        yy_psr_stack_rt_ix = 0;
                        return;
                    }

                    yy_this_psr_stack_layout = yy_en_left_only_layout;
                    yy_psr_stack_rt_ix = 0;
                    return;
                }
            }
            return;
        }

        public virtual void yy_psr_rt_rewind() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout:
                case yy_en_left_only_layout: {
                    return;
                }
                case yy_en_left_rt_layout:
                case yy_en_right_rt_layout: {
                    if (yy_ref_stack_ix == 0) {
                        yy_this_psr_stack_layout = yy_en_empty_layout;
                        yy_psr_stack_rt_ix = 0;
                        return;
                    }

                    yy_this_psr_stack_layout = yy_en_left_only_layout;
                    yy_psr_stack_rt_ix = 0;
                    return;
                }
            }
            return;
        }

        public virtual yy_ref_obj yy_psr_rt_top() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return null;
                }
                case yy_en_left_only_layout: {
                    return null;
                }
                case yy_en_left_rt_layout: {
                    return yy_ref_stack(yy_ref_stack_ix);
                }
                case yy_en_right_rt_layout: {
                    return yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix);
                }
            }
            return null;
        }

        public virtual yy_ref_obj yy_psr_rt_top(yy_ref_obj yy_new_psr_rt_top) {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return null;
                }
                case yy_en_left_only_layout: {
                    return null;
                }
                case yy_en_left_rt_layout: {
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_ix, yy_new_psr_rt_top);
                    return yy_ref_stack(yy_ref_stack_ix);
                }
                case yy_en_right_rt_layout: {
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix, yy_new_psr_rt_top);
                    return yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix);
                }
            }
            return null;
        }

        public virtual int yy_psr_rt_type() {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return 0;
                }
                case yy_en_left_only_layout: {
                    return 0;
                }
                case yy_en_left_rt_layout: {
                    return yy_ref_stack_type(yy_ref_stack_ix);
                }
                case yy_en_right_rt_layout: {
                    return yy_ref_stack_type(yy_ref_stack_max - yy_psr_stack_rt_ix);
                }
            }
            return 0;
        }

        public virtual int yy_psr_rt_type(int yy_ix) {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return 0;
                }
                case yy_en_left_only_layout: {
                    return 0;
                }
                case yy_en_left_rt_layout: {
                    if (yy_ix == 0) {
                        return yy_ref_stack_type(yy_ref_stack_ix);
                    }

                    return yy_ref_stack_type(yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix);
                }
                case yy_en_right_rt_layout: {
                    return yy_ref_stack_type(yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix);
                }
            }
            return 0;
        }

        public virtual int yy_psr_rt_type(int yy_ix, int yy_new_psr_rt_type) {
            switch (yy_this_psr_stack_layout) {
                case yy_en_empty_layout: {
                    return 0;
                }
                case yy_en_left_only_layout: {
                    return 0;
                }
                case yy_en_left_rt_layout: {
                    if (yy_ix == 0) {
                        yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_ix);
                        yy_local_ref_obj.yy_type(yy_new_psr_rt_type);
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_ix, yy_local_ref_obj);
                    } else {
                        yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix);
                        yy_local_ref_obj.yy_type(yy_new_psr_rt_type);
                        ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix, yy_local_ref_obj);
                    }

                    return yy_new_psr_rt_type;
                }
                case yy_en_right_rt_layout: {
                    yy_ref_obj yy_local_ref_obj = yy_ref_stack(yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix);
                    yy_local_ref_obj.yy_type(yy_new_psr_rt_type);
                    ((yy_ref_access_ptr) yy_ref_factory).yy_ref_factory_array_assign(yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ix, yy_local_ref_obj);

                    return yy_new_psr_rt_type;
                }
            }
            return 0;
        }

        public virtual int yy_psr_stack_layout() {
            return yy_this_psr_stack_layout;
        }


        public override object yy_restore_data(object yy_data_ptr) {
            yy_data_ptr = base.yy_restore_data(yy_data_ptr);
            int yy_ttsep_local;

            if (yy_psr_stack_rt_ix == 0) {
                return yy_data_ptr;
            }

            switch (yy_this_psr_stack_layout) {
                case yy_en_right_rt_layout: {
                    yy_data_ptr = yy_ref_factory.yy_ref_restore_data(yy_data_ptr, yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix);
                    break;
                }
                default: {
                    yy_data_ptr = yy_ref_factory.yy_ref_restore_data(yy_data_ptr, yy_ref_stack_area, yy_ref_stack_ix);
                    break;
                }
            }

            for (yy_ttsep_local = 1; yy_ttsep_local < yy_psr_stack_rt_ix; yy_ttsep_local++) {
                yy_data_ptr = yy_ref_factory.yy_ref_restore_data(yy_data_ptr, yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ttsep_local);
            }

            return yy_data_ptr;
        }


        public override object yy_save_data(object yy_data_ptr) {
            yy_data_ptr = base.yy_save_data(yy_data_ptr);
            int yy_ttsep_local;

            if (yy_psr_stack_rt_ix == 0) {
                return yy_data_ptr;
            }

            switch (yy_this_psr_stack_layout) {
                case yy_en_right_rt_layout: {
                    yy_data_ptr = yy_ref_factory.yy_ref_save_data(yy_data_ptr, yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix);
                    break;
                }
                default: {
                    yy_data_ptr = yy_ref_factory.yy_ref_save_data(yy_data_ptr, yy_ref_stack_area, yy_ref_stack_ix);
                    break;
                }
            }

            for (yy_ttsep_local = 1; yy_ttsep_local < yy_psr_stack_rt_ix; yy_ttsep_local++) {
                yy_data_ptr = yy_ref_factory.yy_ref_save_data(yy_data_ptr, yy_ref_stack_area, yy_ref_stack_max - yy_psr_stack_rt_ix + yy_ttsep_local);
            }

            return yy_data_ptr;
        }


        public override int yy_sizeof_data() {
            return 0;
        }
    }
}
