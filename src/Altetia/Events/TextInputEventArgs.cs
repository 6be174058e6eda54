/*
 * Event argument type for text input events, holding no data.
 */
using System;

namespace Altetia.Events
{
    public class TextInputEventArgs : EventArgs
    {
        public TextInputEventArgs()
        {
        }
    }
} // namespace Altetia
