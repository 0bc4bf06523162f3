namespace Siemens.Welrator.Lang.Tags.DOLExternal.Validation
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

    /// <summary>
    /// Validates tags and constants as a batch, one at a time, or as raw input strings.
    /// </summary>
    public interface IValidationService
    {
        /// <summary>
        /// Validates all provided tags and creates an enumerable of <see cref="ITagErrorInfo"/> for all of them.
        /// </summary>
        /// <param name="tags">An enumerable of <see cref="ITag"/> in which the enumeration's 
        /// <see cref="IEnumerator{T}.Current"/> property may be <c>null</c> which will have no impact on the validation.
        /// </param>
        /// <param name="errors">When the method returns, contains an enumerable of <see cref="ITagErrorInfo"/> for any 
        /// invalid tag. As such, <paramref name="errors"/> is a sequence with the same exact size and sequence as 
        /// <paramref name="tags"/>, however, any <see cref="ITagErrorInfo"/> may not exactly correspond to the 
        /// <see cref="ITag"/> from which it was constructed if it was observed to be <c>null</c>. Thus, it is 
        /// well-defined for any <see cref="ITag"/> in <paramref name="tags"/> except <c>null</c>:
        /// <code>
        /// ITag tag;
        /// var index = ...; //< an index of anything in the enumeration, except for null values
        /// if (tag == null || !errors.ElementAt(index).Tag.Equals(tag))
        /// {   // Programmer error: tag != null must be valid tag if tag is not null.
        ///     InternalError(...);
        ///     return;
        /// }
        /// 
        /// //< any non-null tag must have one of these cases:
        /// if (): //< it was structured
        ///     return StructuredTagErrorContent(tag);
        /// else if (): //< is is a plain tag
        ///     return PlainTagErrorContent(tag);
        /// </code>
        /// Also, there must always be an <see cref="ITagErrorInfo"/> info object for a tag in the enumeration if the 
        /// method returns <c>true</c> and there is no error for the tag.
        /// </param>
        /// <returns><c>true</c> if all tags are valid and <paramref name="errors"/> is <c>null</c>, 
        /// <c>true</c> if <paramref name="tags"/> is empty element and <paramref name="errors"/> is <c>null</c>, 
        /// <c>false</c> if any tag is invalid and <paramref name="errors"/> is present.</returns>
        /// <exception cref="InvalidOperationException">When <paramref name="tags"/> is neither <c>null</c> not empty 
        /// and all tags in <paramref name="tags"/> have <c>null</c> references for the enumeration's <see 
        /// cref="IEnumerator{T}.Current"/> property.</exception>
        bool ValidateTags(IEnumerable<ITag> tags, out IEnumerable<ITagErrorInfo> errors);

        /// <summary>
        /// Validates a structured or plain tag.
        /// </summary>
        /// <param name="tag">A tag to validate.</param>
        /// <param name="statesOfInterest">User requested <see cref="TagStates"/> that may or may not be reflected by a 
        /// non-null <paramref name="info"/>. If invalid flags are passed, it will be ignored.</param>
        /// <param name="info">The user-requested validation information for <paramref name="tag"/>, 
        /// <paramref name="statesOfInterest"/> will only reflect particular <see cref="TagStates"/> if the actual
        /// tag has the same user interest reflected. If user interest is present, then <paramref name="info"/>
        /// will not be <c>null</c>. If no tags correspond to <paramref name="statesOfInterest"/>, then 
        /// <paramref name="info"/> will be an implementation-defined non-<c>null</c> value.</param>
        /// <exception cref="ArgumentNullException">When <paramref name="tag"/> is <c>null</c>.</exception>
        void ValidateTag(ITag tag, TagStates statesOfInterest, out ITagErrorInfo info);

        /// <summary>
        /// Validates all provided global-constants and creates an enumerable of the 
        /// <see cref="IGlobalConstantErrorInfo"/> for all of the provided elements.
        /// </summary>
        /// <param name="constants">An enumerable of <see cref="IGlobalConstant"/> in which the enumeration's 
        /// <see cref="IEnumerator{T}.Current"/> property may be <c>null</c> which will have no impact on the validation.
        /// </param>
        /// <param name="errors">When the method returns, contains an enumerable of 
        /// <see cref="IGlobalConstantErrorInfo"/> for any invalid global constant. As such, <paramref name="errors"/> 
        /// is a sequence with the same exact size and sequence as <paramref name="constants"/>, however, any 
        /// <see cref="IGlobalConstantErrorInfo"/> may not exactly correspond to the <see cref="IGlobalConstant"/> from 
        /// which it was constructed if it was observed to be <c>null</c>. Thus, it is well-defined for any 
        /// <see cref="IGlobalConstant"/> in <paramref name="constants"/> except <c>null</c>:
        /// <code>
        /// IGlobalConstant constant;
        /// var index = ...; //< an index of anything in the enumeration, except for null values
        /// if (constant == null || !errors.ElementAt(index).GlobalConstant.Equals(constant))
        /// {   // Programmer error: tag != null must be valid tag if tag is not null.
        ///     InternalError(...);
        ///     return;
        /// }
        /// </code>
        /// Also, there must always be an <see cref="IGlobalConstantErrorInfo"/> info object for a global constant in 
        /// the enumeration if the method returns <c>true</c> and there is no error for the global constant.
        /// </param>
        /// <returns><c>true</c> if all tags are valid and <paramref name="errors"/> is <c>null</c>, 
        /// <c>true</c> if <paramref name="constants"/> is empty element and <paramref name="errors"/> is <c>null</c>, 
        /// <c>false</c> if any tag is invalid and <paramref name="errors"/> is present.</returns>
        ///<exception cref="InvalidOperationException">When <paramref name="constants"/> is neither <c>null</c> not 
        /// empty and all global constants in <paramref name="constants"/> have <c>null</c> references for the 
        /// enumeration's <see cref="IEnumerator{T}.Current"/> property.</exception>
        bool ValidateGlobalConstants(
            IEnumerable<IGlobalConstant> constants, 
            out IEnumerable<IGlobalConstantErrorInfo> errors);

        /// <summary>
        /// Validates a global constant.
        /// </summary>
        /// <param name="constant">A global constant to validate.</param>
        /// <param name="statesOfInterest">User requested <see cref="GlobalConstantStates"/> that may or may not be 
        /// reflected by a non-null <paramref name="info"/>. If invalid flags are passed, it will be ignored.</param>
        /// <param name="info">The user-requested validation information for <paramref name="constant"/>, 
        /// <paramref name="statesOfInterest"/> will only reflect particular <see cref="GlobalConstantStates"/> if the 
        /// actual global constant has the same user interest reflected. If user interest is present, then 
        /// <paramref name="info"/> will not be <c>null</c>. If no global constants correspond to 
        /// <paramref name="statesOfInterest"/>, then <paramref name="info"/> will be an implementation-defined 
        /// non-<c>null</c> value.</param>
        /// <exception cref="ArgumentNullException">When <paramref name="constant"/> is <c>null</c>.</exception>
        void ValidateGlobalConstant(
            IGlobalConstant constant, 
            GlobalConstantStates statesOfInterest, 
            out IGlobalConstantErrorInfo info);

        /// <summary>
        /// The errors are returned through the out parameter instead of a return value.
        /// </summary>
        void ValidateName(string name, out IReadOnlyCollection<ErrorInfo> errors);

        /// <summary>
        /// Checks only that the address string is well formed.
        /// </summary>
        bool ValidateAddress(string address);

        /// <summary>
        /// Checks a type given by its name.
        /// </summary>
        bool ValidateDataType(string dataType);

        /// <summary>
        /// Checks a value string for a constant.
        /// </summary>
        bool ValidateValue(string value);

        /// <summary>
        /// Turns an ErrorInfo into a localized message.
        /// </summary>
        MultiLanguageString GetValidationMessage(ErrorInfo info);
    }
}
