/*
 * Three lead categories, with General listed first and so the default.
 */
namespace WelnoFen.Data.Domain.Modules.Leads;

public enum Reason
    {
        General,
        Product,
        Price
    }
