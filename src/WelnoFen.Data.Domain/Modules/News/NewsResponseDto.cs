/*
 * Describes one news item returned to a client. It carries the content, the creation, change and
 * publish times, a revision and a ResponseAction. The second constructor builds a reply from only
 * an id, a revision and an action, and leaves the content fields empty.
 */
using System;

namespace WelnoFen.Data.Domain.Modules.News
{
    public class NewsResponseDto
    {
        public string Id
        {
            get; 
            set;
        }

        public string DcfGuidHash
        {
            get;
            set;
        }

        public bool IsLandenoNews
        {
            get;
            set;
        }

        public DateTime CreatedUtc
        {
            get;
            set;
        }
        public DateTime LastChangeUtc
        {
            get;
            set;
        }
        public DateTime PublishedUtc
        {
            get;
            set;
        }

        public long Revision
        {
            get;
            set;
        }

        public NewsResponseAction ResponseAction
        {
            get;
            set;
        }

        public string Subject
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        public string ImageBase64
        {
            get;
            set;
        }

        public string ClickLink
        {
            get;
            set;
        }

        public NewsResponseDto()
        {
            // DateTime.MinValue has Kind Unspecified, and ToUniversalTime treats it as local time.
            // So the default depends on the machine's time zone. Under UTC-5 it becomes MinValue
            // plus five hours. In zones ahead of UTC it is clamped to MinValue, with Kind Utc in
            // both cases.
            CreatedUtc = DateTime.MinValue.ToUniversalTime();
            PublishedUtc = DateTime.MinValue.ToUniversalTime();
            LastChangeUtc = DateTime.MinValue.ToUniversalTime();
        }

        /// <summary>
        /// Chaining to this() gives the three timestamps the same defaults first. Subject, Text,
        /// ImageBase64, ClickLink and DcfGuidHash then stay null, and IsLandenoNews stays false.
        /// </summary>
        public NewsResponseDto(string id, long revision, NewsResponseAction responseAction)
            : this()
        {
            Id = id;
            Revision = revision;
            ResponseAction = responseAction;
        }
    }
}
