namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class NewSymbolGridResource
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal NewSymbolGridResource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.NewSymbolGridRe" +
                            "source", typeof(NewSymbolGridResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Address ähnelt.
        /// </summary>
        internal static string Heading_ColumnHeader_Address
        {
            get
            {
                return ResourceManager.GetString("Heading_ColumnHeader_Address", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Comment ähnelt.
        /// </summary>
        internal static string Heading_ColumnHeader_Comment
        {
            get
            {
                return ResourceManager.GetString("Heading_ColumnHeader_Comment", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Data type ähnelt.
        /// </summary>
        internal static string Heading_ColumnHeader_Datatype
        {
            get
            {
                return ResourceManager.GetString("Heading_ColumnHeader_Datatype", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        internal static string Heading_ColumnHeader_Name
        {
            get
            {
                return ResourceManager.GetString("Heading_ColumnHeader_Name", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Section ähnelt.
        /// </summary>
        internal static string Heading_ColumnHeader_Section
        {
            get
            {
                return ResourceManager.GetString("Heading_ColumnHeader_Section", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tagtable ähnelt.
        /// </summary>
        internal static string Heading_ColumnHeader_TagTable
        {
            get
            {
                return ResourceManager.GetString("Heading_ColumnHeader_TagTable", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Switch to syntax for direct addresses ähnelt.
        /// </summary>
        internal static string Tooltip_AddressColumHeader
        {
            get
            {
                return ResourceManager.GetString("Tooltip_AddressColumHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enter the comment here ähnelt.
        /// </summary>
        internal static string Tooltip_CommentColumHeader
        {
            get
            {
                return ResourceManager.GetString("Tooltip_CommentColumHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select a data type from the drop-down list ähnelt.
        /// </summary>
        internal static string Tooltip_DatatypeColumHeader
        {
            get
            {
                return ResourceManager.GetString("Tooltip_DatatypeColumHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enter a name ähnelt.
        /// </summary>
        internal static string Tooltip_NameColumHeader
        {
            get
            {
                return ResourceManager.GetString("Tooltip_NameColumHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Section in the tag table where you want the symbol to be entered. All existing tag tables of the project are available context-sensitively in the drop-down list. Alternatively, you can enter the name for a new tag table. The new tag table will automatically be inserted into the project tree upon insertion. ähnelt.
        /// </summary>
        internal static string Tooltip_SectionColumHeader
        {
            get
            {
                return ResourceManager.GetString("Tooltip_SectionColumHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tag table in which the new symbol should be entered ähnelt.
        /// </summary>
        internal static string Tooltip_TagtableColumHeader
        {
            get
            {
                return ResourceManager.GetString("Tooltip_TagtableColumHeader", resourceCulture);
            }
        }
    }
}
