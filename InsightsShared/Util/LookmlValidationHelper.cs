/*
 * Signs content by rotating its hex SHA-256 hash left by an offset taken from hashing that hash
 * again. Validation recomputes the hash and rotates the signature back.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Util
{
    public static class LookmlValidationHelper
    {
        public static string CalculateSignature(string content)
        {
            var tagHash = StringHelper.CreateSha256Hash(content);
            var pos = Math.Abs(GenerateSha256Int(tagHash)) % tagHash.Length;
            return tagHash.Substring(pos) + tagHash.Substring(0, pos);
        }

        public static bool ValidateSignature(string signature, string content)
        {
            var tagHash = StringHelper.CreateSha256Hash(content);
            if (signature.Length != tagHash.Length)
                return false;
            // Rotating right by k undoes the left rotation: with length 64 and k 10, pos is 54, so
            // signature[54..] plus signature[..54] restores the hash; k 0 gives pos 64 and an
            // empty first part.
            var pos = signature.Length - Math.Abs(GenerateSha256Int(tagHash)) % tagHash.Length;
            var receivedSignature = signature.Substring(pos) + signature.Substring(0, pos);

            return tagHash == receivedSignature;
        }

        public static string ToBase64String(string input)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(input));
        }

        public static string FromBase64String(string input)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(input));
        }

        private static int GenerateSha256Int(string content)
            => BitConverter.ToInt32(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(content)), 0);

    }
}
