/*
 * Defines one public enumeration of named constants whose numeric values follow their order of
 * declaration.
 */
namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
    public enum TextTranslationEnum
    {
        /// <summary>
        /// Only this member has an explicit value; each later one is one more than the member
        /// before it, so inserting or reordering members changes the numbers of all members after
        /// it.
        /// </summary>
        MessageTitle = 0,
        MessageInfo,
        Project,
        DateTime,
        Read,
        LanguageSetting,
        Imported,
        ImportCompleted,
        OnlyOneLanguage,
        DifferentLanguages,
        LanguageNotSupport,
        Source,
        Target,
        UnableToDestination,
        FileLanguage,
        ExportFrom,
        Exported,
        UnableToFindFile,
        SettingValue,
        ImportCancel,
        ExportedCompleted,
        CSVFormat,
        ExcelFormat,
        ProgressImport,
        ProgressExport,
        MultiExport,
        MultiImport,
        ExportPathValid,
        TextUnChecked,
        NoTargetLanguage,
        NoExportFiles,
        ImportPathValid,
        ImportPathNotExist,
        SelectedImportLanguage,
        Tested,
        NoContainSelectedLanguage,
        ContainInvalidLanguage,
        RightArrow,
        ImportPrepare,
        ExportedDiff,
        TranslationExist,
        TranslationOfFileExist,
        ExportCancel,
        WantToCreate,
        IOException,
        ExportStart,
        ExportAdd,
        /// <summary>
        /// As the last member, MoreThanTwoLanguages holds the highest value, 47.
        /// </summary>
        MoreThanTwoLanguages
    }
}
