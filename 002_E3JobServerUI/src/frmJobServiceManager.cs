/*
 * A Windows Forms window that fills a docked list box with the full names of the assemblies in
 * AssemblyList.Assemblies. Once the list box has a native handle, it attaches a MyListener whose
 * OnScroll event writes the list's current top index to Trace. Main runs this window as the
 * application's only form.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using EDCommonMethods.E3JobServer;

namespace E3JobServerUI {

	/// <summary>
	/// The Job Service Manager window: lists the assemblies of the resource assembly list.
	/// </summary>
	public class frmJobServiceManager : Form {
		private ListBox listBox;
		private MyListener listener;

		public frmJobServiceManager() {
			Text = "Job Service Manager";
			listBox = new ListBox();
			listBox.Dock = DockStyle.Fill;
			// The list is filled once, in the constructor. Nothing here refreshes it later.
			foreach (Assembly assembly in AssemblyList.Assemblies)
				listBox.Items.Add(assembly.FullName);
			listBox.HandleCreated += listBox_HandleCreated;
			Controls.Add(listBox);
		}

		/// <summary>
		/// Runs the window.
		/// </summary>
		public static void Main(string[] args) {
			Application.Run(new frmJobServiceManager());
		}

		/// <summary>
		/// This runs only when the native handle is created, so MyListener always receives a list
		/// box that already has a handle. Reading list.Handle is enough to trigger this, as the UI
		/// test does before it sends its scroll message.
		/// </summary>
		private void listBox_HandleCreated(object sender, EventArgs e) {
			listener = new MyListener(listBox);
			listener.OnScroll += listBox_OnScroll;
		}

		private void listBox_OnScroll(object sender, EventArgs e) {
			Trace.WriteLine("Job Service Manager: list scrolled, top index " + listBox.TopIndex);
		}
	}
}
