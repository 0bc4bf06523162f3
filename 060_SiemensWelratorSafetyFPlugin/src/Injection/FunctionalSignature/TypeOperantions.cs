/*
 * Compares two byte arrays element by element. Arrays of different lengths are unequal, and a null
 * argument throws when its Length is read.
 */
namespace Siemens.Welrator.Safety.FPlugin.Injection.FunctionalSignature
{
    static class TypeOperantions
    {
        public static bool ByteArrayEquals(this byte[] a1, byte[] a2)
        {
            if (a1.Length != a2.Length)
                return false;

            for (int i = 0; i < a1.Length; i++)
                if (a1[i] != a2[i]) return false;

            return true;
        }

    }

}
