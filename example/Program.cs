// The control system's part, as its SIMPL program would do it: creates one manager module, one
// zone module per zone and one area module per area, prints each output change as
// "instance.SIGNAL = value" and drives digital inputs from standard input:
//   instance SIGNAL      push then release
//   instance SIGNAL 1|0  set the level
//   dotnet run --project example -- [--host 127.0.0.1] [--port 10001] [--password 1234] [--key KEY]
//       [--manager 001|003] [--zones 1,2,3,4] [--areas 1,2] [--high manager.CONNECT,...]
using System;
using System.Collections.Generic;
using System.Linq;
using Crestron.Logos.SplusObjects;

namespace Example
{
    public static class ControlSystem
    {
        /// <summary>The SIMPL+ name of a signal from its field name, and back.</summary>
        public static string SignalName(string field) { return field.Replace("__DOLLAR__", "$").Replace("__POUND__", "#"); }

        /// <summary>
        /// Inverse of SignalName: "$" becomes "__DOLLAR__" and "#" becomes "__POUND__", so a typed
        /// name such as "NAME$" reaches the field NAME__DOLLAR__ that FindSignal looks up by
        /// reflection.
        /// </summary>
        public static string FieldName(string signal) { return signal.Replace("$", "__DOLLAR__").Replace("#", "__POUND__"); }

        /// <summary>Creates the modules of one program as the control system does: constructor,
        /// LogosSplusInitialize, parameter values, LogosSimplSharpInitialize, then FunctionMain.</summary>
        public static Dictionary<string, SplusObject> Start(string host, ushort port, string password, string key, string manager,
            IEnumerable<ushort> zones, IEnumerable<ushort> areas, IEnumerable<string> high, Action<string, string, object> outputChanged)
        {
            // Keyed by instance name ("manager", "zone1", "area2"). The same keys are the first
            // word of each input line and the prefix of each --high entry.
            var modules = new Dictionary<string, SplusObject>();
            var parameters = new Dictionary<string, Dictionary<string, object>>();
            // "003" picks the first manager class, and any other value, the default "001"
            // included, picks the 640 one. The cast gives both branches the common type
            // SplusObject.
            modules["manager"] = manager == "003"
                ? new UserModule_TEXECOM_CONNECT_MANAGER__ZENVATIX__V2_0.UserModuleClass_TEXECOM_CONNECT_MANAGER__ZENVATIX__V2_0("manager", "1", CrestronStringEncoding.eEncodingASCII)
                : (SplusObject)new UserModule_TEXECOM_CONNECT_MANAGER_640__ZENVATIX__V2_0.UserModuleClass_TEXECOM_CONNECT_MANAGER_640__ZENVATIX__V2_0("manager", "1", CrestronStringEncoding.eEncodingASCII);
            // Values keep their .NET types, string or ushort, because the parameter loop below
            // picks StringParameter or UShortParameter by that type and unboxes everything else as
            // ushort.
            parameters["manager"] = new Dictionary<string, object> { { "IPADDRESS", host }, { "IPPORT", port }, { "UDLPASSWORD", password }, { "OFFLINEKEY", key } };
            foreach (ushort zone in zones)
            {
                modules["zone" + zone] = new UserModule_TEXECOM_CONNECT_ZONE__ZENVATIX__V2_0.UserModuleClass_TEXECOM_CONNECT_ZONE__ZENVATIX__V2_0("zone" + zone, "2", CrestronStringEncoding.eEncodingASCII);
                parameters["zone" + zone] = new Dictionary<string, object> { { "ZONENUM", zone } };
            }
            foreach (ushort area in areas)
            {
                modules["area" + area] = new UserModule_TEXECOM_CONNECT_AREA_640__ZENVATIX__V2_0.UserModuleClass_TEXECOM_CONNECT_AREA_640__ZENVATIX__V2_0("area" + area, "3", CrestronStringEncoding.eEncodingASCII);
                parameters["area" + area] = new Dictionary<string, object> { { "AREA", area } };
            }
            // Each module is wired, given its parameters and initialised before the next one.
            // FunctionMain runs only after this loop, so no module starts before all of them have
            // their parameters.
            foreach (var pair in modules)
            {
                string instance = pair.Key;
                // instance is declared inside the loop, so each handler keeps its own module's
                // name. SignalName turns the field name back into the SIMPL+ name.
                pair.Value.OutputChanged += (signal, value) => outputChanged(instance, SignalName(signal), value);
                pair.Value.LogosSplusInitialize();
                // FindSignal returns null for a name the module lacks, so a parameter that is
                // missing on a module fails here with a NullReferenceException.
                foreach (var parameter in parameters[instance])
                {
                    if (parameter.Value is string)
                        pair.Value.FindSignal<StringParameter>(parameter.Key).Value = (string)parameter.Value;
                    else
                        pair.Value.FindSignal<UShortParameter>(parameter.Key).Value = (ushort)parameter.Value;
                }
                // Matching on the name plus a dot keeps "zone1." from selecting "zone10." entries;
                // for "manager.CONNECT", the substring from index 8 gives "CONNECT". Preset sets
                // the level without a push edge, so the module starts with the input already high.
                foreach (string input in high.Where(h => h.StartsWith(instance + ".")))
                    pair.Value.FindSignal<DigitalInput>(FieldName(input.Substring(instance.Length + 1))).Preset(1);
                pair.Value.LogosSimplSharpInitialize();
            }
            foreach (var module in modules.Values)
                module.FunctionMain(null);
            return modules;
        }

        /// <summary>Drives one digital input: a level, or a push then a release when level is null.</summary>
        public static void Drive(SplusObject module, string signal, ushort? level)
        {
            // FindSignal gives null both for an unknown name and for a field that is not a
            // DigitalInput, so naming an output also ends in the ArgumentException.
            DigitalInput input = module.FindSignal<DigitalInput>(FieldName(signal));
            if (input == null)
                throw new ArgumentException("No digital input " + signal);
            if (level.HasValue)
            {
                input.Value = level.Value;
                return;
            }
            // If the input is already at 1, the first assignment does nothing, because the
            // DigitalInput setter ignores an unchanged level; only the release then runs.
            input.Value = 1;
            input.Value = 0;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var options = new Dictionary<string, string> { { "--host", "127.0.0.1" }, { "--port", "10001" }, { "--password", "1234" },
                { "--key", "" }, { "--manager", "001" }, { "--zones", "1,2,3,4" }, { "--areas", "1,2" }, { "--high", "" } };
            // Arguments are taken in pairs. A trailing argument without a value is ignored, and an
            // unknown option name is stored but never read.
            for (int i = 0; i + 1 < args.Length; i += 2)
                options[args[i]] = args[i + 1];
            // RemoveEmptyEntries makes an empty value, such as the default --high, yield no items,
            // and makes "1,,2" yield 1 and 2.
            Func<string, IEnumerable<string>> list = name => options[name].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // outputChanged can run on whatever thread changes a module output, while this thread
            // prints errors. Locking both on one object keeps their lines whole.
            object output = new object();
            // The port is parsed before Start, while the zone and area lists are parsed lazily as
            // Start walks them. A bad number such as "--port 70000" is not caught and ends the
            // program.
            var modules = ControlSystem.Start(options["--host"], ushort.Parse(options["--port"]), options["--password"], options["--key"], options["--manager"],
                list("--zones").Select(ushort.Parse), list("--areas").Select(ushort.Parse), list("--high"),
                (instance, signal, value) => { lock (output) Console.WriteLine("{0}.{1} = {2}", instance, signal, value); });
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (words.Length == 0) continue;
                    if (words.Length < 2 || !modules.ContainsKey(words[0]))
                        throw new ArgumentException("instance SIGNAL [0|1], instance one of " + string.Join(", ", modules.Keys));
                    // A third word is parsed as a ushort, and any nonzero value sets the input
                    // high. Words after the third are ignored.
                    ControlSystem.Drive(modules[words[0]], words[1], words.Length > 2 ? ushort.Parse(words[2]) : (ushort?)null);
                }
                catch (Exception e)
                {
                    // A failure on one line, including a FormatException from the level, is
                    // printed with a "?" prefix, and the loop goes on reading.
                    lock (output) Console.WriteLine("? " + e.Message);
                }
            }
        }
    }
}
