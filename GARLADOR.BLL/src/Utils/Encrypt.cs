using System;
using System.Security.Cryptography;
using System.Text;

namespace GARLADOR.Utils
{
    /// <summary>
    /// One-way password form sent to the database, which compares it with the form it stored.
    /// </summary>
    public static class Encrypt
    {
        /// <summary>
        /// Base64 of the SHA-256 hash of the password's UTF-8 bytes: the same password always gives
        /// the same text.
        /// </summary>
        public static string encryptPassword(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
            }
        }
    }
}
