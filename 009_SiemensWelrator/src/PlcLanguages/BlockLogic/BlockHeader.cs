/*
 * Reads and writes a block's header data: the per-language title kept in the core attributes, the
 * per-language comment kept in the general block source data, and four extended header strings
 * (family, name, author, version) kept in a separate attribute set. Header strings are checked
 * against a constraint dictionary chosen by PLC kind. The setters return the logged feedback
 * message on failure, push valid values into a valid classic loadable binary, and mark the block
 * through timestamps and a fingerprint. XML import and export of the extended header and of the
 * title and comment dictionaries use matching names, and compile-time validation reports each
 * failing header string through its property adapter.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic {
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Blocks.DOLInternal;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Extensions;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;

    internal sealed class BlockHeader : IBlockHeaderInternal {
        /// <summary>
        /// Block whose core object, PLC, timestamps and feedback context every member uses; never
        /// null.
        /// </summary>
        private readonly IIECPLObject m_IECPLObject;
        private ICoreObject CoreObject {
            get {
                return m_IECPLObject.CoreObject;
            }
        }

        private ICoreAttributes CoreAttributes {
            get {
                return CoreObject.GetCoreAttributes();
            }
        }

        private IGeneralBlockSourceData GeneralBlockSourceData {
            get {
                return CoreObject.GetAttributeSet<IGeneralBlockSourceData>();
            }
        }

        /// <summary>
        /// Header attribute set fetched once and then reused for the life of this object.
        /// </summary>
        private VelvoTroHeaderData m_HeaderData;
        private VelvoTroHeaderData HeaderData {
            get {
                return m_HeaderData ?? (m_HeaderData = CoreObject.GetAttributeSet<VelvoTroHeaderData>());
            }
        }

        private CultureInfo CurrentProjectLanguage {
            get {
                return CommentUtilities.CurrentProjectLanguage(CoreObject.Context);
            }
        }

        private ICultureManager CultureManager {
            get {
                return CommentUtilities.GetCultureManager(CoreObject.Context);
            }
        }

        /// <summary>
        /// Cached on first use, so the choice between the two constraint sets follows IsPlusPLC at
        /// that moment only.
        /// </summary>
        private IDictionary<string, IConstraint> m_Constraints;
        private IDictionary<string, IConstraint> Constraints {
            get {
                return m_Constraints ?? (m_Constraints = BlockLogic.Constraints.GetConstraintDictionary( IsPlusPLC ));
            }
        }

        /// <summary>
        /// Normally taken from the block's PLC; while library generation runs, it is derived from
        /// the target group in the general block source data instead.
        /// </summary>
        private bool IsPlusPLC {
            get {
                if( !ApplicationContext<PlcLibraryGeneration>.IsRunning ) {
                    return m_IECPLObject.PLC.IsPlusPLC;
                }
                return GeneralBlockSourceData.TargetGroup == TargetGroup.S71500;
            }
        }

        /// <summary>
        /// Null unless the block's loadable binary is a ClassicLoadableBinary that reports itself
        /// valid; the header setters then skip the binary.
        /// </summary>
        private IClassicLoadableBinaryInternal ClassicLoadableBinary {
            get {
                ClassicLoadableBinary lb = m_IECPLObject.LoadableBinary as ClassicLoadableBinary;
                if( lb == null ) {
                    return null;
                }
                return lb.IsValid ? lb : null;
            }
        }

        public BlockHeader(IIECPLObject iecplObject) {
            if( iecplObject == null )
                throw new ArgumentNullException("iecplObject");

            m_IECPLObject = iecplObject;
        }

        public string Title {
            get {
                // Empty when no title text exists or none is set for the current project language.
                return CoreAttributes.Comment?[CurrentProjectLanguage] ?? string.Empty;
            }
            set {
                SetTitle(value);
            }
        }

        /// <summary>
        /// Without a culture, the current project language is used. Nothing happens when the title
        /// is null or empty and that language has no text yet, so a title can be cleared but no
        /// empty text is created. A category is attached before the first write, the text is
        /// written back to the core attributes, and TitleModified is stamped.
        /// </summary>
        public void SetTitle(string title, CultureInfo cultureInfo=null) {
            if( cultureInfo == null )
                cultureInfo = CurrentProjectLanguage;

            // We are using here 'CoreObject.GetCoreAttributes().Comment', because if there is no Title, we don't want to create it
            var comment = CoreAttributes.Comment;
            if( !string.IsNullOrEmpty( title ) || comment[cultureInfo] != null ) {
                // Set Title
                var category = comment.GetCategory(CoreObject);
                if (category == null) {
                    category = CommentUtilities.GetOrCreateCategory(CoreObject.Context);
                    comment.UseCategory(category);
                }
                comment[cultureInfo] = title;
                CoreAttributes.Comment = comment;
                m_IECPLObject.TimeStamps.Set(Timestamps.TitleModified);
            }
        }

        public IDictionary<CultureInfo, string> TitleDictionary {
            get {
                var cultureManager = CultureManager;
                // One entry per culture used by the project, with an empty string where the title
                // has no text for it.
                var dictionary = new PEDictionary<CultureInfo, string>(cultureManager.GetUsedCultures().Count);
                var description = CoreAttributes.Comment;
                foreach( CultureInfo ci in cultureManager.GetUsedCultures() ) {
                    dictionary.Add( ci, description[ci] ?? string.Empty );
                }
                return dictionary;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                var supportedCultureManager = CultureManager;
                // Entries for cultures the project does not use are skipped silently; the check
                // looks the culture up again by its LCID.
                foreach (var item in value) {
                    var cultureInfo = item.Key;
                    if (supportedCultureManager.IsUsedCulture(CultureInfo.GetCultureInfo(cultureInfo.LCID))) {
                        SetTitle(item.Value, cultureInfo);
                    }
                }
            }
        }

        public string Comment {
            get {
                return GeneralBlockSourceData.Comment?[CurrentProjectLanguage] ?? string.Empty;
            }
            set {
                SetComment(value);
            }
        }

        public void SetComment(string comment, CultureInfo cultureInfo=null) {
            // When no comment object exists yet, an empty comment returns without creating one;
            // otherwise a categorized text is created first.
            if( GeneralBlockSourceData.Comment == null ) {
                // BAD extra checking here, because created empty comments in some pages in WE causing invoke UDA's
                if( string.IsNullOrEmpty( comment ) )
                    return;

                GeneralBlockSourceData.Comment = CommentUtilities.CreateCategorizedCoreText(CoreObject, true);
            }

            GeneralBlockSourceData.Comment[cultureInfo ?? CurrentProjectLanguage] = comment;
            // Set the timestamp
            TimestampType timestamp = m_IECPLObject.PLC.IsClassicPLC ? TimestampType.BuildModelChanged : TimestampType.ModelChanged;
            m_IECPLObject.TimeStamps.Set( timestamp );
        }

        public IDictionary<CultureInfo, string> CommentDictionary {
            get {
                var cultureManager = CultureManager;
                // Same shape as TitleDictionary but taken from the general block source data; a
                // missing comment object gives empty strings for every used culture.
                var dictionary = new PEDictionary<CultureInfo, string>(cultureManager.GetUsedCultures().Count);
                var comment = GeneralBlockSourceData.Comment;
                foreach( CultureInfo ci in CultureManager.GetUsedCultures() ) {
                    dictionary.Add( ci, comment?[ci] ?? string.Empty );
                }
                return dictionary;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                var supportedCultureManager = CultureManager;
                foreach (var item in value) {
                    var cultureInfo = item.Key;
                    if (supportedCultureManager.IsUsedCulture(CultureInfo.GetCultureInfo(cultureInfo.LCID))) {
                        SetComment(item.Value, cultureInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike TitleDictionary, this lists the cultures the title text itself holds, whether or
        /// not the project uses them; it is empty when there is no title text.
        /// </summary>
        public IDictionary<CultureInfo, string> GetAllDefinedLanguagesOfTitle()
        {
            var title = CoreAttributes.Comment;
            CultureInfo [] cultures = title?.GetAllCultures() ?? new CultureInfo[0];
            var titlePEDictionary = new PEDictionary<CultureInfo, string>(cultures.Length);
            foreach (var c in cultures)
            {
                titlePEDictionary.Add(c, title[c] ?? string.Empty);
            }
            return titlePEDictionary;
        }

        public IDictionary<CultureInfo, string> GetAllDefinedLanguagesOfComment()
        {
            var generalBlockComment = GeneralBlockSourceData.Comment;
            // Same as for the title, but over the block comment; no comment object gives an empty
            // dictionary.
            CultureInfo[] cultures = generalBlockComment?.GetAllCultures() ?? new CultureInfo[0];
            var titlePEDictionary = new PEDictionary<CultureInfo, string>(cultures.Length);
            foreach (var c in cultures)
            {
                titlePEDictionary.Add(c, generalBlockComment[c] ?? string.Empty);
            }
            return titlePEDictionary;
        }

        /// <summary>
        /// The private setters of Author, Family, HeaderName and Version write the header data and
        /// call HeaderModified; the public Set methods go through them.
        /// </summary>
        public string Author {
            get {
                return HeaderData.HeaderAuthor;
            }
            private set {
                HeaderData.HeaderAuthor = value;
                HeaderModified();
            }
        }

        public string Family {
            get {
                return HeaderData.HeaderFamily;
            }
            private set {
                HeaderData.HeaderFamily = value;
                HeaderModified();
            }
        }

        public string HeaderName {
            get {
                return HeaderData.HeaderName;
            }
            private set {
                HeaderData.HeaderName = value;
                HeaderModified();
            }
        }

        public string Version {
            get {
                return HeaderData.HeaderVersion;
            }
            private set {
                HeaderData.HeaderVersion = value;
                HeaderModified();
            }
        }

        public string GetHeaderVersion(out IMessageCell message)
        {
            // Validates the stored value; the message is null when it passes.
            message = ValidateAttribute("HeaderVersion", Version, "BL_INVALID_VERSION_STRING");
            return Version;
        }

        /// <summary>
        /// On success, the version is normalized by FormatVersionString before it is stored and
        /// passed to a classic binary. On failure, the raw string is stored anyway and SetMakeBlock
        /// is called. The returned message is null on success.
        /// </summary>
        public IMessageCell SetHeaderVersion(string version)
        {
            var m = ValidateAttribute("HeaderVersion", version, "BL_INVALID_VERSION_STRING");
            if (m == null)
            {
                Version = FormatVersionString(version);
                var clb = ClassicLoadableBinary;
                if (clb != null)
                {
                    clb.SetHeaderVersion(Version);
                }
            }
            else
            {
                Version = version;
                SetMakeBlock();
            }

            return m;
        }

        private static string FormatVersionString(string version)
        {
            // Example: "01.2" matches val1 "1." through the optional leading zero and val2 "2",
            // giving "1.2"; "10.5" takes the second branch and stays "10.5". The result is rebuilt
            // from the two groups only, and a string without a match is returned unchanged.
            var regex = new Regex(@"([0]?(?<val1>\d\.)|(?<val1>\d+\.))((?<val2>\d+)||(?<val2>\d+))");
            var result = regex.Match(version);
            return result.Success ? result.Result(@"${val1}${val2}") : version;
        }

        public string GetHeaderName(out IMessageCell message)
        {
            message = ValidateAttribute("HeaderName", HeaderName);
            return HeaderName;
        }

        /// <summary>
        /// Unlike SetHeaderVersion, the name is stored as given in both cases; only a valid name is
        /// written to a classic binary, as UTF-8 bytes.
        /// </summary>
        public IMessageCell SetHeaderName(string headerName)
        {
            var m = ValidateAttribute("HeaderName", headerName);
            if (m == null)
            {
                var clb = ClassicLoadableBinary;
                if (clb != null)
                {
                    clb.SetHeaderName(Encoding.UTF8.GetBytes(headerName));
                }
            }
            else
            {
                SetMakeBlock();
            }
            HeaderName = headerName;
            return m;
        }

        public string GetHeaderFamily(out IMessageCell message)
        {
            message = ValidateAttribute("HeaderFamily", Family, "BL_INVALID_CHARACTERS_IN_STRING_OF_FAMILY");
            return Family;
        }

        /// <summary>
        /// Same pattern as SetHeaderName, with a dedicated message for invalid characters.
        /// </summary>
        public IMessageCell SetHeaderFamily(string family)
        {
            var m = ValidateAttribute("HeaderFamily", family, "BL_INVALID_CHARACTERS_IN_STRING_OF_FAMILY");
            if (m == null)
            {
                var clb = ClassicLoadableBinary;
                if (clb != null)
                {
                    clb.SetHeaderFamily(Encoding.UTF8.GetBytes(family));
                }
            }
            else
            {
                SetMakeBlock();
            }
            Family = family;
            return m;
        }

        public string GetHeaderAuthor(out IMessageCell message)
        {
            message = ValidateAttribute("HeaderAuthor", Author);
            return Author;
        }

        /// <summary>
        /// Same pattern as SetHeaderName.
        /// </summary>
        public IMessageCell SetHeaderAuthor(string author)
        {
            var m = ValidateAttribute("HeaderAuthor", author);
            if (m == null)
            {
                var clb = ClassicLoadableBinary;
                if (clb != null)
                {
                    clb.SetHeaderAuthor(Encoding.UTF8.GetBytes(author));
                }
            }
            else
            {
                SetMakeBlock();
            }
            Author = author;
            return m;
        }

        /// <summary>
        /// Returns null when the value passes or no constraint exists for the attribute. Any
        /// failure other than a wrong regular expression is reported as too long; a regex failure
        /// uses the caller's message or the generic invalid-characters one. With no feedback
        /// context, the result is null as well.
        /// </summary>
        private IMessageCell ValidateAttribute(string attribute, string attributeValue, string regExFailureMessage = null)
        {
            var validationResult = ValidateAttribute(Constraints, attribute, attributeValue);
            if (validationResult == ConstraintFailure.NoFailure)
            {
                return null;
            }

            var messageType = "BL_STRING_TOO_LONG"; // expected validation type = ConstraintFailure.HasWrongLength 
            if (validationResult == ConstraintFailure.HasWrongRegEx)
            {
                messageType = regExFailureMessage ?? "BL_INVALID_CHARACTERS_IN_STRING";
            }

            return ((IecplObjectBase)m_IECPLObject).FeedbackContext?.Log("FeedbackBlocklogic",
                messageType,
                default(DisplayStrategy));
        }

        /// <summary>
        /// Every header string change stamps TitleModified and invalidates the general fingerprint.
        /// </summary>
        private void HeaderModified() {
            m_IECPLObject.TimeStamps.Set(Timestamps.TitleModified);
            CoreObject.InvalidateFingerprint(FingerprintId.General);
        }

        /// <summary>
        /// Reads the four attributes of the current element directly into the header data, so no
        /// timestamp or fingerprint is touched, and absent attributes keep their values. The reader
        /// is then advanced by one node.
        /// </summary>
        internal void ImportExtendedHeader(XmlReader reader, ImportFlags flags) {
            if( reader == null )
                throw new ArgumentNullException("reader");

            var headerData = HeaderData;

            if( reader.MoveToAttribute( "Ext_Family" ) ) {
                headerData.HeaderFamily = reader.Value;
            }

            if( reader.MoveToAttribute( "Ext_Name" ) ) {
                headerData.HeaderName = reader.Value;
            }

            if( reader.MoveToAttribute( "Ext_Producer" ) ) {
                headerData.HeaderAuthor = reader.Value;
            }

            if( reader.MoveToAttribute( "Ext_Version" ) ) {
                headerData.HeaderVersion = reader.Value;
            }

            reader.Read();

            // check the strings, if they are valid
            if( ImportFlags.IsBlockValidationNeeded == (flags & ImportFlags.IsBlockValidationNeeded) ) {
                var targetConstraints = Constraints;
                ValidateImport( "HeaderFamily", headerData.HeaderFamily, "Ext_Family", targetConstraints );
                ValidateImport( "HeaderName",     headerData.HeaderName, "Ext_Name", targetConstraints );
                ValidateImport( "HeaderAuthor", headerData.HeaderAuthor, "Ext_Producer", targetConstraints );
                ValidateImport( "HeaderVersion", headerData.HeaderVersion, "Ext_Version", targetConstraints );
            }
        }

        /// <summary>
        /// Writes the same attribute names that ImportExtendedHeader reads, taken from the current
        /// header values.
        /// </summary>
        internal void ExportExtendedHeader(XmlWriter xw) {
            if( xw == null )
                throw new ArgumentNullException("xw");

            xw.WriteStartElement( "EXTENDED_HEADER" );
            xw.WriteAttributeString( "Ext_Family", Family );
            xw.WriteAttributeString( "Ext_Name", HeaderName );
            xw.WriteAttributeString( "Ext_Producer", Author );
            xw.WriteAttributeString( "Ext_Version", Version );
            xw.WriteEndElement();
        }

        /// <summary>
        /// Null or empty values are never checked; a failure throws with the XML attribute name and
        /// the value in the message.
        /// </summary>
        private static void ValidateImport(string attributeName, string attributeValue, string xmlAttributeName, IDictionary<string, IConstraint> targetConstraints) {
            if( String.IsNullOrEmpty( attributeValue ) )
                return;

            ConstraintFailure failure = ValidateAttribute( targetConstraints, attributeName, attributeValue );
            if( failure == ConstraintFailure.HasWrongRegEx ) {
                throw new BlockLogicException( "' ExtendedHeader attribute " + xmlAttributeName + " '" + attributeValue + "' is not valid, because invalid characters in string '" );
            }
            else if( failure == ConstraintFailure.HasWrongLength ) {
                throw new BlockLogicException( "' ExtendedHeader attribute " + xmlAttributeName + " '" + attributeValue + "' is not valid, because string is too long '" );
            }
        }

        /// <summary>
        /// A missing dictionary, or no constraint for the attribute, counts as NoFailure.
        /// </summary>
        private static ConstraintFailure ValidateAttribute(IDictionary<string, IConstraint> targetConstraints, string attribute, string attributeValue)
        {
            ConstraintFailure constraintFailure = ConstraintFailure.NoFailure;
            IConstraint constraintToTest;
            if (targetConstraints != null &&
                targetConstraints.TryGetValue(attribute, out constraintToTest))
            {
                constraintFailure = constraintToTest.Validate(attributeValue);
            }
            return constraintFailure;
        }

        public void ExportTitleAndComment(XmlWriter xw) {
            if( xw == null )
                throw new ArgumentNullException("xw");

            ExportTextDictionary( xw, TitleDictionary, "Titles", "Title" );
            ExportTextDictionary( xw, CommentDictionary, "Comments", "Comment" );
        }

        /// <summary>
        /// Writes nothing, not even the group element, when every text is empty; otherwise it
        /// writes one item per non-empty text with the culture name, such as "en-US", and the text.
        /// Example: {en-US: "", de-DE: "Start"} gives a single item for de-DE.
        /// </summary>
        private static void ExportTextDictionary(XmlWriter xw, IDictionary<CultureInfo, string> titles, string groupName, string itemName) {
            bool all_titles_is_empty = true;
            foreach( var entry in titles ) {
               all_titles_is_empty &= String.IsNullOrEmpty( entry.Value );
            }
            if( all_titles_is_empty )
                return;

            xw.WriteStartElement( groupName );
            foreach( var entry in titles ) {
                if( String.IsNullOrEmpty( entry.Value ) )
                    continue;

                xw.WriteStartElement( itemName );
                xw.WriteAttributeString( "CultureName", entry.Key.ToString() );
                xw.WriteAttributeString( "Text", entry.Value );
                xw.WriteEndElement();
            }
            xw.WriteEndElement();
        }

        /// <summary>
        /// Validates the header of this block on compile.
        /// </summary>
        /// <param name="feedback"> Feedback for block. </param>
        /// <returns> True, if it is valid; false otherwise. </returns>
        public bool ValidateOnCompile(IFeedbackContext feedback) {
            // Objects that are not IBlockBase have no header to check and always pass.
            if( !(m_IECPLObject is IBlockBase) ) {
                return true;
            }

            bool isValid = true;

            // All four strings are checked without stopping, so each failing one is reported.
            ValidateOnCompile(ref isValid, "HeaderName", HeaderName, feedback);
            ValidateOnCompile(ref isValid, "HeaderVersion", Version, feedback);
            ValidateOnCompile(ref isValid, "HeaderFamily", Family, feedback);
            ValidateOnCompile(ref isValid, "HeaderAuthor", Author, feedback);

            return isValid;
        }

        /// <summary>
        /// Attributes without a constraint pass. On a failure, the attribute's property adapter
        /// logs its own message into the feedback, and a missing adapter throws
        /// InvalidOperationException; the result is set to false even when no feedback is given.
        /// </summary>
        private void ValidateOnCompile(ref bool result, string attributeName, string value, IFeedbackContext feedback) {
            IConstraint constraint;
            if( !Constraints.TryGetValue( attributeName, out constraint ) ) {
                return;
            }
            if( constraint.Validate(value) == ConstraintFailure.NoFailure ) {
                return;
            }

            if( feedback != null ) {
                var propAbstractor = (IPropertyAdapterExtend)m_IECPLObject.TryGetPropertyAdapter(attributeName);
                if( propAbstractor == null ) {
                    throw new InvalidOperationException( CoreObject.GetName() + ": property adapter is missing = " + attributeName );
                }

                IMessageCell message;
                propAbstractor.ValidateOnCompile(feedback, out message);
            }

            result = false;
        }

        private void SetMakeBlock() {
            // Called by the header setters when the new value failed validation.
            m_IECPLObject.BuildInfo.SetMakeBody(false);
        }
    }
}
