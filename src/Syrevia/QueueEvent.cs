using Sfs2X.Entities.Data;

namespace Syrevia
{
    /// <summary>
    /// A server command held in a table's queue until the commands before it have run.
    /// </summary>
    public class QueueEvent
    {
        public QueueEvent(string command, SFSObject pars)
        {
            Command = command;
            Params = pars;
        }

        public string Command { get; private set; }
        public SFSObject Params { get; private set; }
    }
}
