// Host glue for Mono, not product code: stands in for the resources that Mono's System.Data.Entity lacks.
using System;
using System.Reflection;

namespace EntityResources
{
    public static class EntityResourceResolver
    {
        private static bool m_registered;

        /// <summary>
        /// Answers Mono's ResourceResolve for the System.Data.Resources.* names with this assembly, which embeds them.
        /// Call before the first ObjectContext is created.
        /// </summary>
        public static void Register()
        {
            lock (typeof(EntityResourceResolver))
            {
                if (m_registered)
                    return;
                AppDomain.CurrentDomain.ResourceResolve += (sender, args) =>
                    Array.IndexOf(typeof(EntityResourceResolver).Assembly.GetManifestResourceNames(), args.Name) >= 0
                        ? typeof(EntityResourceResolver).Assembly : null;
                m_registered = true;
            }
        }
    }
}
