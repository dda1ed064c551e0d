[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.7.115.8147")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static partial class ThisAssembly {
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "1.0.1.27200";
    internal const string AssemblyInformationalVersion = "1.0.1+6a40c9a1da";
    internal const string AssemblyName = "Resto.Front.Api.VELRERIA.KdsExpo";
    internal const string AssemblyTitle = "Resto.Front.Api.VELRERIA.KdsExpo";
    internal const string AssemblyVersion = "1.0.0.0";
    internal const string GitCommitId = "6a40c9a1daf8d4301e5a451626e8a565a5cf9d61";
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = true;
    internal const string RootNamespace = "Resto.Front.Api.VELRERIA.KdsExpoPlugin";
    internal static readonly System.DateTime GitCommitAuthorDate = new System.DateTime(639295466940000000L, System.DateTimeKind.Utc);
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(639295466940000000L, System.DateTimeKind.Utc);
}
