/*
 * Event argument carrying the AudioElement an audio event refers to.
 */
using System;
using Altetia.Audio;

namespace Altetia.Events
{
    public class AudioElementEventArgs : EventArgs
    {
        public AudioElement Element;

        public AudioElementEventArgs(AudioElement _element)
        {
            Element = _element;
        }
    }
} // namespace Altetia
