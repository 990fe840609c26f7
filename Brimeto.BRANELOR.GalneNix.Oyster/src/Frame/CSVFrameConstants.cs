namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    /// <summary>
    /// Constants used by the CSV Frame Building
    /// </summary>
    public static class CSVFrameConstants
    {
        /// <summary>
        /// Characters reserved as markers in CSV frames, so a field value must not contain them.
        /// </summary>
        public const string ReservedMarkers = "!\\^~";

        /// <summary>
        /// Inclusive range of byte values allowed in a CSV frame. Control bytes below 32, including
        /// CR and LF, fall outside it, which is why the end-of-sentence markers cannot appear
        /// inside a field.
        /// </summary>
        public const byte ValidCharactersRangeBegin = 32; // Space
        public const byte ValidCharactersRangeEnd = 254; // Solid block

        /// <summary>
        /// Byte values that frame a CSV sentence.
        /// </summary>
        public static class Markers
        {
            /// <summary>
            /// A sentence ends with EOS1 followed by EOS2, that is CR then LF.
            /// </summary>
            public const byte EOS1 = 13; // Carriage Return

            public const byte EOS2 = 10; // Line Feed

            /// <summary>
            /// Separates fields within a sentence.
            /// </summary>
            public const byte Delimiter = 44; // Comma
        }

        /// <summary>
        /// Inclusive byte ranges allowed in a sentence ID: A-Z, a-z and 0-9.
        /// </summary>
        public static class ValidCharactersSentenceID
        {
            public const byte UpperAlphaBegin = 65; // A

            public const byte UpperAlphaEnd = 90; // Z

            public const byte LowerAlphaBegin = 97; // a

            public const byte LowerAlphaEnd = 122; // z

            public const byte NumericBegin = 48; // 0

            public const byte NumericEnd = 57; // 9
        }
    }
}
