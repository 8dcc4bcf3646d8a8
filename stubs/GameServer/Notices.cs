// Stand-in for the game's message board service: messages a test leaves before the game asks for the list.
namespace GameServer
{
    public sealed partial class Server
    {
        // A message as /api/feedback/create keeps it, from the given account.
        public void AddFeedback(string userIdOrMobile, string content, string title = "1")
        {
            lock (sync)
            {
                feedback.Add(new Feedback { user = FindAccount(userIdOrMobile), title = title, content = content, created = Now });
            }
        }
    }
}
