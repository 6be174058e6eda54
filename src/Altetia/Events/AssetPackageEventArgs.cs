/*
 * Event argument carrying the AssetPackage an asset event refers to.
 */
using System;
using Altetia.Asset;

namespace Altetia.Events
{
    public class AssetPackageEventArgs : EventArgs
    {
        public AssetPackage Package;

        public AssetPackageEventArgs(AssetPackage _package)
        {
            Package = _package;
        }
    }
} // namespace Altetia
