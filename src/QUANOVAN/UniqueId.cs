using System;

namespace QUANOVAN
{
    /// <summary>
    /// Unique tokens, e.g. the cache-busting prefix of a GET query ("&lt;id&gt;_&lt;data&gt;"); a token never
    /// contains '_'.
    /// </summary>
    public static class UniqueId
    {
        public static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
