using System;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    /// <summary>
    /// Defines the necessary data required to create a new Library instance data block
    /// </summary>
    [Serializable]
    public class LibraryInstanceDataBlockData
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="LibraryInstanceDataBlockData" /> class.
        /// </summary>
        /// <param name="libraryInstanceDbData">The library instance database data.</param>
        /// <param name="dataTypeName">Name of the data type.</param>
        /// <param name="dataTypeReference">The data type reference.</param>
        public LibraryInstanceDataBlockData(LibraryInstanceDBData libraryInstanceDbData, string dataTypeName, string dataTypeReference)
        {
            LibraryInstanceDbData = libraryInstanceDbData;
            DataTypeName = dataTypeName;
            DataTypeReference = dataTypeReference;
        }

        /// <summary>
        /// Gets the library instance database data.
        /// </summary>
        public LibraryInstanceDBData LibraryInstanceDbData
        {
            get;
        }

        /// <summary>
        /// Gets the name of the data type.
        /// </summary>
        public string DataTypeName
        {
            get;
        }

        /// <summary>
        /// Gets the data type reference.
        /// </summary>
        public string DataTypeReference
        {
            get;
        }
    }
}
