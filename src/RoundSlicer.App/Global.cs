/*
 * Decides whether the app is licensed by joining the stored Base64 license-key hash with a fixed
 * 32-byte salt, hashing that with SHA-256, and comparing the result byte by byte against a stored
 * 32-byte expected value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace RoundSlicer.App
{
    class Global
    {
        static readonly byte[] s_salt = new byte[32];
        static readonly byte[] s_correctLicenseKeyHashHash = new byte[32];


        /// <summary>
        /// 利用許諾されているかどうかを取得します。
        /// </summary>
        public static bool Licensed
        {
            get
            {
                // Throws FormatException if the saved setting is not valid Base64, rather than
                // returning false.
                byte[] hash = Convert.FromBase64String(Properties.Settings.Default.LicenseKeyHash);
                var gen = new List<byte>();

                // hashとsaltとを結合してハッシュ値のハッシュ値を作る
                gen.AddRange(hash);
                gen.AddRange(s_salt);

                // ハッシュ値のハッシュ値
                SHA256 target = SHA256.Create();
                byte[] bash = target.ComputeHash(gen.ToArray());

                // SHA-256 always yields 32 bytes, matching the expected array's length, so the
                // index stays in range; the first differing byte returns false.
                for (int i = 0; i < bash.Length; i++)
                {
                    if (bash[i] != s_correctLicenseKeyHashHash[i])
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
