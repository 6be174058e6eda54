/*
 * Event argument carrying a float progress value for asset events.
 */
using System;
using Altetia.Asset;

namespace Altetia.Events
{
    public class AssetProgressEventArgs : EventArgs
    {
        public float Progress;

        public AssetProgressEventArgs(float _progress)
        {
            Progress = _progress;
        }
    }
} // namespace Altetia
