/*
 * Fusion cache flag; CreateAssemblyEnum uses GAC to walk the global cache.
 */
using System;
using Zennefen.Base;
using Microsoft.Win32;

namespace Zennefen.Installation
{
    #region APIs from Fusion

    [Flags]        // Miscellaneous flags
        internal enum AssemblyCacheFlags
    {
        GAC = 2,
    }
    #endregion
}
