/*
 * Builds an uppercase hex SHA-256 digest of a string, and turns underscore-separated text into
 * title-cased words without the underscores.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;

namespace Util
{
    public static class StringHelper
    {        
        public static string CreateSha256Hash(string input)
        {
            // Create a SHA256   
            using (var hashAlgorithm = SHA256.Create())
            {
                // ComputeHash - returns byte array  
                byte[] bytes = hashAlgorithm.ComputeHash(Encoding.Unicode.GetBytes(input));

                // Convert byte array to a string   
                var builder = new StringBuilder();
                foreach (var t in bytes)
                    builder.Append(t.ToString("X2"));
                return builder.ToString();
            }
        }

        /// <summary>
        /// Uses the current culture: "order_id" becomes "Order_Id", then "OrderId".
        /// </summary>
        public static string ToPascalCase(string text) => 
            CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text).Replace("_", "");
    }
}
