/*
 * One end-to-end test. It compiles a small assembly into a new temporary folder and points
 * AssemblyList at that folder. It then checks that a type in the assembly resolves by its
 * assembly-qualified name and loads from there. Next it builds the job service window and checks
 * that the list box shows the assembly. Finally it sends the list box a vertical scroll message
 * through Mono's internal windowing class and checks that the window's scroll handler traced the
 * top index.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using E3JobServerUI;
using EDCommonMethods.E3JobServer;
using Microsoft.CSharp;
using Xunit;

namespace Tests
{
    public class E3JobServerUITests
    {
        [Fact]
        public void AssemblySourceResolvesTypesAndTheWindowListsThem()
        {
            string folder = Path.Combine(Path.GetTempPath(), "E3JobServer.bin-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            CompilerParameters options = new CompilerParameters { OutputAssembly = Path.Combine(folder, "JobPlugin.dll") };
            // Assert.Empty on the next line fails the test on any compile error, before the folder
            // is used.
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(options, "namespace JobPlugin { public class Job {} }");
            Assert.Empty(compiled.Errors);

            AssemblyList.ConfigureAssemblySource(folder);
            // The folder is outside the application's probing path, so this resolves only through
            // the source set by ConfigureAssemblySource.
            Type job = Type.GetType("JobPlugin.Job, JobPlugin");
            Assert.NotNull(job);
            Assert.Equal(Path.Combine(folder, "JobPlugin.dll"), job.Assembly.Location);

            StringWriter traced = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(traced);
            Trace.Listeners.Add(listener);
            using (frmJobServiceManager form = new frmJobServiceManager())
            {
                ListBox list = form.Controls.OfType<ListBox>().Single();
                Assert.Contains(job.Assembly.FullName, list.Items.Cast<string>());

                // A vertical scroll message sent to the list box by Mono's windowing layer.
                Type xplatUI = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI");
                Type msg = typeof(Form).Assembly.GetType("System.Windows.Forms.Msg");
                // XplatUI and Msg are internal to System.Windows.Forms, so both are reached by
                // reflection with non-public binding.
                MethodInfo send = xplatUI.GetMethod("SendMessage", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic,
                    null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
                // Reading list.Handle creates the handle, which fires HandleCreated and attaches
                // the listener before the message arrives. 0x0115 is WM_VSCROLL.
                send.Invoke(null, new object[] { list.Handle, Enum.ToObject(msg, 0x0115), IntPtr.Zero, IntPtr.Zero });
            }
            Trace.Listeners.Remove(listener);
            Directory.Delete(folder, true);
            // The trace is captured before the listener is removed, and the StringWriter stays
            // readable after that.
            Assert.Contains("list scrolled, top index 0", traced.ToString());
        }
    }
}
