/*
 * Checks how LicenseStatusHelper turns an activation or a license error into a validity flag and a
 * translated status text. StatusFor builds an activation from a type, a result and expiry offsets
 * in days from now, and wraps it as Some. The error test passes None carrying the error instead.
 * Expected texts come from a fresh StartViewTranslation, so the tests compare against its default
 * texts rather than fixed strings.
 */
using System;
using Optional;
using taldario.LicenseValidator.Interface.Data;
using taldario.PDFCreator.Setup.GUI;
using taldario.PDFCreator.Setup.GUI.Translations;
using Xunit;

namespace taldario.PDFCreator.Setup.Tests
{
    public class LicenseStatusHelperTests
    {
        private readonly StartViewTranslation _translation = new StartViewTranslation();

        private LicenseStatus StatusFor(LicenseType type, int activationDays, int licenseDays, Result result = Result.Valid)
        {
            var activation = new Activation
            {
                Result = result, LicenseType = type, Licensee = "Jane Doe",
                ActivatedTill = DateTime.Now.AddDays(activationDays), LicenseExpires = DateTime.Now.AddDays(licenseDays)
            };
            return new LicenseStatusHelper().DetermineLicenseStatus(Option.Some<Activation, LicenseError>(activation), _translation);
        }

        [Fact]
        public void ValidActivation_IsValidAndNamesTheLicensee()
        {
            var status = StatusFor(LicenseType.Perpetual, 30, 300);

            Assert.True(status.LicenseIsValid);
            // A valid status has two lines: the valid text, then the licensee label followed by
            // the name.
            Assert.Equal(_translation.LicenseStatusValid + Environment.NewLine + _translation.Licensee + " Jane Doe", status.StatusString);
        }

        [Fact]
        public void Error_IsInvalidWithItsText()
        {
            var status = new LicenseStatusHelper().DetermineLicenseStatus(
                Option.None<Activation, LicenseError>(LicenseError.NoServerConnection), _translation);

            Assert.False(status.LicenseIsValid);
            Assert.Equal(_translation.LicenseStatusNoServerConnection, status.StatusString);
        }

        [Fact]
        public void ExpiryRules_ActivationFirstThenLicenseThenUpdatePeriod()
        {
            // With both dates in the past, the activation check comes first, so the status names
            // the expired activation.
            var expiredActivation = StatusFor(LicenseType.Subscription, -1, -1);
            Assert.Equal(_translation.LicenseStatusActivationExpired, expiredActivation.StatusString);
            Assert.False(expiredActivation.LicenseIsValid);

            // When the activation still runs but the license is over, a subscription reports the
            // license as expired.
            Assert.Equal(_translation.LicenseStatusLicenseExpired, StatusFor(LicenseType.Subscription, 30, -1).StatusString);

            // An update license past its end stays valid for this version, and its text opens with
            // that note on a line of its own.
            var updatePeriodOver = StatusFor(LicenseType.Update, 30, -1);
            Assert.True(updatePeriodOver.LicenseIsValid);
            Assert.StartsWith(_translation.LicenseStatusValidForVersionButLicenseExpired + Environment.NewLine, updatePeriodOver.StatusString);
        }

        [Fact]
        public void RefusedActivation_IsInvalid()
        {
            var blocked = StatusFor(LicenseType.Perpetual, 30, 300, Result.Blocked);
            Assert.Equal(_translation.LicenseStatusBlocked, blocked.StatusString);
            Assert.False(blocked.LicenseIsValid);
        }
    }
}
