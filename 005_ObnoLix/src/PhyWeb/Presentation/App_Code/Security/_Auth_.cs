using System.Web;
using System.DirectoryServices;
using System.Security.Principal;
using System.Web.Security;
using System.Web.Configuration;

namespace ObnoLix.Security
{
    public enum PermGroupType { None, Admininstrators, ReadOnly }

}
