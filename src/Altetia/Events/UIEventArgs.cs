/*
 * Event argument carrying the AbstractUI element a UI event refers to.
 */
using System;
using Altetia.UI;

namespace Altetia.Events
{
    public class UIEventArgs : EventArgs
    {
        public AbstractUI UIElement;

        public UIEventArgs(AbstractUI _uiElement)
        {
            UIElement = _uiElement;
        }
    }
} // namespace Altetia
