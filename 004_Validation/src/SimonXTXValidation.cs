/*
 * Checks and adjusts edits to this panel type's properties, and sets Security scopes on panel
 * objects per account and per user right. Validate is the entry point for edits. It first stores
 * the panel version in the shared static Revision field. It then dispatches on the edited object's
 * full name to code checks, delay clamping, version-gated value checks, sensor ID uniqueness and
 * sensor text checks, and returns false when a value must be rejected. Helpers that read Revision,
 * such as ValidateSensorText, rely on Validate having set it earlier in the same call.
 * ValidateAccount and LimitPropertyAccess are separate entry points that change only Security
 * scopes, and message boxes appear only when showErrors is true.
 */
using EDUIRes;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Validation
{
    /// <summary>
    /// Has only static members and a private constructor, so it is never instantiated and callers
    /// use the class name directly.
    /// </summary>
    class SimonXTXValidation
    {
        /// <summary>
        /// Panel version parsed from SimonXTX.PanelVersion at the start of every Validate call;
        /// being static, it is shared across calls and panels and holds the last parsed value, and
        /// its default Version is 0.0, which is below every threshold compared here.
        /// </summary>
        static protected Version Revision = new Version();

        #region Constructor

        /// <summary>
        /// Hides the base constructor.
        /// </summary>
        private SimonXTXValidation() : base()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The Panel Type
        /// </summary>
        public static string PanelTypeID
        {
            // Constant identifier for this panel type, returned unchanged on every call.
            get { return "53"; }
        }


        #endregion

        #region VI Validations

        /// <summary>
        /// Validates a property. If the property does not pass Validations then it is considered a failed validation.
        /// </summary>
        /// <param name="obj">The object to validate</param>
        /// <param name="panel">The panel who's summary is changing.</param>
        /// <param name="showErrors">True if errors should be shown. If false no UI interaction will occur</param>
        /// <returns>True if the object is valid</returns>
        public static bool Validate(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            // Revision is refreshed before any case runs so the version checks below and
            // ValidateSensorText see this panel's version rather than one left over from an
            // earlier call for another panel.
            Revision = CommonValidation.VersionTryParse(panel["SimonXTX.PanelVersion"].Value.ToString());

            // Cases that return decide the result outright; the delay cases, and any version case
            // whose check passes, break out and fall through to the sensor checks below, which end
            // in true for any name they do not match.
            switch (obj.FullObjectName)
            {
                #region Codes
                case "SimonXTX.SpecificCodes.AccessCodeLength":
                    // A length change does not check a single value; it rewrites the other codes
                    // to fit the new length, see ProcessCodeLengthChange.
                    return ProcessCodeLengthChange(obj, panel, showErrors);
                case "SimonXTX.RegularCodes(0).UserCodeCode":
                case "SimonXTX.RegularCodes(1).UserCodeCode":
                case "SimonXTX.RegularCodes(2).UserCodeCode":
                case "SimonXTX.RegularCodes(3).UserCodeCode":
                case "SimonXTX.RegularCodes(4).UserCodeCode":
                case "SimonXTX.RegularCodes(5).UserCodeCode":
                case "SimonXTX.RegularCodes(6).UserCodeCode":
                case "SimonXTX.RegularCodes(7).UserCodeCode":
                case "SimonXTX.SpecificCodes.PanicCode":
                case "SimonXTX.SpecificCodes.SystemMasterCode":
                case "SimonXTX.SpecificCodes.ManagerCode":
                    // These codes must differ from every one of the thirteen codes and must match
                    // the access code length.
                    return IsCodeValid(obj, panel, showErrors);
                case "SimonXTX.SpecificCodes.DealerCode":
                case "SimonXTX.SpecificCodes.InstallerCode":
                    // Dealer and installer codes use a looser duplicate rule against each other,
                    // see AreSpecialCodesValid.
                    return AreSpecialCodesValid(obj, panel, showErrors);
                #endregion

                #region Delays
                case "SimonXTX.SIALimits":
                case "SimonXTX.ExitDelay":
                case "SimonXTX.EntryDelay":
                case "SimonXTX.DialerDelay":
                case "SimonXTX.EuropeanCompliance":
                case "SimonXTX.SirenTimeout":
                    // Delay edits never fail here: VerifyRanges clamps this value or its
                    // dependents in place, and the break lets the later sensor checks decide,
                    // which return true for these names.
                    VerifyRanges(obj, panel, true);
                    break;
                #endregion
                #region Revision check
                case "SimonXTX.HWIN1Output":

                    // A value of 6 is refused below version 1.4; for example, with version 1.3 a 6
                    // compares below 1.4 and is rejected, while 1.4 or later accepts it.
                    if (Revision.CompareTo(new Version(1, 4)) < 0) // Rev 1.4 added new tiltsense hardware input
                    {
                        if (Convert.ToByte(obj.Value) == 6)
                        {
                            if (showErrors)
                            {
                                MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }

                            // The false return rejects the edit whether or not a message was
                            // shown, so callers without UI still get the result.
                            return false;
                        }
                    }
                    break;
                case "SimonXTX.SpeakerLevel":
                    if (Revision.CompareTo(new Version(1, 5)) < 0) // Speaker level 0 added rev 1.5
                    {
                        
                        // Below version 1.5 a speaker level of 0 is rejected and any other value
                        // passes; from 1.5 on every value passes this check.
                        if (Convert.ToByte(obj.Value) == 0)
                        {
                            if (showErrors)
                            {
                                MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }

                            return false;
                        }
                    }
                    break;
                #endregion
                default:
                    break;
            }

            // The sensor ID check sits after the switch so it covers names such as
            // SimonXTX.Sensors(12).SensorID, which no case lists, at every version.
            if (obj != null && obj.FullObjectName.StartsWith("SimonXTX.Sensors(") && obj.FullObjectName.EndsWith(").SensorID"))
            {
                return IsSensorValid(obj, panel, showErrors);
            }

            // Below version 1.4 sensor text tokens and sensor groups are range-checked; from 1.4
            // on both pass without a check.
            if (Revision.CompareTo(new Version(1, 4)) < 0 && obj != null)   // Rev 1.4 adds support for sensor texts up to 255
            {
                // Only sensor-text names that contain a SensorTextToken( segment are checked;
                // other SensorText names fall through to true.
                if (obj.FullObjectName.StartsWith("SimonXTX.SensorText("))
                {
                    if (obj.FullObjectName.IndexOf(").SensorTextToken(") > 0)
                    {
                        return ValidateSensorText(panel, obj, showErrors);
                    }
                }
                else if (obj.FullObjectName.StartsWith("SimonXTX.Sensors(") && obj.FullObjectName.EndsWith(").SensorGroup"))
                {
                    // Groups up to 42 pass, and so does 255; for example 43 is rejected and 255 is
                    // accepted.
                    if ((byte)(obj.Value) > 42)
                    {
                        if ((byte)(obj.Value) != 255)
                        {
                            if (showErrors)
                            {
                                MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }

                            return false;
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Change the values of a dependant object if required
        /// </summary>
        /// <param name="obj">The object to validate</param>
        /// <param name="panel">The panel who's summary is changing.</param>
        private static void VerifyRanges(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
                // One variable serves every case: it holds the dependent object that is either
                // read to decide a clamp or written by one.
                IObjectInstance delay;
                switch (obj.FullObjectName)
                {
                    case "SimonXTX.SIALimits":
                        // Turning SIALimits on raises entry delay to at least 30 and exit delay to
                        // at least 45, and forces dialer delay into 15 to 45; for example a dialer
                        // delay of 60 becomes 45 and 10 becomes 15. Turning it off changes
                        // nothing.
                        if (Convert.ToBoolean(obj.Value) == true)
                        {
                            delay = panel["SimonXTX.EntryDelay"];
                            // Each dependent is written back only when out of range, so delays
                            // already within bounds keep their values.
                            if (Convert.ToByte(delay.Value) < 30)
                            {
                                delay.Value = Convert.ToByte(30);
                            }

                            delay = panel["SimonXTX.ExitDelay"];
                            if (Convert.ToByte(delay.Value) < 45)
                            {
                                delay.Value = Convert.ToByte(45);
                            }

                            delay = panel["SimonXTX.DialerDelay"];
                            if (Convert.ToByte(delay.Value) < 15)
                            {
                                delay.Value = Convert.ToByte(15);
                            }
                            if (Convert.ToByte(delay.Value) > 45)
                            {
                                delay.Value = Convert.ToByte(45);
                            }
                        }
                        break;
                    case "SimonXTX.ExitDelay":
                        delay = panel["SimonXTX.SIALimits"];
                        // When a delay itself is edited, the same bound is applied to the edited
                        // object while SIALimits is on, so the rule holds whichever side changes.
                        if (Convert.ToBoolean(delay.Value) == true && Convert.ToByte(obj.Value) < 45)
                        {
                            obj.Value = Convert.ToByte(45);
                        }
                        break;
                    case "SimonXTX.EntryDelay":
                        delay = panel["SimonXTX.SIALimits"];
                        if (Convert.ToBoolean(delay.Value) == true && Convert.ToByte(obj.Value) < 30)
                        {
                            obj.Value = Convert.ToByte(30);
                        }
                        break;
                    case "SimonXTX.DialerDelay":
                        delay = panel["SimonXTX.SIALimits"];
                        // Dialer delay is the only one with both a lower and an upper bound; the
                        // else keeps a value from being checked against the upper bound after it
                        // was raised to 15.
                        if (Convert.ToBoolean(delay.Value) == true)
                        {
                            if (Convert.ToByte(obj.Value) < 15)
                            {
                                obj.Value = Convert.ToByte(15);
                            }
                            else if (Convert.ToByte(obj.Value) > 45)
                            {
                                obj.Value = Convert.ToByte(45);
                            }
                        }
                        break;
                    case "SimonXTX.EuropeanCompliance":
                        delay = panel["SimonXTX.SirenTimeout"];
                        // With EuropeanCompliance on, a siren timeout above 15 is reset to 4, not
                        // capped at 15; for example 20 becomes 4 and 15 stays 15.
                        if (Convert.ToBoolean(obj.Value) == true)
                        {
                            if (Convert.ToByte(delay.Value) > 15)
                            {
                            delay.Value = Convert.ToByte(4);
                            }
                        }
                        break;
                    case "SimonXTX.SirenTimeout":
                        delay = panel["SimonXTX.EuropeanCompliance"];
                        // Mirror of the EuropeanCompliance case, applied when the timeout is
                        // edited while compliance is already on.
                        if (Convert.ToBoolean(delay.Value) == true && Convert.ToByte(obj.Value) > 15)
                        {
                            obj.Value = Convert.ToByte(4);
                        }
                        break;

                    default:
                        break;
                }
        }

        #endregion

        #region VI validations

        /// <summary>
        /// Validates the account access to a given panel
        /// </summary>
        /// <param name="panelAccount">The panel account object that will be modified</param>
        public static void ValidateAccount(IPanelAccount panelAccount)
        {
            // The panel version object gets its Uploadable scope set on every call, whatever the
            // account's OEM result or revision.
            IObjectInstance obj = panelAccount.Panel.PanelDetails["SimonXTX.PanelVersion"];
            obj.Security.Uploadable = COMPONENT_SCOPE.OBVAVAN;

            // Accounts that are neither system nor master installer get view and edit scope set on
            // the three numeric keys and on the phone, reporting-channel and phone-lock objects;
            // installer accounts get only edit scope on the three numeric keys, and only once the
            // panel has been contacted.
            if (panelAccount.OemResult != OemResult.SystemInstaller && panelAccount.OemResult != OemResult.MasterInstaller)
            {
                string[] list = new string[13] { "53.110", "53.20049.111", "53.113", "SimonXTX.Phones.DownloaderPhone", "SimonXTX.CSPhones(0).CSPhoneNumber", "SimonXTX.CSPhones(1).CSPhoneNumber", "SimonXTX.CSPhones(2).CSPhoneNumber", "SimonXTX.CSPhones(3).CSPhoneNumber", "SimonXTX.ReportingChannels.PhoneMod1", "SimonXTX.ReportingChannels.PhoneMod2", "SimonXTX.ReportingChannels.PhoneMod3", "SimonXTX.ReportingChannels.PhoneMod4", "SimonXTX.PhoneLock" };

                for (int i = 0; i < list.Length; i++)
                {
                    obj = panelAccount.Panel.PanelDetails[list[i]];
                    // Missing keys are skipped, so this list may name objects that a given panel
                    // lacks.
                    if (obj != null)
                    {
                        obj.Security.Viewable = COMPONENT_SCOPE.OBVAVAN;
                        obj.Security.Editable = COMPONENT_SCOPE.OBVAVAN;
                    }
                }
            }
            else if (panelAccount.PanelContacted)
            {
                string[] list = new string[3] { "53.110", "53.20049.111", "53.113" };

                for (int i = 0; i < list.Length; i++)
                {
                    obj = panelAccount.Panel.PanelDetails[list[i]];
                    if (obj != null)
                    {
                        obj.Security.Editable = COMPONENT_SCOPE.OBVAVAN;
                    }
                }

            }
            // Independent of the OEM branch above: any panel type revision of 1.0 or later also
            // has the five named objects and the X10Unit of sensors 0 to 79 set to view and edit
            // scope.
            if (CommonValidation.VersionTryParse(panelAccount.Panel.Type.Revision).CompareTo(new Version(1, 0)) >= 0)
            {
                var list = new List<string>();
                list.Add("SimonXTX.ArmingLEDsShutdown");
                list.Add("SimonXTX.LatchkeyTime");
                list.Add("SimonXTX.LightControls");
                list.Add("SimonXTX.LightControlUnits()");
                list.Add("SimonXTX.SupervisoryProtest");
                for (int i = 0; i < 80; i++)
                {
                    list.Add("SimonXTX.Sensors(" + i + ").X10Unit");
                }

                foreach (string item in list)
                {
                    // These lookups are used without a null check, so each name in this list must
                    // exist in the panel details.
                    obj = panelAccount.Panel.PanelDetails[item];
                    obj.Security.Editable = COMPONENT_SCOPE.OBVAVAN;
                    obj.Security.Viewable = COMPONENT_SCOPE.OBVAVAN;
                }

                
            }
        }

        /// <summary>
        /// Limits what access the user logged to have within the panel.
        /// </summary>
        /// <param name="panelDetails">The panel details</param>
        /// <param name="oUserRights">The rights of the logged in user</param>
        public static void LimitPropertyAccess(IPanelInstance panelDetails, IUserRights oUserRights)
        {

            IObjectInstance obj = null;
           

            // A null panel leaves every scope unchanged.
            if (panelDetails == null)
            {
                return;
            }

            ArrayList list = new ArrayList();

            // Only the right with ID 71 has an effect: it sets view and edit scope on the
            // downloader, dealer and installer codes. The list is cleared first so a repeated
            // right does not make it grow.
            foreach (IUserRight oRight in oUserRights)
            {
                switch (oRight.ID)
                {
                    case 71:
                        {
                            list.Clear();
                            list.Add("SimonXTX.DownloaderCode");
                            list.Add("SimonXTX.SpecificCodes.DealerCode");
                            list.Add("SimonXTX.SpecificCodes.InstallerCode");

                            for (int i = 0; i < list.Count; i++)
                            {
                                obj = panelDetails[(string)list[i]];
                                if (obj != null)
                                {
                                    obj.Security.Viewable = COMPONENT_SCOPE.OBVAVAN;
                                    obj.Security.Editable = COMPONENT_SCOPE.OBVAVAN;
                                }
                            }
                            

                            break;
                        }
                }
            }
        }

        #endregion


        /// <summary>
        /// Every error from the code and sensor checks goes through here with the code-length
        /// resource string as the caption, including duplicate-value messages.
        /// </summary>
        private static void ShowErrorMessage(String text)
        {
            MessageBox.Show(text, ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        /// <summary>
        /// Duplicates are checked before length, so a code that equals any other of the thirteen
        /// codes fails before its length is looked at.
        /// </summary>
        private static bool IsCodeValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance comparedObject = null;

            string[] propertyList = new string[13] {
                    "SimonXTX.SpecificCodes.InstallerCode",
                    "SimonXTX.SpecificCodes.DealerCode",
                    "SimonXTX.RegularCodes(0).UserCodeCode",
                    "SimonXTX.RegularCodes(1).UserCodeCode",
                    "SimonXTX.RegularCodes(2).UserCodeCode",
                    "SimonXTX.RegularCodes(3).UserCodeCode",
                    "SimonXTX.RegularCodes(4).UserCodeCode",
                    "SimonXTX.RegularCodes(5).UserCodeCode",
                    "SimonXTX.RegularCodes(6).UserCodeCode",
                    "SimonXTX.RegularCodes(7).UserCodeCode",
                    "SimonXTX.SpecificCodes.PanicCode",
                    "SimonXTX.SpecificCodes.SystemMasterCode",
                    "SimonXTX.SpecificCodes.ManagerCode", };

            for (int index = 0; index < propertyList.Length; index++)
            {
                // The compared object is used without a null check, so every name in the list must
                // resolve in the panel.
                comparedObject = panel[propertyList[index]];

                // Comparing by FullObjectID skips the code being edited.
                if (obj.FullObjectID != comparedObject.FullObjectID && CommonValidation.StringValuesEqual(obj, comparedObject))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, comparedObject.FullName));
                    }

                    return false;
                }
            }

            if (IsCodeLengthValid(obj, panel) == false)
            {
                if (showErrors)
                {
                    ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Works like IsCodeValid except for the dealer and installer pair: against the other of
        /// these two, an equal value is tolerated when that other code is 4321 or empty. For
        /// example, dealer 4321 with installer 4321 passes, while both at 1111 fails.
        /// </summary>
        private static bool AreSpecialCodesValid(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            IObjectInstance comparedObject = null;

            string[] propertyList = new string[13] {
                    "SimonXTX.SpecificCodes.InstallerCode",
                    "SimonXTX.SpecificCodes.DealerCode",
                    "SimonXTX.RegularCodes(0).UserCodeCode",
                    "SimonXTX.RegularCodes(1).UserCodeCode",
                    "SimonXTX.RegularCodes(2).UserCodeCode",
                    "SimonXTX.RegularCodes(3).UserCodeCode",
                    "SimonXTX.RegularCodes(4).UserCodeCode",
                    "SimonXTX.RegularCodes(5).UserCodeCode",
                    "SimonXTX.RegularCodes(6).UserCodeCode",
                    "SimonXTX.RegularCodes(7).UserCodeCode",
                    "SimonXTX.SpecificCodes.PanicCode",
                    "SimonXTX.SpecificCodes.SystemMasterCode",
                    "SimonXTX.SpecificCodes.ManagerCode" };

            for (int index = 0; index < propertyList.Length; index++)
            {
                comparedObject = panel[propertyList[index]];

                // Only the other special code takes the tolerant branch; all remaining codes go to
                // the strict else branch, which skips the edited object by FullObjectID.
                if ((obj.FullObjectName != comparedObject.FullObjectName) && ((comparedObject.FullObjectName == "SimonXTX.SpecificCodes.DealerCode") | (comparedObject.FullObjectName == "SimonXTX.SpecificCodes.InstallerCode")))
                {
                    if (CommonValidation.StringValuesEqual(obj, comparedObject) && (Convert.ToString(comparedObject.Value) != "4321" && Convert.ToString(comparedObject.Value) != ""))
                    {
                        if (showErrors)
                        {
                            ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, comparedObject.FullName));
                        }

                        return false;
                    }
                }
                else if (obj.FullObjectID != comparedObject.FullObjectID && CommonValidation.StringValuesEqual(obj, comparedObject))
                {
                    if (showErrors)
                    {
                        ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.FullName, comparedObject.FullName));
                    }

                    return false;
                }
            }

            if (IsCodeLengthValid(obj, panel) == false)
            {
                if (showErrors)
                {
                    ShowErrorMessage(ResourceStrings.LoadString("CODE_LENGTH_NOT_VALID"));
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes for a null code, a non-numeric length setting, an empty code, or a code whose
        /// string length equals the setting; for example with length 4, "1234" and "" pass and
        /// "123" fails.
        /// </summary>
        private static bool IsCodeLengthValid(IObjectInstance obj, IPanelInstance paneldetails)
        {
            IObjectInstance accessCodeLength = paneldetails["SimonXTX.SpecificCodes.AccessCodeLength"];
            string code;

            if (obj.Value != null)
            {
                code = Convert.ToString(obj.Value);
            }
            else
            {
                return true;
            }

            if (CommonValidation.IsNumeric(accessCodeLength.Value))
            {
                // The conversion runs only after IsNumeric succeeds, so a blank or non-numeric
                // length setting skips the length check entirely.
                int codeLength = Convert.ToInt32(accessCodeLength.Value);

                if (
                    code.Length == codeLength || code.Length < 1
                    )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        private static bool ProcessCodeLengthChange(IObjectInstance obj, IPanelInstance panel, bool showErrors)
        {
            int length = 0;


            // With errors shown, the code length change is only accepted after the user confirms
            // that existing codes of the wrong length will be replaced; answering No rejects the
            // new length and leaves every code untouched. Without UI it is accepted unasked.
            if (!showErrors || MessageBox.Show(ResourceStrings.LoadString("EXISTING_ACCESSCODE_DELETE"), ResourceStrings.LoadString("CODELEN_WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // The new length decides the replacement defaults: installer and dealer get the
                // last length digits of 654321, the system master the first length digits of
                // 123456, and the others are blanked. For example, length 4 gives 4321 and 1234,
                // and 4321 is the value AreSpecialCodesValid tolerates as a dealer and installer
                // duplicate.
                length = Convert.ToInt32(obj.Value);

                // Each default is computed before ValidateLength runs, whether or not the code
                // needs replacing, so length must lie between 0 and 6 for these Substring calls.
                ValidateLength(panel["SimonXTX.SpecificCodes.InstallerCode"], length, "654321".Substring(6 - length));
                ValidateLength(panel["SimonXTX.SpecificCodes.DealerCode"], length, "654321".Substring(6 - length));
                ValidateLength(panel["SimonXTX.SpecificCodes.SystemMasterCode"], length, "123456".Substring(0, length));
                ValidateLength(panel["SimonXTX.RegularCodes(0).UserCodeCode"], length, "");
                ValidateLength(panel["SimonXTX.RegularCodes(1).UserCodeCode"], length, "");
                ValidateLength(panel["SimonXTX.RegularCodes(2).UserCodeCode"], length, "");
                ValidateLength(panel["SimonXTX.RegularCodes(3).UserCodeCode"], length, "");
                ValidateLength(panel["SimonXTX.RegularCodes(4).UserCodeCode"], length, "");
                ValidateLength(panel["SimonXTX.RegularCodes(5).UserCodeCode"], length, "");
                ValidateLength(panel["SimonXTX.RegularCodes(6).UserCodeCode"], length, "");
                ValidateLength(panel["SimonXTX.RegularCodes(7).UserCodeCode"], length, "");
                ValidateLength(panel["SimonXTX.SpecificCodes.PanicCode"], length, "");
            }
            else return false;

            // Reaching here means the user agreed or no UI was used, so the new length itself is
            // accepted.
            return true;
        }


        /// <summary>
        /// Changes the code if it doesnt meet the length specified
        /// </summary>
        /// <param name="obj">The changed code IObjectInstance</param>
        /// <param name="length">The specified code length IObjectInstance</param>
        /// <param name="newValueIfInvalid">The new code is the previous one was larger than the specified length</param>
        private static void ValidateLength(IObjectInstance obj, int length, Object newValueIfInvalid)
        {
            // Null codes are left alone; any other code whose string length differs from length,
            // shorter or longer, is replaced. For example, with length 4, "12345" and "12" both
            // become the default, while "9876" is kept.
            if (obj.Value != null)
            {
                if (!obj.Value.ToString().Length.Equals(length))
                {
                    obj.Value = newValueIfInvalid;
                }
            }
        }

        private static bool IsSensorValid(IObjectInstance obj, IPanelInstance panel, bool ShowErrors)
        {
            int ObjectCount = 0;
            // The number of sensors scanned comes from the Sensors array's ObjectCount; if that
            // object is missing or not an array the count stays 0 and every ID is accepted.
            IObjectInstance zones = panel["SimonXTX.Sensors()"];
            if (zones != null && zones.IsArray)
            {
                ObjectCount = zones.ObjectCount;
            }
            IObjectInstance comparedObject = null;

            for (int index = 0; index < ObjectCount; index++)
            {
                string property = "SimonXTX.Sensors().SensorID";

                // Builds each name from the template, for example index 3 gives
                // SimonXTX.Sensors(3).SensorID; the edited sensor is among them and the
                // FullObjectID test below skips it.
                comparedObject = panel[property.Replace("()", "(" + index + ")")];

                // StringValuesEqual gets a third argument of true here, unlike the code checks,
                // and the error names the parent sensors rather than the ID fields.
                if ((obj.FullObjectID != comparedObject.FullObjectID)
                    && CommonValidation.StringValuesEqual(obj, comparedObject, true)
                    )
                {
                    if (ShowErrors)
                    {
                        ShowErrorMessage(String.Format(ResourceStrings.LoadString("CANNOT_SAME_AS"), obj.Parent.Name, comparedObject.Parent.Name));
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Verifies that the sensor text characters of the given object are supported by the panel revision
        /// </summary>
        /// <param name="panel">The panel passed</param>
        /// <param name="obj">The IObjectInstance object</param>
        /// <param name="showErrors">Shows a message box error on true</param>
        /// <returns>True if the sensor text is valid</returns>
        private static bool ValidateSensorText(IPanelInstance panel, IObjectInstance obj, bool showErrors)
        {
            // Recursive walk: a simple value is checked as one character byte, an array element by
            // element, and a complex object through its descendants, stopping at the first
            // failure.
            if (obj.IsSimple)
            {
                // Exactly version 1.0 rejects bytes 129 to 143, and other versions below 1.4
                // reject bytes above 143 except 255. For example, at 1.0 a byte of 130 fails and
                // 200 passes, while at 1.2 a byte of 130 passes and 200 fails.
                if (Revision.CompareTo(new Version(1, 0)) == 0) // Rev 1.0 has separator characters 129-143 reserved (used for text portion delineation in rev 1.4)
                {
                    byte chr = (byte)obj.Value;
                    if ((chr >= 129) && (chr <= 143))
                    {
                        if (showErrors)
                        {
                            MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }

                        return false;
                    }
                }
                else if (Revision.CompareTo(new Version(1, 4)) < 0)
                {
                    if ((byte)obj.Value > 143)
                    {
                        if ((byte)obj.Value != 255)
                        {
                            if (showErrors)
                            {
                                MessageBox.Show(ResourceStrings.LoadString("VALIDATION_VALUE_NOT_VALID_FOR_REVISION"), ResourceStrings.LoadString("VALIDATION_INVALIDVALUE"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }

                            return false;
                        }
                    }
                }

                return true;
            }
            else if (obj is IObjectInstanceArray)
            {
                for (int i = 0; i < (obj as IObjectInstanceArray).Count; i++)
                {
                    bool valid = ValidateSensorText(panel, (obj as IObjectInstanceArray)[i], showErrors);
                    // Returns at the first invalid element, so at most one message is shown per
                    // call.
                    if (!valid) return valid;
                }
            }

            // This runs after the array branch rather than instead of it, so an object that is
            // both an array and complex is walked both ways.
            if (obj.IsComplex)
            {
                foreach (IObjectInstance o in obj.Descendents)
                {
                    bool valid = ValidateSensorText(panel, o, showErrors);
                    if (!valid) return valid;
                }
            }

            // Objects that are neither simple, nor arrays, nor complex are accepted without a
            // check.
            return true;
        }
    }
}
