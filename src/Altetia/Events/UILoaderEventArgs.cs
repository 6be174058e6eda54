/*
 * Event argument carrying the typed UILoader for a UI type deriving AbstractUI.
 */
using System;
using Altetia.UI;

namespace Altetia.Events
{
    public class UILoaderEventArgs<T> : EventArgs where T : AbstractUI
    {
        public UILoader<T> Loader;

        public UILoaderEventArgs(UILoader<T> _loader)
        {
            Loader = _loader;
        }
    }
} // namespace Altetia
