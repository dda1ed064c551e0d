/*
 * Plugin entry point for the front host. On construction it reads the EnablePlugin setting and,
 * when it is on, creates a KdsWindow.KdsManager and keeps it on a stack of disposables. Dispose
 * later pops and disposes everything on that stack in reverse order of creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using Resto.Front.Api.Attributes;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin
{
    [PluginLicenseModuleId(21117001)]
    public sealed class KdsExpoPlugin : IFrontPlugin
    {
        /// <summary>
        /// Last-in, first-out, so shutdown undoes startup in reverse; it stays empty when the
        /// plugin is disabled in settings.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();
        private readonly string pluginName = Assembly.GetExecutingAssembly().GetName().Name;

        public KdsExpoPlugin()
        {
            PluginContext.Log.Info("Initializing " + pluginName);
            if (Properties.Settings.Default.EnablePlugin)
            {
                this.subscriptions.Push(new KdsWindow.KdsManager());

                PluginContext.Log.Info(pluginName + " started");
            }
            else
            {
                PluginContext.Log.Warn(pluginName + " DISABLED IN CONFIG FILE");
            }
        }

        public void Dispose()
        {
            while (this.subscriptions.Any())
            {
                var plugin = this.subscriptions.Pop();

                // A RemotingException from one disposal is ignored so the loop goes on to the
                // rest; any other exception leaves Dispose before the "stopped" log line.
                try
                {
                    plugin.Dispose();
                }
                catch (RemotingException)
                {
                }
            }
            PluginContext.Log.Info(pluginName + " stopped");
        }
    }
}
