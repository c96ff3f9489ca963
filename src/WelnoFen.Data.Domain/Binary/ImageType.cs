/*
 * Enumerates two image formats; an unset value defaults to Jpeg, the first member.
 */
namespace WelnoFen.Data.Domain.Binary;

public enum ImageType
    {
        Jpeg,
        Png
    }
