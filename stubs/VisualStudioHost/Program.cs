// Stand-in for the IDE's program: it starts the IDE on a solution folder with the product's
// packages, takes the steps given on its command line and prints what each did.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VisualStudioHost
{
    internal static class Program
    {
        private const string Usage = @"Usage: VisualStudioHost <solution folder> [--bare] [--libraries folder]... [--option category.page.property=value]... [step]...
  --bare           install no stand-in of the programs the commands start
  --libraries      install the class libraries described (.msl, assembly beside) in the folder
  --option         set an option of a package's option page before start-up completes
A step is one of:
  <command>        run a command as a menu click does: its name in a package's MenuItems.Constants
                   (About, MAX, ...) or PkgCmdIDList (ParameterAssistant), or <command set GUID>:<id>
  select:<path>    select a project, web site or project item in the solution explorer
  open:<file>      open a file, as File > Open does
  customtool:<file>  run the custom tool of a project item
  template:<wizard class>:<language>:<wizard type>  use a template whose wizard is the class";

        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0 || args[0].StartsWith("-"))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            List<string> options = new List<string>();
            List<string> steps = new List<string>();
            List<string> libraries = new List<string>();
            bool bare = false;
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--bare")
                {
                    bare = true;
                }
                else if (args[i] == "--libraries" && i + 1 < args.Length)
                {
                    libraries.Add(args[++i]);
                }
                else if (args[i] == "--option" && i + 1 < args.Length)
                {
                    options.Add(args[++i]);
                }
                else
                {
                    steps.Add(args[i]);
                }
            }

            Machine.Reset();
            if (!bare)
            {
                Machine.InstallPrograms();
            }
            libraries.ForEach(Machine.InstallClassLibraries);
            Console.WriteLine("machine: " + Machine.Folder);
            Host host = new Host(args[0]);
            int printed = 0;
            Action print = () =>
            {
                foreach (string line in host.Transcript.Skip(printed))
                {
                    Console.WriteLine(line);
                }
                printed = host.Transcript.Count;
            };
            using (host)
            {
                host.Start(options.ToArray());
                print();
                foreach (string step in steps)
                {
                    try
                    {
                        if (step.StartsWith("select:"))
                        {
                            host.Select(step.Substring(7));
                        }
                        else if (step.StartsWith("open:"))
                        {
                            host.Dte.ItemOperations.OpenFile(step.Substring(5), EnvDTE.Constants.vsViewKindPrimary);
                        }
                        else if (step.StartsWith("customtool:"))
                        {
                            host.RunCustomTool(step.Substring(11));
                        }
                        else if (step.StartsWith("template:"))
                        {
                            string[] template = step.Split(':');
                            host.RunTemplate(template[1], Microsoft.VisualStudio.TemplateWizard.WizardRunKind.AsNewProject, new Dictionary<string, string> { { "$rootname$", "Project1" }, { "$language$", template[2] }, { "$wizardtype$", template[3] } });
                        }
                        else
                        {
                            host.Run(step);
                        }
                    }
                    catch (Exception e)
                    {
                        host.Transcript.Add("error: " + e.Message);
                    }
                    print();
                }
            }
            print();
            return 0;
        }
    }
}
