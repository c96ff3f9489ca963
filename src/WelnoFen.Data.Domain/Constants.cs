/*
 * Holds fixed values for checking two kinds of signed user tokens, plus media type strings. Each
 * token group keeps a P-521 EC public key both as a JWK string and as Base64 bytes. Each group
 * also holds claim names, a request header name, an audience and an issuer. Both groups use the
 * same issuer and audience, so only the key and header names tell them apart.
 */
using System;


namespace WelnoFen.Data.Domain;

public static class Constants
    {
        public static class Authentication
        {
            public static class V2
            {
                /// <summary>
                /// This JWK carries only the curve, key type and coordinates.
                /// </summary>
                public const string PublicJwk = @"{""crv"":""P-521"",""kty"":""EC"",""x"":""AG6LShlOTJdhL9bU9pIRvF7Uotj4r__MKagPOOSWndiy6TCxWV2dz5W7Pyfve1SXGFP9HAV5WUmPykDfcgzxxmoo"",""y"":""ASKECi8wfT4USXF0CqIqkPpSfIP2abZdJgo8wzJBhSegd-E4emIYNGRGEjeOVq7OntpvH061znrvPQcTUdyH4CI-""}";
                /// <summary>
                /// Kept private; callers get it as decoded bytes through PublicKey.
                /// </summary>
                private const string PublicKeyAsBase64 = @"MIGbMBAGByqGSM49AgEGBSuBBAAjA4GGAAQAbotKGU5Ml2Ev1tT2khG8XtSi2Piv/8wpqA845Jad2LLpMLFZXZ3Plbs/J+97VJcYU/0cBXlZSY/KQN9yDPHGaigBIoQKLzB9PhRJcXQKoiqQ+lJ8g/Zptl0mCjzDMkGFJ6B34Th6Yhg0ZEYSN45Wrs6e2m8fTrXOeu89BxNR3IfgIj4=";

                public const string RefreshTokenClaim = "refreshtoken";
                public const string FingerprintClaim = "fingerprint";
                /// <summary>
                /// Header name for this token, distinct from the Revit.V1 header.
                /// </summary>
                public const string TokenHeader = "DosUserAuthToken";

                public const string Audience = "https://api.lightplanner.example";
                public const string Issuer = "DOS";

                /// <summary>
                /// Convert.FromBase64String returns a new array on each read, so a caller that
                /// alters the bytes cannot affect other readers.
                /// </summary>
                public static byte[] PublicKey => Convert.FromBase64String(PublicKeyAsBase64);
            }
        }

        public static class Revit
        {
            public static class V1
            {
                /// <summary>
                /// Unlike the V2 JWK, this one also carries empty key_ops, oth and x5c arrays
                /// beside the coordinates.
                /// </summary>
                public const string PublicJwk = @"{""crv"":""P-521"",""key_ops"":[],""kty"":""EC"",""oth"":[],""x"":""AO9iXXrehZ-zXb9dtvebYPonSgmIFCiwbvfpxIZkR8aSmEzCc40jb3VayeTQNnLg7p01nmEriuHiND6mMrsJkOnR"",""x5c"":[],""y"":""AebllxI2chRWKBCW7EDk02pULJx61tFhOVU9Jw4ic9i3dw1RpTL0U__ae1RvZCsCMYIjzPxAPwp4W1uGDPfv7vYW""}";
                private const string PublicKeyAsBase64 = @"MIGbMBAGByqGSM49AgEGBSuBBAAjA4GGAAQA72Jdet6Fn7Ndv12295tg+idKCYgUKLBu9+nEhmRHxpKYTMJzjSNvdVrJ5NA2cuDunTWeYSuK4eI0PqYyuwmQ6dEB5uWXEjZyFFYoEJbsQOTTalQsnHrW0WE5VT0nDiJz2Ld3DVGlMvRT/9p7VG9kKwIxgiPM/EA/CnhbW4YM9+/u9hY=";

                public const string ContractIsTrialClaim = "contractistrial";
                public const string ContractEndDateClaim = "contractenddate";
                public const string FingerprintClaim = "fingerprint";
                public const string TokenHeader = "RevitUserAuthToken";
                /// <summary>
                /// A separate header name from TokenHeader, so both can travel on one request.
                /// </summary>
                public const string RevitFingerprintHeader = "RevitFingerprint";

                public const string Audience = "https://api.lightplanner.example";
                public const string Issuer = "DOS";

                public static byte[] PublicKey => Convert.FromBase64String(PublicKeyAsBase64);
            }
        }

        public static class KnownContentTypes
        {
            /// <summary>
            /// Vendor media type for Gldf content; MultiPartForm below is the standard form upload
            /// type.
            /// </summary>
            public const string Gldf = "application/vnd.globallightingdata.gldf";
            public const string MultiPartForm = "multipart/form-data";
        }
    }
