using System;
using EDCommonMethods.E3JobServer;

namespace E3JobServerUI {
	public class Starter {
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static public void Main(string[] args) {
			// grab our assemblies from the directory into resource assembly list
			AssemblyList.ConfigureAssemblySource("E3JobServer.bin");

			// Runs only after the assembly source is configured, so types resolved from it can
			// load.
			frmJobServiceManager.Main(args);
		}
	}
}
