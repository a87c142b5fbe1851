using System;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// One step the message manager queues: it runs when its turn comes and settles its promise
    /// when done, rejected with the exception that stopped it.
    /// </summary>
    public interface ICommand
    {
        Promise<Exception> Execute();
    }
}
