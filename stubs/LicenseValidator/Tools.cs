// Stand-in for the taldario.LicenseValidator licensing library: license key syntax and the machine id.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace taldario.LicenseValidator.Interface.Tools
{
    public enum ValidationResult
    {
        Valid,
        NullOrEmpty,
        InvalidCharacters,
        WrongLength
    }

    /// <summary>
    /// A key is 6 groups of 5 characters from A-Z and 0-9, joined by '-' (e.g. ABCDE-12345-...).
    /// </summary>
    public class LicenseKeySyntaxChecker
    {
        private const int GroupLength = 5;
        private const int Groups = 6;

        /// <summary>
        /// Trims, upper-cases, drops spaces and dashes, then puts a dash after every 5 characters.
        /// </summary>
        public string NormalizeLicenseKey(string key)
        {
            var plain = (key ?? "").Trim().ToUpperInvariant().Replace(" ", "").Replace("-", "");
            var normalized = new StringBuilder();
            for (var i = 0; i < plain.Length; i++)
            {
                if (i > 0 && i % GroupLength == 0)
                    normalized.Append('-');
                normalized.Append(plain[i]);
            }

            return normalized.ToString();
        }

        /// <summary>
        /// Checks the key's syntax in its normalized form. This says nothing about whether the key is licensed.
        /// </summary>
        public ValidationResult ValidateLicenseKey(string key)
        {
            var plain = NormalizeLicenseKey(key).Replace("-", "");
            if (plain.Length == 0)
                return ValidationResult.NullOrEmpty;
            if (!plain.All(c => (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')))
                return ValidationResult.InvalidCharacters;
            if (plain.Length != GroupLength * Groups)
                return ValidationResult.WrongLength;

            return ValidationResult.Valid;
        }
    }
}

namespace taldario.LicenseValidator.Tools.Machine
{
    public interface IMachineIdGenerator
    {
        string GetMachineId();
    }

    /// <summary>
    /// SHA-256 (upper-case hex) of "machine name|processor count|OS version": stable for a machine.
    /// </summary>
    public class MachineIdV2Generator : IMachineIdGenerator
    {
        public string GetMachineId()
        {
            var source = $"{Environment.MachineName}|{Environment.ProcessorCount}|{Environment.OSVersion.VersionString}";
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(source)).Select(b => b.ToString("X2")));
            }
        }
    }
}
