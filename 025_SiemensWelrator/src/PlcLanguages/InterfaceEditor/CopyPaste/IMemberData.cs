using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
    /// <summary>
    /// Container interface for the data of one interface member which has to be serialized.
    /// </summary>
    /// <remarks>
    /// The elements of the array and the members of the structure are accessed recursively
    /// if IsArrayType/IsStructType attribute are <c>true</c>. 
    /// </remarks>
    public interface IMemberData
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        string Value { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        string Type { get; set; }

        /// <summary>
        /// Gets or sets a value whether this member is an overlay member.
        /// </summary>
        bool IsOverlayMember { get; set; }

        /// <summary>
        /// Gets or sets the name of the corresponding overlay member for the current member.<br/>
        /// Is only set for constraints in typefoundation member from library.
        /// </summary>
        string OverlayMemberName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [user visible].
        /// </summary>
        /// <value><c>true</c> if [user visible]; otherwise, <c>false</c>.</value>
        bool IsUserVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [user read only].
        /// </summary>
        /// <value><c>true</c> if [user read only]; otherwise, <c>false</c>.</value>
        bool IsUserReadOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [HMI relevant].
        /// </summary>
        /// <value><c>true</c> if [HMI relevant]; otherwise, <c>false</c>.</value>
        bool IsHMIRelevant { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [HMI read only].
        /// </summary>
        /// <value><c>true</c> if [HMI read only]; otherwise, <c>false</c>.</value>
        bool IsHMIReadOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible in HMI.
        /// </summary>
        bool IsHMIVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is setpoint.
        /// </summary>
        bool SetPoint { get; set; }

        /// <summary>
        /// Gets or sets the comment dictionary.
        /// Key is a culture symbol and represents the culture of the comment.
        /// </summary>
        /// <value>The comment dictionary.</value>
        IDictionary<string, string> CommentDictionary { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a structured datatype with members.
        /// </summary>
        bool StructuredDataType { get; set; }

        /// <summary>
        /// Gets the sublines.
        /// </summary>
        IList<MemberData> Sublines { get; }

        /// <summary>
        /// Gets or sets the initial values of an array member.
        /// </summary>
        /// <value>The array values.</value>
        /// <remarks>
        /// Is only set if the memberhandle type is an array type.
        /// </remarks>
        IDictionary<string, string> ArrayValues { get; set; }
        /// <summary>
        /// Gets or sets the comments of the elements of an array member.
        /// </summary>
        /// <value>The array comments.</value>
        /// <remarks>
        /// Is only set if the memberhandle type is an array type.
        /// </remarks>
        IDictionary<string, IDictionary<string, string>> ArrayComments { get; set; }
    }
}
