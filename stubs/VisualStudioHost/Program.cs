// Stand-in for the IDE's program: it starts the IDE on a solution folder with the product's
// packages, takes the steps given on its command line and prints what each did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VisualStudioHost
{
    internal static class Program
    {
        private const string Usage = @"Usage: VisualStudioHost <solution folder> [--bare] [--libraries folder]... [--provider type]... [--option category.page.property=value]... [step]...
  --bare           install no stand-in of the programs the commands start
  --libraries      install the class libraries described (.msl, assembly beside) in the folder
  --provider       register a parameter assistant provider by its assembly-qualified type name
  --option         set an option of a package's option page before start-up completes
A step is one of:
  <command>        run a command as a menu click does: its name in a package's MenuItems.Constants
                   (About, MAX, ...) or PkgCmdIDList (ParameterAssistant), or <command set GUID>:<id>
  select:<path>    select a project, web site or project item in the solution explorer
  open:<file>      open a file, as File > Open does
  customtool:<file>  run the custom tool of a project item
  template:<wizard class>:<language>:<wizard type>  use a template whose wizard is the class
  addreference:<assembly>  add a reference to the selected project: an assembly file or name (to a
                   web site: a file or a strong name)
  removereference:<name>  remove the selected project's reference to the assembly of that name
  additem:<file>   add an existing file to the selected project
  pick:<label>     pick the row of the active tool window's grid with that label, as a click does
Paths are taken from the folder the host is started in.";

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
            List<string> providers = new List<string>();
            // The machine makes its own folder the current one (see Machine).
            string started = Environment.CurrentDirectory;
            Func<string, string> path = p => Path.GetFullPath(Path.Combine(started, p));
            bool bare = false;
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--bare")
                {
                    bare = true;
                }
                else if (args[i] == "--libraries" && i + 1 < args.Length)
                {
                    libraries.Add(path(args[++i]));
                }
                else if (args[i] == "--provider" && i + 1 < args.Length)
                {
                    providers.Add(args[++i]);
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
            providers.ForEach(Machine.InstallProvider);
            Console.WriteLine("machine: " + Machine.Folder);
            Host host = new Host(path(args[0]));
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
                            host.Select(path(step.Substring(7)));
                        }
                        else if (step.StartsWith("open:"))
                        {
                            host.Dte.ItemOperations.OpenFile(path(step.Substring(5)), EnvDTE.Constants.vsViewKindPrimary);
                        }
                        else if (step.StartsWith("customtool:"))
                        {
                            host.RunCustomTool(path(step.Substring(11)));
                        }
                        else if (step.StartsWith("addreference:"))
                        {
                            host.AddReference(File.Exists(path(step.Substring(13))) ? path(step.Substring(13)) : step.Substring(13));
                        }
                        else if (step.StartsWith("removereference:"))
                        {
                            host.RemoveReference(step.Substring(16));
                        }
                        else if (step.StartsWith("additem:"))
                        {
                            host.AddItem(path(step.Substring(8)));
                        }
                        else if (step.StartsWith("pick:"))
                        {
                            host.Pick(step.Substring(5));
                        }
                        else if (step.StartsWith("template:"))
                        {
                            string[] template = step.Split(':');
                            // $rootname$ is always "Project1" in this stub. The IDE passes the
                            // name the user gave the new project.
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
