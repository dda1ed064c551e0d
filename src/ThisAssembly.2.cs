using System;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;

/// <summary>
/// Provides compile-time version, source control, and target framework information regarding the assembly it's compiled into.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.7.115.8147")]
[ExcludeFromCodeCoverage]
static class ThisAssembly
{
	/// <summary>
	/// The version of the source code used to build this assembly.
	/// </summary>
	internal const string AssemblyInformationalVersion = "0.5.1+7c848da598";

	/// <summary>
	/// The assembly version, always in "[major].[minor].0.0" format.
	/// </summary>
	internal const string AssemblyVersion = "0.5.0.0";

	/// <summary>
	/// The file version, typically the 4-component version.
	/// </summary>
	internal const string AssemblyFileVersion = "0.5.1.31876";

	/// <summary>
	/// The configuration of the build.
	/// </summary>
	internal const string AssemblyConfiguration = "Release";

    /// <summary>
	/// The assembly title
	/// </summary>
    internal const string AssemblyTitle = "Resto.Front.Api.VELRERIA.KdsExpo";

    /// <summary>
	/// The assembly's root namespace
	/// </summary>
    internal const string RootNamespace = "Resto.Front.Api.VELRERIA.KdsExpoPlugin";

	/// <summary>
	/// The assembly name
	/// </summary>
	internal const string AssemblyName = "Resto.Front.Api.VELRERIA.KdsExpo";

	/// <summary>
	/// Whether the assembly is a prerelease.
	/// </summary>
	internal const bool IsPrerelease = false;

	/// <summary>
	/// Whether the assembly is a public release.
	/// </summary>
	internal const bool IsPublicRelease = true;

	/// <summary>
	/// The git commit ID used to make this build.
	/// </summary>
	internal const string GitCommitId = "7c848da5987762d2fcbda38fd775c2b5b8ac72c9";

	/// <summary>
	/// The date of the git commit (expressed in UTC) used to compile this assembly.
	/// </summary>
	internal static readonly DateTime GitCommitDate = new DateTime(639227370540000000, DateTimeKind.Utc);

	/// <summary>
	/// The date of the git commit (expressed in UTC) used to make this build, as .
	/// </summary>
	internal static readonly DateTime GitCommitAuthorDate = new DateTime(639227370540000000, DateTimeKind.Utc);
}
