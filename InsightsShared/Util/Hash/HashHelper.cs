/*
 * Turns strings into an uppercase-hex SHA-256 digest or a PascalCase identifier; the two helpers
 * share no state.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Util.Hash
{
    public static class HashHelper
    {
        public static string CreateSha256Hash(string input)
        {
            // step 1, calculate SHA256 hash from input
            using (var sha256 = SHA256.Create())
            {
                // UTF-16 bytes are hashed, so digests differ from UTF-8-based ones.
                byte[] inputBytes = System.Text.Encoding.Unicode.GetBytes(input);
                byte[] hash = sha256.ComputeHash(inputBytes);

                // step 2, convert byte array to hex string
                StringBuilder sb = new StringBuilder();
                foreach(var h in hash)
                    sb.Append(h.ToString("X2"));
                return sb.ToString();
            }
        }

        public static string ToPascalCase(string text)
        {
            string pascalCaseText = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text);

            // Underscores vanish after title casing, so "user_name" becomes "User_Name" then
            // "UserName".
            return pascalCaseText.Replace("_", "");
        }


    }
}
