/*
 * Chooses between a single news stream and the global one; SingleNewsStream is the default.
 */
namespace WelnoFen.Data.Domain.Modules.News;

public enum NewsRequestType
    {
        SingleNewsStream,
        GlobalNewsStream,
    }
