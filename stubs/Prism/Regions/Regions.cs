// Stand-in for the Prism v2 (CompositeWPF) region interfaces IRegionManager, IRegionCollection and
// IRegion. The project's own code, written from the callers: a module asks the region manager for
// a region by name and adds its view to it (RegionManager.cs holds the working implementation).
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Regions
{
    /// <summary>Owns the named regions of a shell.</summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    /// <summary>The regions of a region manager, by name.</summary>
    public interface IRegionCollection : IEnumerable<IRegion>
    {
        /// <summary>The region with this name; it is created (without a host yet) if it does not exist.</summary>
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }

    /// <summary>A named place in the shell that shows views.</summary>
    public interface IRegion
    {
        string Name { get; }

        /// <summary>All views added to the region.</summary>
        IEnumerable Views { get; }

        /// <summary>The views the region's host shows at present.</summary>
        IEnumerable ActiveViews { get; }

        /// <summary>Adds a view; returns the region manager that owns the region.</summary>
        IRegionManager Add(object view);

        /// <summary>Shows the view (adding it first when it is not in the region).</summary>
        void Activate(object view);
    }
}
