// Stand-in for the taldario.LicenseValidator licensing library: its data types (activation, results,
// errors, configuration).
using System;
using Optional;
using taldario.LicenseValidator.Interface.Data;
using taldario.LicenseValidator.Tools.Machine;

namespace taldario.LicenseValidator.Interface.Data
{
    public enum Product
    {
        PdfCreatorProfessional,
        PdfCreatorServer
    }

    public enum Result
    {
        Valid,
        Blocked,
        VersionNotCoveredByLicense,
        NoMoreActivationsAvailable,
        InvalidLicenseKey,
        NoLicenseKey,
        NoServerConnection,
        ProductMisMatch
    }

    public enum LicenseError
    {
        NoLicenseKey,
        NoServerConnection,
        LsaWrongFormat
    }

    public enum LicenseType
    {
        Perpetual,
        Subscription,
        Update
    }

    public class Activation
    {
        public string Key { get; set; }
        public Product Product { get; set; }
        public string Licensee { get; set; }
        public string MachineId { get; set; }
        public Result Result { get; set; }
        public LicenseType LicenseType { get; set; }
        public DateTime LicenseExpires { get; set; }
        public DateTime ActivatedTill { get; set; }

        public bool IsActivationStillValid()
        {
            return DateTime.Now < ActivatedTill;
        }

        /// <summary>
        /// Only a subscription ends with its expiry date; perpetual and update licenses keep covering
        /// the versions they were bought for.
        /// </summary>
        public bool IsLicenseStillValid()
        {
            return LicenseType != LicenseType.Subscription || DateTime.Now < LicenseExpires;
        }
    }
}

namespace taldario.LicenseValidator.Data
{
    public enum RegistryHive
    {
        CurrentUser,
        LocalMachine
    }

    public class Configuration
    {
        public Configuration(Product product, string version, string registryPath)
        {
            Product = product;
            Version = version;
            RegistryPath = registryPath;
        }

        public Product Product { get; }
        public string Version { get; }
        public string RegistryPath { get; }
        public RegistryHive RegistryHive { get; set; } = RegistryHive.CurrentUser;
        public bool LoadFromBothRegistryHives { get; set; }
        public IMachineIdGenerator MachineIdGenerator { get; set; } = new MachineIdV2Generator();
        public Option<ProxyConfig> Proxy { get; set; } = Option.None<ProxyConfig>();
    }

    public class ProxyConfig
    {
        public ProxyConfig(string address, Option<ProxyCredentials> credentials)
        {
            Address = address;
            Credentials = credentials;
        }

        public string Address { get; }
        public Option<ProxyCredentials> Credentials { get; }
    }

    public class ProxyCredentials
    {
        public ProxyCredentials(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; }
        public string Password { get; }
    }
}
