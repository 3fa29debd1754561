// Stand-in for the maker's configuration library (no registry serves it): resolves
// tspath://NAME to the folder named by the environment variable TSPATH_NAME, and holds the
// installation mode that the console sets.
using System;

namespace Sage.Configuration
{
    public static class PathRegistrar
    {
        private const string Scheme = "tspath://";

        public static string ResolveUrl(string url)
        {
            string variable = "TSPATH_" + url.Substring(Scheme.Length).ToUpperInvariant();
            string path = Environment.GetEnvironmentVariable(variable);
            if (path == null)
            {
                throw new InvalidOperationException(string.Format("Cannot resolve {0}: {1} is not set.", url, variable));
            }
            return path;
        }
    }
}

namespace Sage.Configuration.Sql
{
    public static class EnterpriseInstallationInfo
    {
        public static bool IsEnterpriseInstallationMode { get; set; }
    }
}
