/*
 * Event argument carrying the AssetLibraryLoader that raised or concerns the event.
 */
using System;
using Altetia.Asset;

namespace Altetia.Events
{
    public class AssetLibraryLoaderEventArgs : EventArgs
    {
        public AssetLibraryLoader Loader;

        public AssetLibraryLoaderEventArgs(AssetLibraryLoader _loader)
        {
            Loader = _loader;
        }
    }
} // namespace Altetia
