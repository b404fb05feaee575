// Com and QueryStringCls exist only so the licence check in NumerictextBoxClass..cs compiles.
// Nothing calls that check and it keeps returning false; these classes generate and decode
// nothing.
namespace GARLADOR
{
    public static class Com
    {
        /// <summary>
        /// Generates no licence key: always returns an empty string.
        /// </summary>
        public static string Generate()
        {
            return string.Empty;
        }
    }

    public class QueryStringCls
    {
        /// <summary>
        /// Decodes nothing: always returns null, so it never matches a generated key.
        /// </summary>
        public string DecryptData(string data)
        {
            return null;
        }
    }
}
