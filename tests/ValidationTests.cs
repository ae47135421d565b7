/*
 * xUnit tests of the validation plug-in's static methods, run against a fresh in-memory panel that
 * MakePanel builds with a chosen PanelVersion. Edit writes a value and then validates that one
 * object. The tests check the returned bool and the values or security scopes the plug-in rewrote.
 * AnswerCodeLengthChange drives the confirmation dialog with a timer that clicks its button, so
 * these tests need a message loop and run one at a time.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using EDUIWorkflowInterfaces;
using PanelDefinition;
using Validation;
using Panel = PanelDefinition.Panel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ValidationTests
    {
        private static readonly string[] Codes = {
            "SimonXTX.SpecificCodes.InstallerCode", "SimonXTX.SpecificCodes.DealerCode", "SimonXTX.SpecificCodes.PanicCode",
            "SimonXTX.SpecificCodes.SystemMasterCode", "SimonXTX.SpecificCodes.ManagerCode" };

        /// <summary>
        /// Two of these entries are given by ID. MakePanel uses the same string as name and ID, so
        /// panel["53.110"] finds them either way.
        /// </summary>
        private static readonly string[] HiddenSettings = {
            "SimonXTX.ArmingLEDsShutdown", "SimonXTX.LatchkeyTime", "SimonXTX.LightControls", "SimonXTX.LightControlUnits()",
            "SimonXTX.SupervisoryProtest", "53.110", "53.113", "SimonXTX.DownloaderCode" };

        private static PanelInstance MakePanel(string version)
        {
            PanelInstance panel = new PanelInstance();
            int id = 0;
            // The pre-increment makes the first ID 53.1.1.
            Action<string, object> add = (name, value) => panel.Add(new ObjectInstance("53.1." + ++id, name, value));
            add("SimonXTX.PanelVersion", version);
            add("SimonXTX.SpecificCodes.AccessCodeLength", 4);
            // All five specific codes and eight user codes start empty, and the access code length
            // is 4.
            foreach (string code in Codes.Concat(Enumerable.Range(0, 8).Select(i => "SimonXTX.RegularCodes(" + i + ").UserCodeCode")))
                add(code, "");
            foreach (string name in new[] { "SimonXTX.EntryDelay", "SimonXTX.ExitDelay", "SimonXTX.DialerDelay", "SimonXTX.SirenTimeout" })
                add(name, (byte)20);
            add("SimonXTX.SIALimits", false);
            add("SimonXTX.EuropeanCompliance", false);
            foreach (string name in HiddenSettings)
                panel.Add(new ObjectInstance(name, name, 0));
            // Each of the 80 sensors has only SensorID and X10Unit members, and its own value is
            // null.
            ObjectInstanceArray sensors = panel.Add(new ObjectInstanceArray("53.2", "SimonXTX.Sensors()"));
            for (int i = 0; i < 80; i++)
            {
                ObjectInstance sensor = panel.Add(new ObjectInstance("53.2." + i, "SimonXTX.Sensors(" + i + ")", null, sensors));
                panel.Add(new ObjectInstance("53.2." + i + ".1", "SimonXTX.Sensors(" + i + ").SensorID", "", sensor));
                panel.Add(new ObjectInstance("53.2." + i + ".2", "SimonXTX.Sensors(" + i + ").X10Unit", (byte)0, sensor));
            }
            return panel;
        }

        /// <summary>
        /// The value stays written even when Validate refuses it, and later edits see it.
        /// </summary>
        private static bool Edit(PanelInstance panel, string name, object value, bool showErrors = false)
        {
            panel[name].Value = value;
            return SimonXTXValidation.Validate(panel[name], panel, showErrors);
        }

        [Fact]
        public void AccessCodesRefuseDuplicatesAndWrongLengths()
        {
            PanelInstance panel = MakePanel("1.5");
            // Following the sequence: user code 0 becomes 1111, so panic 1111 is refused as a
            // duplicate. Manager 2222 then clashes with panic 2222, and 7777 clashes with the
            // manager code.
            Assert.True(Edit(panel, "SimonXTX.RegularCodes(0).UserCodeCode", "1111"));
            Assert.False(Edit(panel, "SimonXTX.SpecificCodes.PanicCode", "1111"));
            Assert.True(Edit(panel, "SimonXTX.SpecificCodes.PanicCode", "2222"));
            Assert.False(Edit(panel, "SimonXTX.SpecificCodes.ManagerCode", "2222"));
            Assert.True(Edit(panel, "SimonXTX.SpecificCodes.ManagerCode", "7777"));
            Assert.False(Edit(panel, "SimonXTX.RegularCodes(2).UserCodeCode", "7777"));
            Assert.False(Edit(panel, "SimonXTX.SpecificCodes.InstallerCode", "7777"));
            // A three-digit code fails the length of 4. An empty code is accepted.
            Assert.False(Edit(panel, "SimonXTX.RegularCodes(1).UserCodeCode", "333"));
            Assert.True(Edit(panel, "SimonXTX.RegularCodes(1).UserCodeCode", ""));

            Assert.True(Edit(panel, "SimonXTX.SpecificCodes.InstallerCode", "4321"));
            Assert.True(Edit(panel, "SimonXTX.SpecificCodes.DealerCode", "4321"));
            Assert.True(Edit(panel, "SimonXTX.SpecificCodes.InstallerCode", "5555"));
            Assert.False(Edit(panel, "SimonXTX.SpecificCodes.DealerCode", "5555"));
            Assert.False(Edit(panel, "SimonXTX.SpecificCodes.DealerCode", "1111"));
        }

        [Fact]
        public void CodeLengthChangeReplacesCodesOnceConfirmed()
        {
            PanelInstance panel = MakePanel("1.5");
            panel["SimonXTX.SpecificCodes.InstallerCode"].Value = "9876";
            panel["SimonXTX.SpecificCodes.SystemMasterCode"].Value = "1111";
            panel["SimonXTX.RegularCodes(2).UserCodeCode"].Value = "2468";
            panel["SimonXTX.SpecificCodes.ManagerCode"].Value = "1357";

            // "No" leaves the codes untouched.
            Assert.False(AnswerCodeLengthChange(panel, 6, "No", true));
            Assert.Equal("9876", panel["SimonXTX.SpecificCodes.InstallerCode"].Value);

            // After "Yes", installer and dealer both become 654321 and the system master becomes
            // 123456. User codes are cleared, and the manager code 1357 is kept.
            Assert.True(AnswerCodeLengthChange(panel, 6, "Yes", true));
            Assert.Equal("654321", panel["SimonXTX.SpecificCodes.InstallerCode"].Value);
            Assert.Equal("654321", panel["SimonXTX.SpecificCodes.DealerCode"].Value);
            Assert.Equal("123456", panel["SimonXTX.SpecificCodes.SystemMasterCode"].Value);
            Assert.Equal("", panel["SimonXTX.RegularCodes(2).UserCodeCode"].Value);
            Assert.Equal("1357", panel["SimonXTX.SpecificCodes.ManagerCode"].Value);

            // Without UI nothing is asked, so the No below is never given.
            Assert.True(AnswerCodeLengthChange(panel, 4, "No", false));
            Assert.Equal("4321", panel["SimonXTX.SpecificCodes.InstallerCode"].Value);
        }

        // Answers the confirmation that the code length change asks, as a person would.
        private static bool AnswerCodeLengthChange(PanelInstance panel, int length, string answer, bool showErrors)
        {
            // A Windows Forms timer ticks through the message loop. The modal confirmation shown
            // inside Validate runs such a loop, so the tick fires while Edit is still blocked.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                Button button = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<Button>())
                    .FirstOrDefault(b => b.Text.Replace("&", "") == answer);
                if (button != null)
                {
                    timer.Stop();
                    button.PerformClick();
                }
            };
            timer.Start();
            try
            {
                return Edit(panel, "SimonXTX.SpecificCodes.AccessCodeLength", length, showErrors);
            }
            finally
            {
                // When no dialog appears, the timer never stops on its own. Disposing it here ends
                // its ticks.
                timer.Dispose();
            }
        }

        [Fact]
        public void SiaLimitsRaiseAndClampDelays()
        {
            PanelInstance panel = MakePanel("1.5");
            panel["SimonXTX.DialerDelay"].Value = (byte)60;
            // Turning SIA limits on raises entry from 20 to 30 and exit from 20 to 45, and lowers
            // dialer from 60 to 45.
            Assert.True(Edit(panel, "SimonXTX.SIALimits", true));
            Assert.Equal((byte)30, panel["SimonXTX.EntryDelay"].Value);
            Assert.Equal((byte)45, panel["SimonXTX.ExitDelay"].Value);
            Assert.Equal((byte)45, panel["SimonXTX.DialerDelay"].Value);

            // While the limits are on, an entry delay of 5 is raised to 30 and a dialer delay of
            // 10 to 15.
            Assert.True(Edit(panel, "SimonXTX.EntryDelay", (byte)5));
            Assert.Equal((byte)30, panel["SimonXTX.EntryDelay"].Value);
            Assert.True(Edit(panel, "SimonXTX.DialerDelay", (byte)10));
            Assert.Equal((byte)15, panel["SimonXTX.DialerDelay"].Value);

            Assert.True(Edit(panel, "SimonXTX.SIALimits", false));
            // With the limits off, an exit delay of 5 is kept.
            Assert.True(Edit(panel, "SimonXTX.ExitDelay", (byte)5));
            Assert.Equal((byte)5, panel["SimonXTX.ExitDelay"].Value);
        }

        [Fact]
        public void EuropeanComplianceResetsSirenTimeout()
        {
            PanelInstance panel = MakePanel("1.5");
            Assert.True(Edit(panel, "SimonXTX.SirenTimeout", (byte)30));
            Assert.Equal((byte)30, panel["SimonXTX.SirenTimeout"].Value);

            // Turning compliance on resets the siren timeout from 30 to 4. After that, 16 is reset
            // to 4 while 15 is kept.
            Assert.True(Edit(panel, "SimonXTX.EuropeanCompliance", true));
            Assert.Equal((byte)4, panel["SimonXTX.SirenTimeout"].Value);
            Assert.True(Edit(panel, "SimonXTX.SirenTimeout", (byte)16));
            Assert.Equal((byte)4, panel["SimonXTX.SirenTimeout"].Value);
            Assert.True(Edit(panel, "SimonXTX.SirenTimeout", (byte)15));
            Assert.Equal((byte)15, panel["SimonXTX.SirenTimeout"].Value);
        }

        [Fact]
        public void RevisionChecksRejectValuesOfLaterRevisions()
        {
            PanelInstance old = MakePanel("1.3");
            PanelInstance current = MakePanel("1.5");
            foreach (PanelInstance panel in new[] { old, current })
            {
                panel.Add(new ObjectInstance("53.3", "SimonXTX.HWIN1Output", (byte)6));
                panel.Add(new ObjectInstance("53.4", "SimonXTX.SpeakerLevel", (byte)0));
                panel.Add(new ObjectInstance("53.5", "SimonXTX.Sensors(0).SensorGroup", (byte)43));
            }
            // On revision 1.3, these three values are refused. On 1.5 the same values pass, and on
            // 1.3 a sensor group of 255 still passes.
            Assert.False(SimonXTXValidation.Validate(old["SimonXTX.HWIN1Output"], old, false));
            Assert.False(SimonXTXValidation.Validate(old["SimonXTX.SpeakerLevel"], old, false));
            Assert.False(SimonXTXValidation.Validate(old["SimonXTX.Sensors(0).SensorGroup"], old, false));
            Assert.True(Edit(old, "SimonXTX.Sensors(0).SensorGroup", (byte)255));
            Assert.True(SimonXTXValidation.Validate(current["SimonXTX.HWIN1Output"], current, false));
            Assert.True(SimonXTXValidation.Validate(current["SimonXTX.SpeakerLevel"], current, false));
            Assert.True(SimonXTXValidation.Validate(current["SimonXTX.Sensors(0).SensorGroup"], current, false));
        }

        [Theory]
        [InlineData("1.0", 130, false)]
        [InlineData("1.0", 150, true)]
        [InlineData("1.2", 130, true)]
        [InlineData("1.2", 150, false)]
        [InlineData("1.2", 255, true)]
        [InlineData("1.4", 150, true)]
        public void SensorTextCharactersFollowTheRevision(string version, int character, bool valid)
        {
            // Each case holds a token 65 followed by the character being tested. Which characters
            // pass depends on the panel's revision.
            PanelInstance panel = MakePanel(version);
            ObjectInstanceArray text = panel.Add(new ObjectInstanceArray("53.6", "SimonXTX.SensorText(0).SensorTextToken()"));
            new ObjectInstance("53.6.0", "SimonXTX.SensorText(0).SensorTextToken(0)", (byte)65, text);
            new ObjectInstance("53.6.1", "SimonXTX.SensorText(0).SensorTextToken(1)", (byte)character, text);

            Assert.Equal(valid, SimonXTXValidation.Validate(text, panel, false));
        }

        [Fact]
        public void DuplicateSensorIdIsRefused()
        {
            PanelInstance panel = MakePanel("1.5");
            Assert.True(Edit(panel, "SimonXTX.Sensors(0).SensorID", "A1B2"));
            // IDs are compared without regard to case, so "a1b2" clashes with "A1B2".
            Assert.False(Edit(panel, "SimonXTX.Sensors(79).SensorID", "a1b2"));
            Assert.True(Edit(panel, "SimonXTX.Sensors(79).SensorID", "C3D4"));
        }

        private static PanelAccount MakeAccount(OemResult oemResult, bool contacted)
        {
            // The panel details say version 1.5 while the panel type says revision 1.0.
            Panel panel = new Panel { PanelDetails = MakePanel("1.5"), Type = new PanelType { Revision = "1.0" } };
            PanelAccount account = new PanelAccount { Panel = panel, OemResult = oemResult, PanelContacted = contacted };
            // ValidateAccount rewrites the security of the panel objects in place, so the tests
            // read the result from account.Panel.PanelDetails.
            SimonXTXValidation.ValidateAccount(account);
            return account;
        }

        [Fact]
        public void ValidateAccountHidesSettingsByAccountType()
        {
            IPanelInstance other = MakeAccount(OemResult.None, false).Panel.PanelDetails;
            // For an account with OemResult.None, the scopes become OBVAVAN, even for nested
            // sensor members such as X10Unit.
            Assert.Equal(COMPONENT_SCOPE.OBVAVAN, other["SimonXTX.PanelVersion"].Security.Uploadable);
            Assert.Equal(COMPONENT_SCOPE.OBVAVAN, other["53.110"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.OBVAVAN, other["53.113"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.OBVAVAN, other["SimonXTX.Sensors(79).X10Unit"].Security.Viewable);

            IPanelInstance installer = MakeAccount(OemResult.SystemInstaller, true).Panel.PanelDetails;
            // A system installer whose panel was contacted may view 53.110 but not edit it. A
            // master installer whose panel was not contacted may edit it.
            Assert.Equal(COMPONENT_SCOPE.Everyone, installer["53.110"].Security.Viewable);
            Assert.Equal(COMPONENT_SCOPE.OBVAVAN, installer["53.110"].Security.Editable);
            Assert.Equal(COMPONENT_SCOPE.OBVAVAN, installer["SimonXTX.LatchkeyTime"].Security.Editable);

            IPanelInstance notContacted = MakeAccount(OemResult.MasterInstaller, false).Panel.PanelDetails;
            Assert.Equal(COMPONENT_SCOPE.Everyone, notContacted["53.110"].Security.Editable);
        }

        [Fact]
        public void LimitPropertyAccessHidesCodesForRight71()
        {
            PanelInstance panel = MakePanel("1.5");
            // Right 12 alone leaves the codes visible to Everyone.
            SimonXTXValidation.LimitPropertyAccess(panel, new UserRights { new UserRight { ID = 12 } });
            Assert.Equal(COMPONENT_SCOPE.Everyone, panel["SimonXTX.SpecificCodes.DealerCode"].Security.Viewable);

            // Adding right 71 hides the downloader, dealer and installer codes. The panic code
            // stays visible.
            SimonXTXValidation.LimitPropertyAccess(panel, new UserRights { new UserRight { ID = 12 }, new UserRight { ID = 71 } });
            foreach (string name in new[] { "SimonXTX.DownloaderCode", "SimonXTX.SpecificCodes.DealerCode", "SimonXTX.SpecificCodes.InstallerCode" })
            {
                Assert.Equal(COMPONENT_SCOPE.OBVAVAN, panel[name].Security.Viewable);
                Assert.Equal(COMPONENT_SCOPE.OBVAVAN, panel[name].Security.Editable);
            }
            Assert.Equal(COMPONENT_SCOPE.Everyone, panel["SimonXTX.SpecificCodes.PanicCode"].Security.Viewable);
        }
    }
}
