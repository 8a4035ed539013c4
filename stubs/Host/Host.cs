// Stand-in for the Crestron processor that loads the module (the start), not the real thing:
// it constructs and starts the module as a SIMPL program would, sets the parameters from the
// command line (NAME=value), then sets inputs from standard input and prints every output change.
using System;
using System.Collections.Generic;
using Crestron.SimplSharp;
using UserModule_BLUOS_MEDIA_PLAYER_V1_0_1;

public static class Host
{
    public static UserModuleClass_BLUOS_MEDIA_PLAYER_V1_0_1 Start(IEnumerable<string> parameters, Action<string, string> outputChanged)
    {
        var module = new UserModuleClass_BLUOS_MEDIA_PLAYER_V1_0_1("BLUOS", "1", CrestronStringEncoding.eEncodingASCII);
        module.OutputChanged += outputChanged;
        module.LogosSplusInitialize();
        foreach (var parameter in parameters)
        {
            var split = parameter.IndexOf('=');
            module.SetInput(parameter[..split], parameter[(split + 1)..]);
        }
        module.LogosSimplSharpInitialize();
        module.FunctionMain(null);
        return module;
    }

    public static void Main(string[] args)
    {
        var module = Start(args, (name, value) => Console.WriteLine($"{name} = {value}"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var split = line.IndexOf(' ');
            try
            {
                module.SetInput(split < 0 ? line.Trim() : line[..split], split < 0 ? null : line[(split + 1)..]);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
