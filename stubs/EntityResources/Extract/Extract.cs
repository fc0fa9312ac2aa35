// Build tool of the Mono host glue (not product code): copies the System.Data.Resources.* resources out of the
// EntityFramework 6 assemblies into a folder; the provider manifest loses the hierarchyid type and functions (EF4 rejects them).
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

class Extract
{
    static void Main(string[] args)
    {
        Directory.CreateDirectory(args[0]);
        foreach (string path in args.Skip(1))
        {
            Assembly assembly = Assembly.ReflectionOnlyLoadFrom(path);
            foreach (string name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("System.Data.Resources.")))
            {
                using (Stream resource = assembly.GetManifestResourceStream(name))
                using (FileStream file = File.Create(Path.Combine(args[0], name)))
                {
                    if (!name.EndsWith("ProviderManifest.xml"))
                    {
                        resource.CopyTo(file);
                        continue;
                    }
                    XDocument manifest = XDocument.Load(resource);
                    manifest.Descendants().Where(e => (e.Name.LocalName == "Type" && (string)e.Attribute("Name") == "hierarchyid")
                        || (e.Name.LocalName == "Function" && e.Descendants().Any(p => (string)p.Attribute("Type") == "HierarchyId"))).Remove();
                    manifest.Save(file);
                }
            }
        }
    }
}
