using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace EDCommonMethods.E3JobServer {

	/// <summary>
	/// The resource assembly list: the assemblies of the assembly source folder, which answer
	/// the AppDomain's requests for assemblies that are not beside the program.
	/// </summary>
	public static class AssemblyList {
		private static readonly List<Assembly> assemblies = new List<Assembly>();

		/// <summary>
		/// The assemblies loaded from the assembly source folder.
		/// </summary>
		public static IList<Assembly> Assemblies {
			get { return assemblies.AsReadOnly(); }
		}

		/// <summary>
		/// Loads each assembly of the folder (relative to the program's folder) into the list
		/// and resolves requests for them from it. A missing folder leaves the list empty.
		/// </summary>
		public static void ConfigureAssemblySource(string folder) {
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
			if (Directory.Exists(path)) {
				foreach (string file in Directory.GetFiles(path)) {
					string extension = Path.GetExtension(file).ToLowerInvariant();
					if (extension == ".dll" || extension == ".exe")
						assemblies.Add(Assembly.LoadFrom(file));
				}
			}
			AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
		}

		private static Assembly ResolveAssembly(object sender, ResolveEventArgs args) {
			string name = new AssemblyName(args.Name).Name;
			return assemblies.Find(a => a.GetName().Name == name);
		}
	}
}
