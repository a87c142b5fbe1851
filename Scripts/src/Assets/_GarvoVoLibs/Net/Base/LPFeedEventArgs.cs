using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace Assets._GarvoVoLibs.Net.Base
{
    /// <summary>
    /// A message from the server's feed as LPManager hands it to its listeners. Priority says
    /// whether it is shown at once (true) or after the displays in progress (false).
    /// </summary>
    public class LPFeedEventArgs : EventArgs
    {
        public LPFeedEventArgs(garvoVoMessageBase message, bool priority)
        {
            Message = message;
            Priority = priority;
        }

        public garvoVoMessageBase Message { get; private set; }

        public bool Priority { get; private set; }
    }
}
