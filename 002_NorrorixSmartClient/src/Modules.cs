/*
 * Resolves every IBaseModule registered in the injected Unity container, which must be set before
 * AllModules is read.
 */
using System;
using System.Collections.Generic;
using Unity;

namespace Norrorix.SmartClient
{
    public class Modules
    {
        [Dependency]
        public IUnityContainer Builder
        {
            get;
            set;
        }

        internal IEnumerable<IBaseModule> AllModules
        {
            get 
            {
                try
                {
                    // Any exception from ResolveAll is traced and replaced by an
                    // InvalidOperationException that does not carry the original as its inner
                    // exception.
                    return (Builder.ResolveAll<IBaseModule>());
                }
                catch
                {
                    System.Diagnostics.Trace.TraceError("No IBaseModule entities could be resolve");
                    throw new InvalidOperationException("Could not resolve all IBaseModule");
                }
            }
        }
    }
}
