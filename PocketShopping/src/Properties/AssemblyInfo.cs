using System.Reflection;

// General Information about an assembly is controlled through the following
// set of attributes. The title, version and copyright are shown in the About box.
[assembly: AssemblyTitle("PocketShopping")]
[assembly: AssemblyDescription("Shopping lists by store and category")]
[assembly: AssemblyProduct("PocketShopping")]
[assembly: AssemblyCopyright("Copyright © the PocketShopping authors")]
[assembly: AssemblyVersion("1.0.0.0")]
