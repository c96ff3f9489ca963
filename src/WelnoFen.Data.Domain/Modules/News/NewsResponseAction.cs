/*
 * Four actions a news response can carry: New, Ok, Delete and Update, with New as the default.
 */
namespace WelnoFen.Data.Domain.Modules.News;

public enum NewsResponseAction
    {
        New,
        Ok,
        Delete,
        Update
    }
