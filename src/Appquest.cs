/*
 * Plain data holder pairing a quest id and message with its sender's id and name.
 */
namespace Garvibex
{
    public class Appquest
    {
        public string QuestId;
        public string Message;
        public string FromId;
        public string FromName;
    }
}
