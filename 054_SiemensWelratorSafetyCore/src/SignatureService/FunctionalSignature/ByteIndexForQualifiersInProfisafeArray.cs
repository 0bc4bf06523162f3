namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /*!
    \~    \brief The byte index may be an implicit substitution of a dynamic reference.
    */


    /*!
    The byte index may be an implicit substitution of a dynamic
    reference. The appropriate analysis of the disassembled result has to be
    introduced to the FUCD by parameterized instructions.
    Identifier: CA_F7BE8A842E836AE1
    Ids: 56165;63904;138102;276225;122599;147029;103854;955765;11263030;71967;109282
     */
    public class ByteIndexForQualifiersInProfisafeArray
    {
        /*!
        \~    \brief Value as defined as internal local store

        \~English
        The byte index may be an implicit substitution of a dynamic
        reference. The appropriate analysis of the disassembled result has to be
        introduced to the FUCD by parameterized instructions.
        Identifier: CA_F7BE8A842E836AE1
        Ids: 56165;63904;138102;276225;122599;147029;103854;955765;11263030;71967;109282

        \~German
        Der Byte-Index kann auch als unaufgelöste Indirektion auftreten.
        Für den korrekten Nachbau in der Analyse des Disassemblats wird in
        solchen Fällen eine parametrierte Instruktion in der FUCD
        verwendet.
        Identifier: CA_F7BE8A842E836AE1
        Ids: 56165;63904;138102;276225;122599;147029;103854;955765;11263030;71967;109282

        \~Chinesisch
        The byte index may be an implicit substitution of a dynamic
        reference. The appropriate analysis of the disassembled result has to be
        introduced to the FUCD by parameterized instructions.
        Identifier: CA_F7BE8A842E836AE1
        Ids: 56165;63904;138102;276225;122599;147029;103854;955765;11263030;71967;109282
         */
        public uint Value
        {
            // Read-only after construction; the byte index is fixed for the lifetime of the
            // instance.
            get;
        }

        /*!
        \~    \brief Initializes a new instance of the ByteIndexForQualifiersInProfisafeArray class based on the uint parameter

        \~English
        The byte index may be an implicit substitution of a dynamic
        reference. The appropriate analysis of the disassembled result has to be
        introduced to the FUCD by parameterized instructions.
        Identifier: CA_F7BE8A842E836AE1
        Ids: 56165;63904;138102;276225;122599;147029;103854;955765;11263030;71967;109282

        \~German
        Der Byte-Index kann auch als unaufgelöste Indirektion auftreten.
        Für den korrekten Nachbau in der Analyse des Disassemblats wird in
        solchen Fällen eine parametrierte Instruktion in der FUCD
        verwendet.
        Identifier: CA_F7BE8A842E836AE1
        Ids: 56165;63904;138102;276225;122599;147029;103854;955765;11263030;71967;109282

        \~Chinesisch
        The byte index may be an implicit substitution of a dynamic
        reference. The appropriate analysis of the disassembled result has to be
        introduced to the FUCD by parameterized instructions.
        Identifier: CA_F7BE8A842E836AE1
        Ids: 56165;63904;138102;276225;122599;147029;103854;955765;11263030;71967;109282

        \~
            \sa Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ByteIndexForQualifiersInProfisafeArray.Value
         */
        public ByteIndexForQualifiersInProfisafeArray(uint value)
        {
            // Any uint is accepted; no range check is applied to the byte index here.
            Value = value;
        }
    }
}
