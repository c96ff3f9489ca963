/*
 * Hides how a ServerConfig is obtained behind a single parameterless Create method.
 */
namespace WelnoFen.Client.Abstract
{
    public interface IServerConfigFactory
    {
        ServerConfig Create();
    }
}
