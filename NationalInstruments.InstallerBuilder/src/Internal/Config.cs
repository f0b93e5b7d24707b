/*
 * Holds the public key and assembly name constants for the assembly named InstallerBuilder.
 */
using System.Reflection;

using System.Security.Cryptography;
using System.Security.Policy;

namespace NationalInstruments.InstallerBuilder.Internal
{
    internal class Config
    {
        public Config()
        {
        }

        #region Public

        public const string PublicKey = "00240000048000009400000006020000002400005253413100040000010001000156435eec0ea4e2bcdae0f63acbee1995e1d30d4ed7101fa46a96a6e170892d2c3834bc736638eb21b6ba1da36a29df90c47702454fcb421389c2658cbf0fbabd85042ac1b0fcec72c235ec2f10566d3b7d0898237dac7914a4800f0a2861a8973fffe128a9b2def1be67ba17ba17850496393fb3fe75f7db62efdf481fe6b8";
        public const string AssemblyName = "InstallerBuilder";
        /// <summary>
        /// Combines the name and the full key into one assembly identity string.
        /// </summary>
        public const string AssemblyFullName = "InstallerBuilder, PublicKey=" + PublicKey;

        #endregion
    }
}
