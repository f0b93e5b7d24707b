/*
 * Event data that hands one LdiLogMessage, fixed at construction, to MessageLogged handlers.
 */
using System;

namespace LVDistInterface.InterProcessCommunication
{
    public class MessageLoggedEventArgs : EventArgs
    {
        public LdiLogMessage Message { get; }

        public MessageLoggedEventArgs(LdiLogMessage message)
        {
            Message = message;
        }
    }
}
