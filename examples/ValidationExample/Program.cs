/*
 * A console host for the validation plug-in. Main builds an in-memory panel, registering each
 * object both in the PanelInstance (by name and by ID) and in an ordered list. It then loads the
 * plug-in type by reflection, and only after that sends its account, access-rights and value-edit
 * calls through Call. Call snapshots every object's value and security before each invocation and
 * prints only the objects whose snapshot changed. All of this runs through the static fields, so
 * they must be filled before any Call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EDUIWorkflowInterfaces;
using PanelDefinition;

namespace ValidationExample
{
    /// <summary>
    /// Does the host's part: builds a small SimonXTX panel, loads the validation plug-in and
    /// calls it on several edits, printing each result and what it changed.
    /// </summary>
    class Program
    {
        static readonly PanelInstance panel = new PanelInstance();
        /// <summary>
        /// The order in which objects were added. Call walks this list to print changes in a stable
        /// order.
        /// </summary>
        static readonly List<ObjectInstance> objects = new List<ObjectInstance>();
        /// <summary>
        /// Set once in Main. Call throws a NullReferenceException if it runs before this is set.
        /// </summary>
        static Type validation;

        static ObjectInstance Add(string id, string name, object value, ObjectInstance parent = null)
        {
            return Add(new ObjectInstance(id, name, value, parent));
        }

        /// <summary>
        /// panel.Add indexes the object under both its name and its ID. The list keeps each object
        /// once, which ToDictionary in Call relies on. The object is returned so that it can serve
        /// as a parent.
        /// </summary>
        static ObjectInstance Add(ObjectInstance obj)
        {
            objects.Add(panel.Add(obj));
            return obj;
        }

        [STAThread]
        static void Main(string[] args)
        {
            Add("53.1", "SimonXTX.PanelVersion", "1.3");
            Add("53.2", "SimonXTX.SpecificCodes.AccessCodeLength", 4);
            Add("53.3", "SimonXTX.SpecificCodes.InstallerCode", "4321");
            // The installer and dealer codes start equal. The tests accept both being 4321.
            Add("53.4", "SimonXTX.SpecificCodes.DealerCode", "4321");
            Add("53.5", "SimonXTX.SpecificCodes.SystemMasterCode", "1234");
            Add("53.6", "SimonXTX.SpecificCodes.PanicCode", "");
            Add("53.7", "SimonXTX.SpecificCodes.ManagerCode", "");
            // Only user code 0 is set, to 2580. The first PanicCode edit below reuses it, and the
            // tests show duplicate codes being refused.
            for (int i = 0; i < 8; i++)
                Add("53.8." + i, "SimonXTX.RegularCodes(" + i + ").UserCodeCode", i == 0 ? "2580" : "");
            Add("53.9", "SimonXTX.SIALimits", false);
            Add("53.10", "SimonXTX.EntryDelay", (byte)20);
            Add("53.11", "SimonXTX.ExitDelay", (byte)30);
            Add("53.12", "SimonXTX.DialerDelay", (byte)60);
            Add("53.13", "SimonXTX.EuropeanCompliance", false);
            Add("53.14", "SimonXTX.SirenTimeout", (byte)20);
            // The IDs 53.110 and 53.113 are deliberate: the tests look these two objects up by ID
            // after ValidateAccount.
            Add("53.110", "SimonXTX.AccountNumber", "1234");
            Add("53.113", "SimonXTX.CSPhones(0).CSPhoneNumber", "5550100");
            Add("53.15", "SimonXTX.DownloaderCode", "12345");
            // Each of these objects gets an ID that is only its name prefixed with "53.", which
            // keeps the IDs distinct from the numbered ones.
            foreach (string name in new[] { "ArmingLEDsShutdown", "LatchkeyTime", "LightControls", "LightControlUnits()", "SupervisoryProtest" })
                Add("53." + name, "SimonXTX." + name, (byte)0);
            // Because each sensor is created with this array as its parent, it becomes one of the
            // array's elements, and its SensorID, SensorGroup and X10Unit become members of the
            // sensor.
            ObjectInstance sensors = Add(new ObjectInstanceArray("53.20", "SimonXTX.Sensors()"));
            for (int i = 0; i < 80; i++)
            {
                ObjectInstance sensor = Add("53.20." + i, "SimonXTX.Sensors(" + i + ")", i, sensors);
                // Only sensors 0 to 2 have IDs: "00A10", "00A11" and "00A12". The rest are left
                // empty.
                Add("53.20." + i + ".1", "SimonXTX.Sensors(" + i + ").SensorID", i < 3 ? "00A1" + i : "", sensor);
                Add("53.20." + i + ".2", "SimonXTX.Sensors(" + i + ").SensorGroup", (byte)1, sensor);
                Add("53.20." + i + ".3", "SimonXTX.Sensors(" + i + ").X10Unit", (byte)0, sensor);
            }

            // As a host does: the plug-in class found by name in its assembly.
            validation = Assembly.Load("Validation").GetType("Validation.SimonXTXValidation", true);

            // The panel type revision is given separately from the PanelVersion object. The tests
            // show that an account with OemResult.None gets its settings restricted to OBVAVAN.
            Call("ValidateAccount for an account that is no installer", "ValidateAccount",
                new PanelAccount { Panel = new Panel { PanelDetails = panel, Type = new PanelType { Revision = "1.3" } }, OemResult = OemResult.None });
            // In the tests, right 71 hides the downloader, dealer and installer codes.
            Call("LimitPropertyAccess with right 71", "LimitPropertyAccess", panel, new UserRights { new UserRight { ID = 71 } });

            Edit("SimonXTX.SpecificCodes.PanicCode", "2580");
            Edit("SimonXTX.SpecificCodes.PanicCode", "9111");
            Edit("SimonXTX.RegularCodes(1).UserCodeCode", "12");
            Edit("SimonXTX.SIALimits", true);
            Edit("SimonXTX.ExitDelay", (byte)10);
            // In the tests, turning this on resets SirenTimeout to 4, so that change is expected
            // to appear among the printed lines.
            Edit("SimonXTX.EuropeanCompliance", true);
            // This gives sensor 2 the ID "00a10". It differs from sensor 0's "00A10" only in case,
            // and the tests refuse such a match.
            Edit("SimonXTX.Sensors(2).SensorID", "00a10");
            Edit("SimonXTX.Sensors(1).SensorGroup", (byte)50);
            // With showErrors true, this edit shows a Yes/No confirmation, so this line waits for
            // a person to answer. Showing that dialog is the reason Main is marked STAThread.
            Edit("SimonXTX.SpecificCodes.AccessCodeLength", 6, true);
        }

        static void Edit(string name, object value, bool showErrors = false)
        {
            // The value is set before Validate runs because the plug-in reads the edited object
            // from the panel.
            panel[name].Value = value;
            Call("Validate " + name + " = " + value, "Validate", panel[name], panel, showErrors);
        }

        static void Call(string title, string method, params object[] arguments)
        {
            // The keys are compared by object reference, since ObjectInstance does not override
            // Equals, so each "before" entry matches the same object afterwards.
            var before = objects.ToDictionary(o => o, Describe);
            // The target is null because the plug-in methods are static. The params array becomes
            // the method's argument list. A void method returns null, and then only the title is
            // printed.
            object result = validation.GetMethod(method).Invoke(null, arguments);
            Console.WriteLine(title + (result == null ? "" : ": " + result));
            foreach (ObjectInstance obj in objects.Where(o => Describe(o) != before[o]))
                Console.WriteLine("    " + obj.FullObjectName + ": " + before[obj] + " -> " + Describe(obj));
        }

        static string Describe(IObjectInstance obj)
        {
            // A null value prints as empty quotes, so a field that was set to null and one that
            // was set to "" look the same.
            return string.Format("'{0}' upload {1} view {2} edit {3}", obj.Value,
                obj.Security.Uploadable, obj.Security.Viewable, obj.Security.Editable);
        }
    }
}
