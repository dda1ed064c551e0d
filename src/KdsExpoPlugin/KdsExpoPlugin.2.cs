/*
 * Starts the kitchen display when the plugin loads and stops it on unload. The constructor creates
 * a KdsManager only if the EnablePlugin setting is true and pushes it on a stack. Dispose pops and
 * disposes everything on that stack, so a disabled plugin only logs on shutdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Properties;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin
{
    [PluginLicenseModuleId(21117001)]
    public sealed class KdsExpoPlugin : IFrontPlugin
    {
        readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();

        readonly string pluginName = Assembly.GetExecutingAssembly().GetName().Name;

        public KdsExpoPlugin()
        {
            PluginContext.Log.Info($"Initializing {pluginName}");

            if (Settings.Default.EnablePlugin)
            {
                subscriptions.Push(new KdsManager());

                PluginContext.Log.Info($"{pluginName} started");
            }
            else
            {
                PluginContext.Log.Warn($"{pluginName} DISABLED IN CONFIG FILE");
            }
        }

        public void Dispose()
        {
            while (subscriptions.Any())
            {
                var subscription = subscriptions.Pop();

                try
                {
                    // A RemotingException is dropped for this entry so the loop still disposes the
                    // rest; any other exception leaves Dispose early.
                    subscription.Dispose();
                }
                catch (RemotingException) { }  //swallow
            }

            PluginContext.Log.Info($"{pluginName} stopped");
        }
    }
}
