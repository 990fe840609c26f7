using Com.Brimeto.Geospatial.Licensing;
using StandIns.Licensing;
using Xunit;

namespace Tests.Licensing
{
    public class LicensingTests
    {
        [Fact]
        public void StatusConstantsHaveTheirCodesAndComeBackByCodeAndName()
        {
            // The classes are loaded before any Status constant is read.
            LicensingService.LoadClasses();
            var names = new[] { "S_OK", "E_FAIL", "E_INVALIDARG", "E_LICENSEFILE_NOTFOUND", "E_LICENSEFILE_INVALID",
                "E_LICENSEFILE_INVALIDSIGNATURE", "E_LICENSEFILE_INVALIDSERIALNUMBER" };
            var constants = new[] { Status.SOk, Status.EFail, Status.EInvalidarg, Status.ELicensefileNotfound, Status.ELicensefileInvalid,
                Status.ELicensefileInvalidsignature, Status.ELicensefileInvalidserialnumber };

            Assert.Equal(0, Status.SOk.StatusCode);
            // Values() gives the constants in exactly this order.
            Assert.Equal(constants, Status.Values());
            for (int i = 0; i < constants.Length; i++)
            {
                // Lookups by code and by name give back the same instance, not an equal copy.
                Assert.Same(constants[i], Status.ToStatus(constants[i].StatusCode));
                Assert.Same(constants[i], Status.ValueOf(names[i]));
            }
        }

        [Fact]
        public void LicensingServiceRefusesEveryLicenceAndSerialLookup()
        {
            // The bound service refuses every lookup, so each call reports a missing licence file.
            ILicensing licensing = LicensingStub.AsInterface(LicensingService.Bind());

            LicenseInfo byDefault = licensing.DefaultLicense, byName = licensing.GetLicense("FieldApp");
            SerialInfo serial = licensing.SerialNumber;

            Assert.Same(Status.ELicensefileNotfound, byDefault.Status);
            Assert.Same(Status.ELicensefileNotfound, byName.Status);
            Assert.Same(Status.ELicensefileNotfound, serial.Status);
            // The chained ?? is null only when the licence, the named licence and the serial
            // number are all null.
            Assert.Null(byDefault.License ?? byName.License ?? serial.SerialNumber);
        }
    }
}
