/*
 * Positional record carrying a user name and password as one credential pair.
 */
namespace WelnoFen.Client.Abstract;

public record ServerConfig(string UserName, string Password);
