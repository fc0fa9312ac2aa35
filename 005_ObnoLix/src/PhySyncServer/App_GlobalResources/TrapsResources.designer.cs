using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Resources
{
    [GeneratedCode("Microsoft.VisualStudio.Web.Application.StronglyTypedResourceProxyBuilder", "10.0.0.0")]
    [DebuggerNonUserCode]
    internal class TrapsResources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal TrapsResources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("Resources.TrapsResources", typeof(TrapsResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Trap_PC_UknownPort
        {
            get { return ResourceManager.GetString("Trap_PC_UknownPort", resourceCulture); }
        }

        internal static string Trap_UnknownPanel
        {
            get { return ResourceManager.GetString("Trap_UnknownPanel", resourceCulture); }
        }

        internal static string Trap_UnknownPanelPort
        {
            get { return ResourceManager.GetString("Trap_UnknownPanelPort", resourceCulture); }
        }

        internal static string Trap_UnknownScannerPort
        {
            get { return ResourceManager.GetString("Trap_UnknownScannerPort", resourceCulture); }
        }

        internal static string Trap_UnknownServer
        {
            get { return ResourceManager.GetString("Trap_UnknownServer", resourceCulture); }
        }

        internal static string Trap_UnknownServerPort
        {
            get { return ResourceManager.GetString("Trap_UnknownServerPort", resourceCulture); }
        }

        internal static string Trap_UnknownSwitch
        {
            get { return ResourceManager.GetString("Trap_UnknownSwitch", resourceCulture); }
        }

        internal static string Trap_UnknownSwitchPort
        {
            get { return ResourceManager.GetString("Trap_UnknownSwitchPort", resourceCulture); }
        }
    }
}
