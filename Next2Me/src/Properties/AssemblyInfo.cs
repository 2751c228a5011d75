using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Next2Me.Tests")]
