using System.Runtime.CompilerServices;

// The tests set Settings.Default in code, since Mono ignores a config file's userSettings.
[assembly: InternalsVisibleTo("KdsExpoPlugin.Tests")]
