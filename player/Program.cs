// The start: the engine's part that Unity plays. Usage:
//   dotnet run --project player -- [--data DIR] [--scene NAME]
// reads one command a line from standard input (see README.md) and prints the screen after each.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] in_args)
    {
        string data = null;
        string scene = "MainMenu";
        for (int i = 0; i + 1 < in_args.Length; i++)
        {
            if (in_args[i] == "--data")
            {
                data = in_args[++i];
            }
            else if (in_args[i] == "--scene")
            {
                scene = in_args[++i];
            }
        }
        Session session = new Session(data, Console.Out);
        session.Start(scene);
        string line;
        while (!session.ended && (line = Console.ReadLine()) != null)
        {
            session.Run(line);
        }
        return 0;
    }
}
