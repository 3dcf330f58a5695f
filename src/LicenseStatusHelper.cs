/*
 * Turns the outcome of a license activation into a LicenseStatus for display.
 * DetermineLicenseStatus starts from an invalid status holding the generic error text, then maps
 * either the activation's result or the error. Only a Valid result with an unexpired activation
 * and license sets the flag to true. Every other path changes only the text, and results or errors
 * not listed keep the generic error text.
 */
using System;
using Optional;
using taldario.LicenseValidator.Interface.Data;
using taldario.PDFCreator.Setup.GUI.Translations;
using Result = taldario.LicenseValidator.Interface.Data.Result;

namespace taldario.PDFCreator.Setup.GUI
{
    public class LicenseStatusHelper : ILicenseStatusHelper
    {
        public LicenseStatus DetermineLicenseStatus(Option<Activation, LicenseError> activation, ActivationTranslation translation)
        {
            // This default stands for any result or error the switches below do not list.
            var initialStatus = new LicenseStatus(false, translation.LicenseStatusError);

            // Match takes the activation branch when one is present and the error branch
            // otherwise. Both change the same status object and return it.
            return activation.Match(a => MapActivationToStatus(a, initialStatus, translation), e => MapErrorToStatus(e, initialStatus, translation));
        }

        private LicenseStatus MapActivationToStatus(Activation activation, LicenseStatus status, ActivationTranslation translation)
        {
            switch (activation.Result)
            {
                case Result.Valid:
                    // The order matters. Activation expiry is checked before license expiry, so
                    // when both have run out the activation text wins. Both of these cases leave
                    // the flag false.
                    if (!activation.IsActivationStillValid())
                    {
                        status.StatusString = translation.LicenseStatusActivationExpired;
                    }
                    else if (!activation.IsLicenseStillValid())
                    {
                        status.StatusString = translation.LicenseStatusLicenseExpired;
                    }
                    else if ((activation.LicenseType == LicenseType.Update) && DateTime.Now > activation.LicenseExpires)
                    {
                        status.StatusString = translation.LicenseStatusValidForVersionButLicenseExpired;
                        AppendLicensee(status, activation, translation);
                        status.LicenseIsValid = true;
                    }
                    else
                    {
                        status.StatusString = translation.LicenseStatusValid;
                        AppendLicensee(status, activation, translation);
                        status.LicenseIsValid = true;
                    }

                    break;

                case Result.Blocked:
                    status.StatusString = translation.LicenseStatusBlocked;
                    break;

                case Result.VersionNotCoveredByLicense:
                    status.StatusString = translation.LicenseStatusVersionNotCoveredByLicense;
                    break;

                case Result.NoMoreActivationsAvailable:
                    status.StatusString = translation.LicenseStatusNumberOfActivationsExceeded;
                    break;

                case Result.InvalidLicenseKey:
                    status.StatusString = translation.LicenseStatusInvalidLicenseKey;
                    break;

                case Result.NoLicenseKey:
                    status.StatusString = translation.LicenseStatusNoLicenseKey;
                    break;

                case Result.NoServerConnection:
                    status.StatusString = translation.LicenseStatusNoServerConnection;
                    break;

                case Result.ProductMisMatch:
                    status.StatusString = translation.LicenseStatusProductMisMatch;
                    break;
            }

            // For a result not in the switch, this returns the untouched generic error and false.
            return status;
        }

        private void AppendLicensee(LicenseStatus licenseStatus, Activation activation, ActivationTranslation translation)
        {
            // The text grows by a new line, the translated licensee label, a space and the name.
            // For example, the valid text followed by the label and the name.
            licenseStatus.StatusString +=
                Environment.NewLine + translation.Licensee + " " + activation.Licensee;
        }

        private LicenseStatus MapErrorToStatus(LicenseError licenseError, LicenseStatus returnValue, ActivationTranslation translation)
        {
            switch (licenseError)
            {
                case LicenseError.NoLicenseKey:
                    returnValue.StatusString = translation.LicenseStatusNoLicenseKey;
                    break;

                case LicenseError.NoServerConnection:
                    returnValue.StatusString = translation.LicenseStatusNoServerConnection;
                    break;

                case LicenseError.LsaWrongFormat:
                    returnValue.StatusString = translation.LsaWrongFormat;
                    break;
            }

            // Errors not listed keep the generic error text.
            return returnValue;
        }
    }
}
