// The CAD host's part (stand-in): loads the add-in as the host would, calls Connect(), and only
// when that answers true goes on to Initialize(), the ribbon, the named commands and Disconnect().
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;

namespace Host
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            Assembly addIn = Assembly.LoadFrom(Path.Combine(folder, "Valdano.DradaRio.BoostDesign.dll"));
            Type[] types;
            try
            {
                types = addIn.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Types built on WPF do not load where the runtime has no WPF; the others do.
                types = ex.Types.Where(t => t != null).ToArray();
            }

            Type type = types.FirstOrDefault(t => !t.IsAbstract && typeof(IExtensibility).IsAssignableFrom(t));
            if (type == null)
            {
                Console.WriteLine("The add-in holds no class that implements IExtensibility: not loaded.");
                return 2;
            }

            var extensibility = (IExtensibility)Activator.CreateInstance(type);
            if (!extensibility.Connect())
            {
                Console.WriteLine("The add-in was not loaded: Connect() answered false (the licence check refused).");
                return 1;
            }

            ((ICommandExtensibility)extensibility).Initialize();
            Application.CompleteStartup();
            Console.WriteLine(((IRibbonExtensibility)extensibility).GetCustomUI());
            foreach (string name in args)
            {
                Console.WriteLine("Executing " + name);
                Command.GetCommand(name).Execute();
            }

            extensibility.Disconnect();
            return 0;
        }
    }
}
