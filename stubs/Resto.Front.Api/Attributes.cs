// Stand-in for the host front's plug-in API. The front checks this id against its licences
// before it loads a plug-in; here it is only a marker and nothing checks it.
using System;

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}
