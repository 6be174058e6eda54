/*
 * Event argument carrying the InteractiveObject that raised an interaction event.
 */
using System;

namespace Altetia.Interaction
{
    public class InteractionEventArgs : EventArgs
    {
        public InteractiveObject Target;

        public InteractionEventArgs(InteractiveObject _target)
        {
            Target = _target;
        }
    }
} // namespace Altetia
