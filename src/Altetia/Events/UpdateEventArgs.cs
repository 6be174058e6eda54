/*
 * Event argument type for update events, holding no data.
 */
using System;

namespace Altetia.Events
{
    public class UpdateEventArgs : EventArgs
    {
        public UpdateEventArgs()
        {
        }
    }
} // namespace Altetia
