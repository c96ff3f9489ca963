/*
 * Turns a failed RestSharp response into typed exceptions. Each exception carries the response
 * body as its message and the status code as an int, plus the transport ErrorException as inner
 * exception when there is one. ThrowOnFaulted runs three checks in a fixed order: 401/403 first,
 * then 404/409, then any other unsuccessful response. A successful response passes all three
 * without throwing. Callers can also call the public checks on their own to choose which failures
 * become exceptions.
 */
using System.Net;
using WelnoFen.Client.Abstract.Exceptions;
using RestSharp;

namespace WelnoFen.Client.Rest.Extensions;

public static class RestResponseFailedExtensions
{
    public static void ThrowOnFaulted(this RestResponse response)
    {
        // Order matters here. ThrowOnOtherErrors throws the generic UnsuccessfulRequestException
        // for every unsuccessful response, so the specific status checks must run before it or
        // they would never be reached.
        ThrowOnUnauthorized(response);
        ThrowOnFailedStatusCode(response);
        ThrowOnOtherErrors(response);
    }

    public static void ThrowOnUnauthorized(this RestResponse response)
    {
        // Any other status code falls through without throwing, so this check on its own lets a
        // 404 or a 500 pass.
        switch (response.StatusCode)
        {
            case HttpStatusCode.Unauthorized:
                if (response.ErrorException is not null)
                {
                    throw new UnauthorizedException(response.Content ?? string.Empty, response.ErrorException, (int)response.StatusCode);
                }
                
                throw new UnauthorizedException(response.Content ?? string.Empty, (int)response.StatusCode);
            case HttpStatusCode.Forbidden:
                if (response.ErrorException is not null)
                {
                    throw new ForbiddenException(response.Content ?? string.Empty, response.ErrorException, (int)response.StatusCode);
                }

                throw new ForbiddenException(response.Content ?? string.Empty, (int)response.StatusCode);
        }
    }

    public static void ThrowOnOtherErrors(this RestResponse response)
    {
        // Returns only when RestSharp marks the response successful. A response that never got a
        // real status also throws, with its StatusCode cast to int.
        if (response.IsSuccessful)
        {
            return;
        }

        if (response.ErrorException is not null)
        {
            throw new UnsuccessfulRequestException(response.Content ?? string.Empty, response.ErrorException, (int)response.StatusCode);
        }

        throw new UnsuccessfulRequestException(response.Content ?? string.Empty, (int)response.StatusCode);
    }

    /// <summary>
    /// This is private and reached only through ThrowOnFaulted.
    /// </summary>
    private static void ThrowOnFailedStatusCode(RestResponse response)
    {
        switch (response.StatusCode)
        {
            case HttpStatusCode.NotFound:
                if (response.ErrorException is not null)
                {
                    throw new EntityNotFoundException(response.Content ?? string.Empty, response.ErrorException, (int)response.StatusCode);
                }
                
                throw new EntityNotFoundException(response.Content ?? string.Empty, (int)response.StatusCode);
            case HttpStatusCode.Conflict:
                if (response.ErrorException is not null)
                {
                    throw new ConflictException(response.Content ?? string.Empty, response.ErrorException, (int)response.StatusCode);
                }
                
                throw new ConflictException(response.Content ?? string.Empty, (int)response.StatusCode);
        }
    }
}
