/*
 * Pairs a news id with the revision a client already holds. It has no parameterless constructor,
 * so both values must be given.
 */
namespace WelnoFen.Data.Domain.Modules.News
{
    public class KnownNews
    {
        public string NewsId
        {
            get;
            set;
        }

        public long Revision
        {
            get;
            set;
        }

        public KnownNews(string id, long revision)
        {
            NewsId = id;
            Revision = revision;
        }
    }
}
