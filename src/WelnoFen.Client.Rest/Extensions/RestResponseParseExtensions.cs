/*
 * Converts a string response body into a member of enum T, matched by name.
 */
using System;
using RestSharp;

namespace WelnoFen.Client.Rest.Extensions;

public static class RestResponseParseExtensions
{
    public static T ParseEnum<T>(this RestResponse<string> response) where T : Enum
    {
        // A null body becomes an empty string, which Enum.Parse rejects by throwing.
        return (T)Enum.Parse(typeof(T), response.Data ?? string.Empty);
    }
}
