/*
 * Declares license handling. This covers initializing the license and registering a license
 * manager, and checking the server directory for a license file. It also covers testing or
 * consuming pay-per-use counts by tag, and returning license information.
 */
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces
{
    public interface ILicensingInterface
    {
        void UsePayPerUseLicense(string licenseTag, int count);
        bool HasLicense(string licenseTag);
        void InitializeLicense();
        bool CheckServerDirectoryForLicenseFile();
        void RegisterLicenseManager();
        LicenseInformationResult GetLicenseInformation();
    }
}
