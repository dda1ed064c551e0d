/*
 * Checks that a plugin switched off by the EnablePlugin setting logs its start, a disabled warning
 * and its stop, and nothing more.
 */
using System;
using System.IO;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Properties;
using Xunit;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.Tests
{
    public class KdsExpoPluginTests
    {
        [Fact]
        public void A_plugin_disabled_in_the_config_file_logs_so_and_stops()
        {
            // Console.Out and Settings.Default are process-wide state the other tests also read,
            // so their old values are saved here and restored in the finally block even if the
            // plugin throws.
            var console = Console.Out;
            var output = new StringWriter();
            var enabled = Settings.Default.EnablePlugin;
            Console.SetOut(output);
            PluginContext.Log = new ConsoleLog();
            Settings.Default.EnablePlugin = false;
            try
            {
                new KdsExpoPlugin().Dispose();
            }
            finally
            {
                Settings.Default.EnablePlugin = enabled;
                Console.SetOut(console);
            }

            // ConsoleLog writes one "LEVEL message" line per call, so splitting on newlines and
            // dropping empty entries yields exactly the logged lines, in order.
            Assert.Equal(new[]
            {
                "INFO Initializing Resto.Front.Api.VELRERIA.KdsExpo",
                "WARN Resto.Front.Api.VELRERIA.KdsExpo DISABLED IN CONFIG FILE",
                "INFO Resto.Front.Api.VELRERIA.KdsExpo stopped"
            }, output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
