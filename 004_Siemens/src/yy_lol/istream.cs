namespace yy_lol {
    
    [System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
    public class istream {
        public static istream cin;
        public const int beg = 0;
        
        public virtual char get() { return 'a'; }
        public virtual void ungetc(int ch) {}
        public virtual int seekg(int seek_pos, int seek_kind) { return 0;}
        public virtual streampos tellg() {return default(streampos);}
        public static implicit operator bool(istream x) { return false; }
    }
}
