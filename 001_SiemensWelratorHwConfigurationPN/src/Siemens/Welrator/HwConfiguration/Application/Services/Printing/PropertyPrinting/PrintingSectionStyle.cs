namespace Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting
{
    /// <summary>How a section of the printed property pages is laid out.</summary>
    public enum PrintingSectionStyle
    {
        Normal = 0,
        General = 1,
        Section = 2,
        GeneratedSection = 3,
        Header1 = 4,
        Heading1 = 5,
        HeadingWithValue = 6,
        Inline = 7,
        Plain = 8,
        Table = 9,
        Standard = 10,
        Header = 11,
        Heading = 12,
        Blocktext = 13,
        BoxStyle = 14,
        FieldSet = 15,
        GridItem = 16,
        PropertyCollectionSection = 17,
        WrapText = 18,
        // Members the RSE (parts 047, 048) names (values after the highest):
        Collapsed = 19,
        NameOnly = 20,
        TableRow = 21,
    }
}
