// Stand-in for the taldario.LicenseValidator licensing library and its licence server. Key syntax, the
// offline activation string and the saved key and activation (registry) are real; the server part always
// refuses: no key and no answer ever yields a valid activation.
//
// Offline activation request: "LSA" + Base64(UTF-8 "key|machineId|product|version").
// Offline answer: the same envelope, "LSA" + Base64(UTF-8 "key|machineId|...|signature") with at least three
// '|'-separated fields. The stand-in server signs nothing, so every well-formed answer is refused.
using System;
using System.Text;
using Optional;
using taldario.LicenseValidator.Data;
using taldario.LicenseValidator.Interface;
using taldario.LicenseValidator.Interface.Data;
using taldario.LicenseValidator.Interface.Tools;
using Win32 = Microsoft.Win32;

namespace taldario.LicenseValidator.Interface
{
    public interface ILicenseChecker
    {
        Option<Activation, LicenseError> ActivateWithKey(string key);
        void SaveActivation(Activation activation);
        Option<string> GetSavedLicenseKey();
    }

    public interface IOfflineActivator
    {
        string BuildOfflineActivationString(string key);
        Option<Activation, LicenseError> ValidateOfflineActivationString(string answer);
        void SaveActivation(Activation activation);
    }
}

namespace taldario.LicenseValidator.Bootstrapping
{
    public static class LicenseCheckerFactory
    {
        public static ILicenseChecker BuildLicenseChecker(Configuration configuration)
        {
            return new LicenseChecker(configuration);
        }

        public static IOfflineActivator BuildOfflineActivator(Configuration configuration)
        {
            return new LicenseChecker(configuration);
        }
    }

    internal class LicenseChecker : ILicenseChecker, IOfflineActivator
    {
        private const string Prefix = "LSA";
        private const string KeyValue = "LicenseKey";
        private readonly Configuration _config;
        private readonly LicenseKeySyntaxChecker _syntaxChecker = new LicenseKeySyntaxChecker();

        public LicenseChecker(Configuration configuration)
        {
            _config = configuration;
        }

        public Option<Activation, LicenseError> ActivateWithKey(string key)
        {
            key = _syntaxChecker.NormalizeLicenseKey(key);
            if (key.Length == 0)
                return Option.None<Activation, LicenseError>(LicenseError.NoLicenseKey);

            // The stand-in server refuses every key, well-formed or not.
            return Option.Some<Activation, LicenseError>(Refused(key, _config.MachineIdGenerator.GetMachineId()));
        }

        public string BuildOfflineActivationString(string key)
        {
            var request = string.Join("|", _syntaxChecker.NormalizeLicenseKey(key), _config.MachineIdGenerator.GetMachineId(), _config.Product, _config.Version);
            return Prefix + Convert.ToBase64String(Encoding.UTF8.GetBytes(request));
        }

        public Option<Activation, LicenseError> ValidateOfflineActivationString(string answer)
        {
            var text = string.Concat((answer ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            string[] fields;
            try
            {
                fields = text.StartsWith(Prefix) ? Encoding.UTF8.GetString(Convert.FromBase64String(text.Substring(Prefix.Length))).Split('|') : new string[0];
            }
            catch (FormatException)
            {
                fields = new string[0];
            }

            if (fields.Length < 3)
                return Option.None<Activation, LicenseError>(LicenseError.LsaWrongFormat);

            // The signature cannot be verified: the stand-in server signs no answers.
            return Option.Some<Activation, LicenseError>(Refused(fields[0], fields[1]));
        }

        public void SaveActivation(Activation activation)
        {
            using (var key = OpenHive(_config.RegistryHive).CreateSubKey(_config.RegistryPath))
            {
                key.SetValue(KeyValue, activation.Key ?? "");
                key.SetValue("Licensee", activation.Licensee ?? "");
                key.SetValue("MachineId", activation.MachineId ?? "");
                key.SetValue("Product", activation.Product.ToString());
                key.SetValue("Result", activation.Result.ToString());
                key.SetValue("LicenseType", activation.LicenseType.ToString());
                key.SetValue("LicenseExpires", activation.LicenseExpires.ToString("o"));
                key.SetValue("ActivatedTill", activation.ActivatedTill.ToString("o"));
            }
        }

        public Option<string> GetSavedLicenseKey()
        {
            var savedKey = ReadKey(_config.RegistryHive);
            if (string.IsNullOrEmpty(savedKey) && _config.LoadFromBothRegistryHives)
                savedKey = ReadKey(_config.RegistryHive == RegistryHive.CurrentUser ? RegistryHive.LocalMachine : RegistryHive.CurrentUser);

            return string.IsNullOrEmpty(savedKey) ? Option.None<string>() : Option.Some(savedKey);
        }

        private string ReadKey(RegistryHive hive)
        {
            using (var key = OpenHive(hive).OpenSubKey(_config.RegistryPath))
            {
                return key?.GetValue(KeyValue) as string;
            }
        }

        private static Win32.RegistryKey OpenHive(RegistryHive hive)
        {
            return hive == RegistryHive.LocalMachine ? Win32.Registry.LocalMachine : Win32.Registry.CurrentUser;
        }

        private Activation Refused(string key, string machineId)
        {
            return new Activation { Key = key, MachineId = machineId, Product = _config.Product, Result = Result.InvalidLicenseKey };
        }
    }
}
